using System.Linq;
using System.Windows.Forms;
using A;
using Xunit;

namespace VoiceAgain.Tests
{
	public class ChangeLogTests
	{
		[Fact]
		public void WhatIsNewIsShownWhileItsSettingIsOn()
		{
			ConfigSettings settings = ConfigSettings.Instance;
			using (MainForm form = new MainForm())
			{
				settings.ShowTOD = true;
				int index = settings.TipOfDayIndex;
				Assert.True(form.ShowChangeLog());
				// The change log's data is a hidden resource, so the window finds no entries,
				// closes itself and keeps its check box's (checked) state.
				Assert.True(settings.ShowTOD);
				Assert.Equal(index, settings.TipOfDayIndex);
				Assert.Empty(Application.OpenForms.OfType<ChangeLogForm>());

				settings.ShowTOD = false;
				Assert.False(form.ShowChangeLog());
				settings.ShowTOD = true;
			}
		}
	}
}
