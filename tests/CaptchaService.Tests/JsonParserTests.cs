/*
 * Checks that the parser turns objects into dictionaries and arrays into lists, and rejects text
 * that is not JSON.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;

namespace CaptchaService.Tests
{
	public class JsonParserTests
	{
		[Fact]
		public void ParsesNestedObjectWithEveryKindOfValue()
		{
			var root = (IDictionary)JsonParser.Parse("{\"s\": \"a\\nb\\u0041\", \"list\": [7, 2.5, 1e3, true, false, null], \"o\": {\"n\": -3}}");

			Assert.Equal("a\nbA", root["s"]);
			var list = (IList)root["list"];
			// Whole numbers come back as int, and numbers with a fraction or exponent as double.
			Assert.Equal(new object[] { 7, 2.5, 1000.0, true, false, null }, list.Cast<object>());
			Assert.Equal(-3, ((IDictionary)root["o"])["n"]);
		}

		[Fact]
		public void TextThatIsNotJsonThrowsFormatException()
		{
			Assert.Throws<FormatException>(() => JsonParser.Parse("<html>"));
		}
	}
}
