using System;

namespace CaptchaService
{
	/// <summary>
	/// A request that a processor handles.
	/// </summary>
	public interface IMessage
	{
		/// <summary>The HTTP method.</summary>
		string GetVerb();

		/// <summary>The URL's path, percent-decoded, without the query string.</summary>
		string GetPath();

		/// <summary>The part of the path that follows a path segment with a dot, or the empty string.</summary>
		string GetPathInfo();

		/// <summary>The file system path of the path less its path info.</summary>
		string GetPhysicalPath();

		/// <summary>Maps a URL path to a file system path.</summary>
		string MapPath(string path);

		/// <summary>Percent-encodes a path for a header.</summary>
		string EncodeUrl(string path);

		/// <summary>Makes this message stand for the given path, for the next processor to answer.</summary>
		void Forward(string path);

		/// <summary>The client's connection that the answer is sent on.</summary>
		Connection GetResponse();

		/// <summary>The host that received the request.</summary>
		Host GetHost();
	}
}
