using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace CaptchaService
{
	/// <summary>
	/// The state of one form post while its response is read.
	/// </summary>
	public class AsyncRequestState
	{
		/// <summary>The request that was sent.</summary>
		public WebRequest Request;

		/// <summary>Set when the response has been read or the request failed.</summary>
		public ManualResetEvent Done;

		/// <summary>The HTTP status code of the response.</summary>
		public int StatusCode;

		/// <summary>The response.</summary>
		public HttpWebResponse Response;

		/// <summary>The stream the response body is read from.</summary>
		public Stream ResponseStream;

		/// <summary>The block of the response body that was read last.</summary>
		public byte[] Buffer = new byte[AsyncFormPoster.BufferSize];

		/// <summary>Decodes the response body's bytes.</summary>
		public Decoder Decoder = Encoding.UTF8.GetDecoder();

		/// <summary>The response body read so far.</summary>
		public StringBuilder ResponseText = new StringBuilder();

		/// <summary>Whether the whole response has been read.</summary>
		public bool IsComplete;

		/// <summary>Why the request or the reading of its response failed, if it did.</summary>
		public Exception Error;
	}
}
