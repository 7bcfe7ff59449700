/*
 * Serves requests that map to a directory. Handle declines requests with another verb or with no
 * matching directory, and redirects a path that lacks the pooled trailing suffix. Otherwise it
 * forwards to the first default file found or sends a generated listing with status 200.
 * BuildListing builds that page from pooled format strings, HTML-encoding every name, and ends it
 * with a footer fixed at type initialization.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
namespace CaptchaService
{
	/// <summary>
	/// Handles HTTP requests for a directory.
	/// </summary>
	public class DirectoryListingHandler : ProcessorBase
	{
		/// <summary>
		/// Probed in this order, and the first name that exists wins.
		/// </summary>
		private static readonly string[] defaultFileNames = new string[] {
			"default.aspx",
			"default.htm",
			"default.html"};

		/// <summary>
		/// Built once during static initialization, so the version text is read only once per
		/// process.
		/// </summary>
		private static string listingFooter =
			"</PRE>\r\n            <hr width=100% size=1 color=silver>\r\n\r\n            <b>Version Information:</b>&nbsp;Cassini Web Server " +
			AssemblyInfoHelper.FormattedVersion +
			"\r\n\r\n            </font>\r\n\r\n    </body>\r\n</html>\r\n";


		/// <summary>
		/// Handles the specified request.
		/// </summary>
		/// <param name="message">The request.</param>
		/// <returns>True if this instance handled the request.</returns>
		public override bool Handle(IMessage message)
		{
			if (message.GetVerb() != StringPool.PooledString183())
				return false;

			String path = message.GetPhysicalPath();

			// only if there is an actual subdir portion
			if (message.GetPathInfo().Length > 0)
				path = message.MapPath(message.GetPath());

			// Returning false leaves a missing directory to other handlers.
			if (!Directory.Exists(path))
				return false;

			if (!message.GetPath().EndsWith(StringPool.PooledString123(), StringComparison.Ordinal))
			{
				// Redirects to the same path with the suffix appended, URL-encoded in the header
				// and HTML-encoded in the body, and counts the request as handled.
				string newpath = message.GetPath() + StringPool.PooledString123();
				string redirect = StringPool.PooledString184() + message.EncodeUrl(newpath) + StringPool.PooledString185();
				string content = StringPool.PooledString186() + WebUtility.HtmlEncode(newpath) + StringPool.PooledString187();
				message.GetResponse().Send(302, redirect, content, false);
			}
			else
			{
				for (int i = 0; i < defaultFileNames.Length; i++)
				{
					// look for default files and hand them off
					if (File.Exists(message.MapPath(message.GetPath() + StringPool.PooledString188() + defaultFileNames[i])))
					{
						// Forwards to the path plus the bare file name, then reports the request
						// as not handled by this instance.
						message.Forward(message.GetPath() + defaultFileNames[i]);
						return false;
					}
				}

				FileSystemInfo[] files = null;
				try
				{
					// If reading fails, files stays null, which BuildListing renders as an empty
					// listing.
					files = new DirectoryInfo(path).GetFileSystemInfos();
				}
				catch
				{}

				string parent = null;
				if (message.GetPath().Length > 1)
				{
					// Searching from the second-to-last character skips the trailing slash: for
					// /a/b/ the search starts at index 3, finds index 2 and gives /a. A result of
					// 0, as for /a/, falls back to the pooled value.
					int last = message.GetPath().LastIndexOf('/', message.GetPath().Length - 2);
					parent = last > 0 ? message.GetPath().Substring(0, last) : StringPool.PooledString123();
					if (!message.GetHost().IsVirtualPathInApp(parent))
						parent = null;
				}

				message.GetResponse().Send(200, StringPool.PooledString189(), DirectoryListingHandler.BuildListing(message.GetPath(), parent, files), false);
			}

			return true;
		}


		/// <summary>
		/// A null parentPath omits the parent row, and null elements leave only the header and
		/// footer.
		/// </summary>
		public static string BuildListing(String dirPath, String parentPath, FileSystemInfo[] elements)
		{
      StringBuilder builder = new StringBuilder();

      string encodedDirPath = WebUtility.HtmlEncode(dirPath);

      builder.Append(String.Format(StringPool.PooledString190(), encodedDirPath));
      builder.Append(StringPool.PooledString191());
      builder.Append(String.Format(StringPool.PooledString192(), encodedDirPath));

      if (parentPath != null)
			{
				if (!parentPath.EndsWith(StringPool.PooledString123()))
					parentPath += StringPool.PooledString123();

        builder.Append(String.Format(StringPool.PooledString193(), WebUtility.HtmlEncode(parentPath)));
			}

			if (elements != null)
			{
				for (int i = 0; i < elements.Length; i++)
				{
					// Files show last write time, size and name, while directories omit the size.
					// Any other entry kind is skipped.
					if (elements[i] is FileInfo)
					{
						FileInfo file = (FileInfo)elements[i];
						string encodedFileName = WebUtility.HtmlEncode(file.Name);
						builder.Append(String.Format(StringPool.PooledString194(), file.LastWriteTime, file.Length, encodedFileName, encodedFileName));
					}
					else if (elements[i] is DirectoryInfo)
					{
						DirectoryInfo subdir = (DirectoryInfo)elements[i];
						string encodedDirName = WebUtility.HtmlEncode(subdir.Name);
						builder.Append(String.Format(StringPool.PooledString195(), subdir.LastWriteTime, encodedDirName, encodedDirName));
					}
				}
			}

			builder.Append(listingFooter);

			return builder.ToString();
		}
	}
}
