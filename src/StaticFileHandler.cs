using System;
using System.IO;

namespace CaptchaService
{
	/// <summary>
	/// Answers a GET for an existing file with its bytes.
	/// </summary>
	public class StaticFileHandler : ProcessorBase
	{
		/// <summary>
		/// Handles the specified request.
		/// </summary>
		/// <param name="message">The request.</param>
		/// <returns>True if this instance handled the request.</returns>
		public override bool Handle(IMessage message)
		{
			string path = message.GetPhysicalPath();
			if (message.GetVerb() != "GET" || !File.Exists(path))
				return false;

			string mimeType = MimeTypes.GetMimeType(path);
			string headers = mimeType != null ? "Content-Type: " + mimeType + "\r\n" : null;
			message.GetResponse().Send(200, headers, File.ReadAllBytes(path), false);
			return true;
		}
	}
}
