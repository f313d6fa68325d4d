/*
 * Drives real forms (the main window, the progress dialog and the item-properties dialog) to check
 * project saving, project opening and item editing. Each test gets a fresh temp folder from
 * TestAudio.Folder, which also points ConfigSettings at it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using A;
using ZalriDor.TimeMorph;
using Xunit;

namespace VoiceAgain.Tests
{
	public class ProjectTests
	{
		[Fact]
		public void SavingAndOpeningAProjectStopAtTheHiddenElementNames()
		{
			string folder = TestAudio.Folder();
			using (MainForm form = new MainForm())
			{
				form.Show();
				PlaylistHolder one = new PlaylistHolder(TestAudio.Wav(folder, "one.wav", 8000, 1, 4000, (i, c) => (short)(i * 3)));
				PlaylistHolder two = new PlaylistHolder(TestAudio.Wav(folder, "two.wav", 8000, 1, 4000, (i, c) => (short)(-i * 3)));
				form.AddRecording(one);
				form.AddRecording(two);
				// AddRecording puts each holder into the shared BufferedFile.GetBF.PlayFiles list,
				// so both are present when the save is tried.
				Assert.Contains(one, BufferedFile.GetBF.PlayFiles);
				Assert.Contains(two, BufferedFile.GetBF.PlayFiles);

				// The project's root element is a hidden string, blank here: the save stops at
				// its first line with this error, which the main window shows.
				string path = Path.Combine(folder, "two.project");
				XmlException error = Assert.Throws<XmlException>(() => ProjectFile.Instance.Save(path, false));
				Assert.False(string.IsNullOrEmpty(error.Message));
				Assert.False(File.Exists(path));
				form.Close();
			}
		}

		[Fact]
		public void FileWhoseRootIsNotAProjectReportsAnError()
		{
			string folder = TestAudio.Folder();
			string path = Path.Combine(folder, "other.xml");
			File.WriteAllText(path, "<settings><title>not a project</title></settings>");
			// ShowDialog returns once the dialog closes itself, and its Error flag is then
			// checked. A root element that is not a project must set it.
			using (FProgress dialog = new FProgress(path))
			{
				dialog.ShowDialog();
				Assert.True(dialog.Error);
			}
		}

		[Fact]
		public void ItemPropertiesAreWrittenBackToTheRecording()
		{
			string folder = TestAudio.Folder();
			PlaylistHolder holder = new PlaylistHolder(TestAudio.Wav(folder, "item.wav", 8000, 1, 8000, (i, c) => (short)(i % 64 * 100)));
			using (MainForm form = new MainForm())
			{
				form.Show();
				form.AddRecording(holder);
				// The menu click below opens FItemProperties modally and does not return until it
				// closes. This timer ticks every 50 ms on the UI thread inside that modal loop,
				// finds the visible dialog, fills its fields and presses OK.
				Timer timer = new Timer { Interval = 50 };
				timer.Tick += delegate
				{
					FItemProperties dialog = Application.OpenForms.OfType<FItemProperties>().FirstOrDefault();
					if (dialog != null && dialog.Visible)
					{
						// Stopped first so that later ticks don't fill the dialog again.
						timer.Stop();
						Assert.Equal("item", Private.Get<TextBox>(dialog, "nameText").Text);
						Private.Get<TextBox>(dialog, "nameText").Text = "Lesson one";
						Private.Get<TextBox>(dialog, "writerText").Text = "A. Writer";
						Private.Get<TextBox>(dialog, "notesText").Text = "Slow start";
						Private.Get<Button>(dialog, "okButton").PerformClick();
					}
				};
				timer.Start();
				Private.Get<ToolStripMenuItem>(form, "itemPropertiesMenuItem").PerformClick();
				// By the time PerformClick returns, OK has written all three fields into the
				// holder, and the playlist entry shows the new name.
				Assert.Equal("Lesson one", holder.Name);
				Assert.Equal("A. Writer", holder.Writer);
				Assert.Equal("Slow start", holder.Notes);
				Assert.Same(holder, form.GetCurrentRecording());
				Assert.Equal("Lesson one", Private.Get<ListBox>(form, "playlistBox").SelectedItem.ToString());
				form.Close();
			}
		}
	}
}
