/*
 * Tests the form poster against a local HttpListener that records each request and sends a chosen
 * reply. Listen reserves a free port, and Answer serves one request on a task that each test
 * awaits after posting.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace CaptchaService.Tests
{
	public class AsyncFormPosterTests
	{
		static HttpListener Listen(out string url)
		{
			// Port 0 picks a free port, and the probe stops at once so HttpListener can claim it.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();

			var listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			return listener;
		}

		static Task<string> Answer(HttpListener listener, int status, string text)
		{
			return Task.Run(async () =>
			{
				var context = await listener.GetContextAsync();
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				// Method, content type and body are joined so one assertion checks all three.
				string seen = context.Request.HttpMethod + " " + context.Request.ContentType + " " + body;
				byte[] reply = Encoding.UTF8.GetBytes(text);
				context.Response.StatusCode = status;
				context.Response.OutputStream.Write(reply, 0, reply.Length);
				context.Response.Close();
				return seen;
			});
		}

		[Fact]
		public async Task PostsEncodedFormAndReturnsReplyText()
		{
			using var listener = Listen(out string url);
			var received = Answer(listener, 200, "thanks, café");

			var poster = new AsyncFormPoster();
			// Fields are passed as name, value pairs in one flat array.
			string text = poster.PostForm(new[] { "name", "a b&c", "n", "1" }, url + "form");

			Assert.Equal("thanks, café", text);
			// The space and ampersand in the value are percent-encoded, and the pairs are joined
			// with an ampersand.
			Assert.Equal("POST application/x-www-form-urlencoded name=a%20b%26c&n=1", await received);
			Assert.Equal("POST", poster.Method);
			Assert.Equal("application/x-www-form-urlencoded", poster.ContentType);
		}

		[Fact]
		public async Task SamePosterPostsAgainAfterCancelAndAfterAReply()
		{
			using var listener = Listen(out string url);
			var poster = new AsyncFormPoster();

			// The listener takes this request but never answers, so the post waits until Cancel
			// and then returns empty text.
			var held = Task.Run(() => poster.PostForm(new[] { "n", "1" }, url));
			await listener.GetContextAsync();
			poster.Cancel();
			Assert.Equal("", await held);

			var second = Answer(listener, 200, "second");
			Assert.Equal("second", poster.PostForm(new[] { "n", "2" }, url));
			await second;
			var third = Answer(listener, 200, "third");
			Assert.Equal("third", poster.PostForm(new[] { "n", "3" }, url));
			await third;
		}

		[Fact]
		public async Task FailuresSetErrorMessageAndReturnEmptyText()
		{
			var poster = new AsyncFormPoster();

			// A malformed URL and a 500 status both give empty text with a message set.
			Assert.Equal("", poster.PostForm(new[] { "a", "b" }, "not a url"));
			Assert.NotEmpty(poster.ErrorMessage);

			using var listener = Listen(out string url);
			var answered = Answer(listener, 500, "");
			Assert.Equal("", poster.PostForm(new[] { "a", "b" }, url));
			Assert.Contains("500", poster.ErrorMessage);
			await answered;
		}
	}
}
