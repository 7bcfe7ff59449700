/*
 * Checks that extension lookup ignores case, gives null for unknown extensions, and throws on a
 * null path naming fileName.
 */
using System;
using Xunit;

namespace CaptchaService.Tests
{
	public class MimeTypesTests
	{
		[Fact]
		public void MapsKnownExtensionsInAnyCaseAndNullForUnknown()
		{
			Assert.Equal("image/png", MimeTypes.GetMimeType("a/b.png"));
			Assert.Equal("image/svg+xml", MimeTypes.GetMimeType("LOGO.SVG"));
			Assert.Null(MimeTypes.GetMimeType("notes.txt"));
			Assert.Equal("fileName", Assert.Throws<ArgumentNullException>(() => MimeTypes.GetMimeType(null)).ParamName);
		}
	}
}
