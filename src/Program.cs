using System;
using System.IO;
using System.Threading;

namespace CaptchaService
{
	/// <summary>
	/// Starts the host that serves a folder over HTTP.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Serves the folder given on the command line until the process is ended.
		/// </summary>
		/// <param name="args">The folder, then the port and the virtual path if given.</param>
		/// <returns>1 when the folder is missing; else it does not return.</returns>
		public static int Main(string[] args)
		{
			if (args.Length == 0 || !Directory.Exists(args[0]))
			{
				Console.Error.WriteLine("Usage: CaptchaService <folder> [port] [virtual path]");
				return 1;
			}

			int port = args.Length > 1 ? int.Parse(args[1]) : 8080;
			string virtualPath = "/" + (args.Length > 2 ? args[2].Trim('/') : String.Empty);

			Host host = new Host(Path.GetFullPath(args[0]), port, virtualPath);
			host.Start();
			Console.WriteLine(AssemblyInfoHelper.FullTitle);
			Console.WriteLine("http://localhost:" + host.Port + virtualPath.TrimEnd('/') + "/");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
