/*
 * Checks that the full title joins product name and version.
 */
using Xunit;

namespace CaptchaService.Tests
{
	public class AssemblyInfoHelperTests
	{
		[Fact]
		public void FullTitleIsProductNameAndVersion()
		{
			Assert.Equal("CaptchaService 1.0", AssemblyInfoHelper.FullTitle);
		}
	}
}
