using System;
using System.Linq;

namespace CaptchaService
{
	/// <summary>
	/// One HTTP request that the host received.
	/// </summary>
	public class Message : IMessage
	{
		private Host host;
		private Connection connection;
		private string verb;
		private string path;
		private string pathInfo;

		/// <summary>
		/// Initializes a new instance of the <see cref="Message"/> class.
		/// </summary>
		/// <param name="host">The host that received the request.</param>
		/// <param name="connection">The client's connection.</param>
		/// <param name="verb">The HTTP method.</param>
		/// <param name="url">The URL of the request line.</param>
		public Message(Host host, Connection connection, string verb, string url)
		{
			this.host = host;
			this.connection = connection;
			this.verb = verb;
			int query = url.IndexOf('?');
			this.Forward(Uri.UnescapeDataString(query < 0 ? url : url.Substring(0, query)));
		}

		/// <inheritdoc/>
		public string GetVerb()
		{
			return this.verb;
		}

		/// <inheritdoc/>
		public string GetPath()
		{
			return this.path;
		}

		/// <inheritdoc/>
		public string GetPathInfo()
		{
			return this.pathInfo;
		}

		/// <inheritdoc/>
		public string GetPhysicalPath()
		{
			return this.host.MapPath(this.path.Substring(0, this.path.Length - this.pathInfo.Length));
		}

		/// <inheritdoc/>
		public string MapPath(string path)
		{
			return this.host.MapPath(path);
		}

		/// <inheritdoc/>
		public string EncodeUrl(string path)
		{
			return String.Join("/", path.Split('/').Select(Uri.EscapeDataString));
		}

		/// <inheritdoc/>
		public void Forward(string path)
		{
			this.path = path;
			// the path info is what follows the segment that holds the last dot
			int dot = path.LastIndexOf('.');
			int slash = dot < 0 ? -1 : path.IndexOf('/', dot);
			this.pathInfo = slash < 0 ? String.Empty : path.Substring(slash);
		}

		/// <inheritdoc/>
		public Connection GetResponse()
		{
			return this.connection;
		}

		/// <inheritdoc/>
		public Host GetHost()
		{
			return this.host;
		}
	}
}
