/*
 * Checks that MainForm saves RenderFolder and InstantReplayValue on close. It also checks that
 * merely constructing a new MainForm reads them back over the values changed on the shared
 * ConfigSettings.Instance.
 */
using A;
using Xunit;

namespace VoiceAgain.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void SettingIsSavedOnCloseAndReadOnTheNextStart()
		{
			ConfigSettings settings = ConfigSettings.Instance;
			using (MainForm form = new MainForm())
			{
				settings.RenderFolder = "/tmp/render-one";
				settings.InstantReplayValue = 7;
				form.Show();
				form.Close();
			}
			settings.RenderFolder = "/tmp/render-two";
			settings.InstantReplayValue = 3;
			using (MainForm form = new MainForm())
			{
				Assert.Equal("/tmp/render-one", settings.RenderFolder);
				Assert.Equal(7, settings.InstantReplayValue);
			}
		}
	}
}
