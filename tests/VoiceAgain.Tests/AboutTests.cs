using System;
using System.Windows.Forms;
using A;
using Xunit;

namespace VoiceAgain.Tests
{
	public class AboutTests
	{
		[Fact]
		public void AboutShowsTheLicenceStatusThatTheLicenceClientReports()
		{
			string caption = "caption";
			string expected = WW.NV(WW.tx, ref caption);
			using (AboutForm form = new AboutForm())
			{
				form.Show();
				Assert.Equal(expected, Private.Get<TextBox>(form, "licenseTextBox").Text);
				Assert.Equal(caption, Private.Get<Label>(form, "licenseLabel").Text);
			}
		}

		[Fact]
		public void DetailsStopAtTheBlankLicenceMarkers()
		{
			// The details screen cuts the licence number out of the licence text between two
			// hidden markers; blank here, they are found at position 0 and the cut runs past the
			// end of the (empty) text, so the screen cannot open.
			Assert.Throws<ArgumentOutOfRangeException>(() => new DetailsForm());
		}
	}
}
