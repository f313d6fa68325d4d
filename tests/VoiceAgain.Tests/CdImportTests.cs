/*
 * Tests the CD track import form: with no drive it opens empty, a drive that is not ready lists
 * nothing, and tracks are built from the .cda files found in a folder. The tests reach the form's
 * controls and its AddTracks method by member name, so renaming those members breaks these tests
 * even when the form still works.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using A;
using ZalriDor.TimeMorph;
using Xunit;

namespace VoiceAgain.Tests
{
	public class CdImportTests
	{
		[Fact]
		public void WithNoDriveTheFormOpensEmptyAndHandsBackNothing()
		{
			using (CdTrackImportForm form = new CdTrackImportForm())
			{
				form.Show();
				// No drive was added, so both lists stay empty and OK hands back an empty
				// selection rather than null.
				Assert.Empty(Private.Get<ComboBox>(form, "driveComboBox").Items);
				Assert.Empty(Private.Get<ListView>(form, "trackListView").Items);
				Private.Get<Button>(form, "okButton").PerformClick();
				Assert.Empty(form.SelectedTracks);
			}
		}

		[Fact]
		public void DriveThatIsNotReadyListsNoTracks()
		{
			using (CdTrackImportForm form = new CdTrackImportForm())
			{
				form.Show();
				ComboBox drives = Private.Get<ComboBox>(form, "driveComboBox");
				drives.Items.Add(new CdDriveItem('D'));
				drives.SelectedIndex = 0;
				// The condition is never true, so this pumps messages for the full 200 ms and lets
				// work started by the selection change finish before the lists are checked.
				MainWindowTests.PumpUntil(() => false, 200);
				Assert.Empty(Private.Get<ListView>(form, "trackListView").Items);
				Assert.Equal(string.Empty, Private.Get<RichTextBox>(form, "infoTextBox").Text);
			}
		}

		[Fact]
		public void TracksAreListedFromOneOrSeveralFiles()
		{
			string folder = TestAudio.Folder();
			string one = Directory.CreateDirectory(Path.Combine(folder, "one")).FullName;
			File.WriteAllText(Path.Combine(one, "Track01.cda"), "");
			string several = Directory.CreateDirectory(Path.Combine(folder, "several")).FullName;
			// README has no .cda name and must be skipped, so the three tracks come out as indexes
			// 1, 2 and 3.
			foreach (string name in new[] { "Track01.cda", "Track02.cda", "README", "Track03.cda" })
			{
				File.WriteAllText(Path.Combine(several, name), "");
			}
			using (CdTrackImportForm form = new CdTrackImportForm())
			{
				ListView tracks = Private.Get<ListView>(form, "trackListView");
				Private.Call(form, "AddTracks", one, null);
				ListViewItem single = Assert.Single(tracks.Items.Cast<ListViewItem>());
				PlaylistHolder holder = (PlaylistHolder)single.Tag;
				Assert.True(holder.IsCDTrack);
				Assert.Equal(1, holder.CDTrackIndex);

				tracks.Items.Clear();
				Private.Call(form, "AddTracks", several, null);
				Assert.Equal(new[] { 1, 2, 3 }, tracks.Items.Cast<ListViewItem>().Select(item => ((PlaylistHolder)item.Tag).CDTrackIndex));
			}
		}
	}
}
