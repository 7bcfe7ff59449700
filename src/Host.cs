using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CaptchaService
{
	/// <summary>
	/// Serves a folder over HTTP on the loopback address.
	/// </summary>
	public class Host
	{
		private readonly ProcessorBase[] processors = new ProcessorBase[] {
			new DirectoryListingHandler(),
			new StaticFileHandler()};

		private string physicalPath;
		private string appPrefix;
		private TcpListener listener;

		/// <summary>
		/// Initializes a new instance of the <see cref="Host"/> class.
		/// </summary>
		/// <param name="physicalPath">The folder served.</param>
		/// <param name="port">The port, or 0 for any free one.</param>
		/// <param name="virtualPath">The app's virtual path, "/" or one like "/app".</param>
		public Host(string physicalPath, int port, string virtualPath)
		{
			this.physicalPath = physicalPath;
			this.appPrefix = virtualPath.TrimEnd('/');
			this.listener = new TcpListener(IPAddress.Loopback, port);
		}

		/// <summary>
		/// Gets the port the host listens on.
		/// </summary>
		public int Port
		{
			get { return ((IPEndPoint)this.listener.LocalEndpoint).Port; }
		}

		/// <summary>
		/// Starts listening; each client is served on the thread pool.
		/// </summary>
		public void Start()
		{
			this.listener.Start();
			new Thread(this.AcceptClients) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Whether a URL path lies in the app's virtual path.
		/// </summary>
		public bool IsVirtualPathInApp(string path)
		{
			return path.StartsWith(this.appPrefix, StringComparison.Ordinal)
				&& (path.Length == this.appPrefix.Length || path[this.appPrefix.Length] == '/');
		}

		/// <summary>
		/// Maps a URL path in the app's virtual path to a file system path under the folder.
		/// </summary>
		public string MapPath(string path)
		{
			string[] segments = path.Substring(this.appPrefix.Length).Split('/')
				.Where(segment => segment.Length > 0 && segment != "." && segment != "..").ToArray();
			return Path.Combine(this.physicalPath, Path.Combine(segments));
		}

		/// <summary>
		/// Accepts clients until the process ends.
		/// </summary>
		private void AcceptClients()
		{
			while (true)
			{
				ThreadPool.QueueUserWorkItem(this.Serve, this.listener.AcceptTcpClient());
			}
		}

		/// <summary>
		/// Reads one request from a client and hands it to the processors.
		/// </summary>
		private void Serve(object client)
		{
			TcpClient tcpClient = (TcpClient)client;
			Connection connection = new Connection(tcpClient);
			try
			{
				byte[] buffer = new byte[65536];
				int length = ReadHead(tcpClient.GetStream(), buffer);
				ByteSegment[] lines = new ByteSegment(buffer, 0, length).Split('\n');
				if (lines.Length == 0)
					return;

				ByteSegment[] parts = lines[0].Split(' ');
				if (parts.Length != 3)
				{
					connection.Send(400, null, "Bad Request", false);
					return;
				}

				Message message = new Message(this, connection, parts[0].ToUtf8String(), parts[1].ToUtf8String());
				if (this.IsVirtualPathInApp(message.GetPath()))
				{
					foreach (ProcessorBase processor in this.processors)
					{
						if (processor.Handle(message))
							return;
					}
				}

				connection.Send(404, null, "Not Found", false);
			}
			catch (Exception)
			{
				// Exceptions must not escape a thread pool callback; the client is dropped instead.
			}
			finally
			{
				connection.Close();
			}
		}

		/// <summary>
		/// Reads the request head up to its blank line, or until the buffer is full or the client stops sending.
		/// </summary>
		/// <returns>The number of bytes read.</returns>
		private static int ReadHead(Stream stream, byte[] buffer)
		{
			int length = 0;
			int read;
			while (length < buffer.Length && (read = stream.Read(buffer, length, buffer.Length - length)) > 0)
			{
				// only the new bytes, and the two before them, can complete the blank line
				int start = Math.Max(0, length - 2);
				length += read;
				string text = Encoding.Latin1.GetString(buffer, start, length - start);
				if (text.Contains("\n\r\n") || text.Contains("\n\n"))
					break;
			}
			return length;
		}
	}
}
