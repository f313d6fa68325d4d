/*
 * Asserts that WW.NV returns false for a new MainForm and leaves it hidden, and that TH.NV and
 * Resources.ABOUT_EXPIRED2 read empty or null.
 */
using A;
using Xunit;

namespace VoiceAgain.Tests
{
	public class StartTests
	{
		[Fact]
		public void LicenceRefusedStopsTheStart()
		{
			using (MainForm form = new MainForm())
			{
				Assert.False(WW.NV(form));
				Assert.False(form.Visible);
			}
		}

		[Fact]
		public void HiddenStringReadsEmpty()
		{
			Assert.Equal(string.Empty, TH.NV(1644));
			Assert.Equal(string.Empty, TH.NV(35946));
			Assert.Null(Resources.ABOUT_EXPIRED2);
		}
	}
}
