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
		[Fact]
		public async Task PostsEncodedFormAndReturnsReplyText()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			using var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			var received = Task.Run(async () =>
			{
				var context = await listener.GetContextAsync();
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				string seen = context.Request.HttpMethod + " " + context.Request.ContentType + " " + body;
				byte[] reply = Encoding.UTF8.GetBytes("thanks, café");
				context.Response.OutputStream.Write(reply, 0, reply.Length);
				context.Response.Close();
				return seen;
			});

			var poster = new AsyncFormPoster();
			string text = poster.PostForm(new[] { "name", "a b&c", "n", "1" }, "http://127.0.0.1:" + port + "/form");

			Assert.Equal("thanks, café", text);
			Assert.Equal("POST application/x-www-form-urlencoded name=a%20b%26c&n=1", await received);
			Assert.Equal("POST", poster.Method);
			Assert.Equal("application/x-www-form-urlencoded", poster.ContentType);
		}

		[Fact]
		public void BadUrlSetsErrorMessageAndReturnsEmptyText()
		{
			var poster = new AsyncFormPoster();

			Assert.Equal("", poster.PostForm(new[] { "a", "b" }, "not a url"));
			Assert.NotEmpty(poster.ErrorMessage);
		}
	}
}
