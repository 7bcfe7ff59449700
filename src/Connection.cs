using System;
using System.Net.Sockets;
using System.Text;

namespace CaptchaService
{
	/// <summary>
	/// A client's connection to the host.
	/// </summary>
	public class Connection
	{
		private TcpClient client;

		/// <summary>
		/// Initializes a new instance of the <see cref="Connection"/> class.
		/// </summary>
		/// <param name="client">The accepted client.</param>
		public Connection(TcpClient client)
		{
			this.client = client;
		}

		/// <summary>
		/// Sends one whole HTTP response with a text body encoded as UTF-8.
		/// </summary>
		public void Send(int statusCode, string extraHeaders, string body, bool keepAlive)
		{
			this.Send(statusCode, extraHeaders, Encoding.UTF8.GetBytes(body), keepAlive);
		}

		/// <summary>
		/// Sends one whole HTTP response; closes the connection after it unless keepAlive is true.
		/// </summary>
		/// <param name="statusCode">The status code.</param>
		/// <param name="extraHeaders">Header lines, each ending in CR LF, or null.</param>
		/// <param name="body">The body.</param>
		/// <param name="keepAlive">Whether the connection stays open.</param>
		public void Send(int statusCode, string extraHeaders, byte[] body, bool keepAlive)
		{
			StringBuilder head = new StringBuilder();
			head.Append("HTTP/1.1 ").Append(statusCode).Append(' ').Append(GetReasonPhrase(statusCode)).Append("\r\n");
			head.Append("Content-Length: ").Append(body.Length).Append("\r\n");
			head.Append(extraHeaders);
			if (!keepAlive)
				head.Append("Connection: close\r\n");
			head.Append("\r\n");

			byte[] headBytes = Encoding.UTF8.GetBytes(head.ToString());
			var stream = this.client.GetStream();
			stream.Write(headBytes, 0, headBytes.Length);
			stream.Write(body, 0, body.Length);

			if (!keepAlive)
				this.Close();
		}

		/// <summary>
		/// Closes the connection.
		/// </summary>
		public void Close()
		{
			this.client.Close();
		}

		/// <summary>
		/// Returns the reason phrase of the status codes that the host sends.
		/// </summary>
		private static string GetReasonPhrase(int statusCode)
		{
			switch (statusCode)
			{
				case 200: return "OK";
				case 302: return "Found";
				case 400: return "Bad Request";
				case 404: return "Not Found";
				default: return "Unknown";
			}
		}
	}
}
