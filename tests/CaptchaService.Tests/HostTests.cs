/*
 * Starts hosts on free loopback ports and sends them requests over HTTP and raw TCP. The first
 * test builds a temporary folder tree and checks redirects, listings, default files, typed static
 * files and 404 answers, both at the root and under /app.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace CaptchaService.Tests
{
	public class HostTests
	{
		[Fact]
		public async Task ServesFolderListingsFilesAndRedirects()
		{
			string root = Directory.CreateTempSubdirectory().FullName;
			Directory.CreateDirectory(Path.Combine(root, "sub", "inner dir"));
			File.WriteAllText(Path.Combine(root, "sub", "notes.txt"), "hello");
			Directory.CreateDirectory(Path.Combine(root, "site"));
			File.WriteAllText(Path.Combine(root, "site", "default.htm"), "<p>welcome</p>");
			byte[] png = { 137, 80, 78, 71, 0, 1, 2 };
			File.WriteAllBytes(Path.Combine(root, "img.png"), png);

			var host = new Host(root, 0, "/");
			host.Start();
			// Redirects are not followed, so the 302 and its Location header can be checked.
			using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
			string site = "http://127.0.0.1:" + host.Port;

			var redirect = await client.GetAsync(site + "/sub");
			Assert.Equal(HttpStatusCode.Found, redirect.StatusCode);
			// A folder path without a trailing slash is redirected to the same path with one, and
			// the space stays percent-encoded.
			Assert.Equal("/sub/", redirect.Headers.Location.OriginalString);
			Assert.Equal("/sub/inner%20dir/", (await client.GetAsync(site + "/sub/inner%20dir")).Headers.Location.OriginalString);

			string listing = await client.GetStringAsync(site + "/sub/");
			Assert.Contains("href=\"notes.txt\"", listing);
			Assert.Contains("href=\"inner dir/\"", listing);
			// Links are relative to the folder, and the parent link of /sub/ is the root.
			Assert.Contains("href=\"/\"", listing);

			Assert.Equal("<p>welcome</p>", await client.GetStringAsync(site + "/site/"));

			var image = await client.GetAsync(site + "/img.png");
			Assert.Equal("image/png", image.Content.Headers.ContentType.MediaType);
			Assert.Equal(png, await image.Content.ReadAsByteArrayAsync());

			Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync(site + "/missing.txt")).StatusCode);
			// A POST to an existing folder gets 404.
			Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsync(site + "/sub/", null)).StatusCode);

			var app = new Host(root, 0, "/app");
			app.Start();
			string appListing = await client.GetStringAsync("http://127.0.0.1:" + app.Port + "/app/");
			Assert.Contains("href=\"sub/\"", appListing);
			// The app root's listing has no parent link, and paths outside /app get 404.
			Assert.DoesNotContain("Parent", appListing);
			Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("http://127.0.0.1:" + app.Port + "/other")).StatusCode);
			Directory.Delete(root, true);
		}

		[Fact]
		public async Task RequestLineWithoutVerbUrlAndProtocolGetsBadRequest()
		{
			var host = new Host(Path.GetTempPath(), 0, "/");
			host.Start();
			using var tcp = new TcpClient("127.0.0.1", host.Port);
			var stream = tcp.GetStream();
			// A line of one word gives a request line without three parts, which Serve answers
			// with 400.
			await stream.WriteAsync(Encoding.ASCII.GetBytes("HELLO\r\n\r\n"));

			string reply = await new StreamReader(stream).ReadToEndAsync();
			Assert.StartsWith("HTTP/1.1 400 Bad Request\r\n", reply);
		}
	}
}
