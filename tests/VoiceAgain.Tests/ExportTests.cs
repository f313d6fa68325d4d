/*
 * Runs the export wizard end to end from the main window's menu, then checks the WAV files it
 * writes, the names it picks and how a destination that cannot be written is reported. Export
 * starts a WinForms timer before clicking the menu item. The timer's tick finds the wizard once it
 * is visible, clicks through its pages and captures the wizard's render jobs. Export depends on
 * the menu click not returning until that tick has run, because the jobs are only set inside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using A;
using ZalriDor.TimeMorph;
using Xunit;

namespace VoiceAgain.Tests
{
	public class ExportTests
	{
		/// <summary>
		/// Opens the export wizard from the main window and goes through its pages with only the
		/// given recordings checked, into the folder; gives back the render jobs it reported.
		/// </summary>
		private static List<ExportJob> Export(MainForm form, string folder, params PlaylistHolder[] holders)
		{
			List<ExportJob> jobs = null;
			// Polls every 50 ms until the wizard is shown and visible; it stops itself before
			// stepping through the pages, so the pages are stepped through only once.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += delegate
			{
				ExportWizard wizard = Application.OpenForms.OfType<ExportWizard>().FirstOrDefault();
				if (wizard == null || !wizard.Visible)
				{
					return;
				}
				timer.Stop();
				Wizard pages = Private.Get<Wizard>(wizard, "wizard");
				// The second button in the wizard's last panel is used as Next: the clicks move
				// past the first page, then the recording list, then the format and folder page,
				// and the last click follows the wait for page4.
				Button next = pages.Controls.OfType<Panel>().Last().Controls.OfType<Button>().ElementAt(1);
				next.PerformClick();
				foreach (ListViewItem item in Private.Get<ListView>(wizard, "playlistListView").Items)
				{
					item.Checked = holders.Contains(item.Tag as PlaylistHolder);
				}
				next.PerformClick();
				// The outputs are read back with a WAV reader, so the file type at index 1 must
				// produce WAV files.
				Private.Get<ComboBox>(wizard, "fileTypeComboBox").SelectedIndex = 1;
				Private.Get<TextBox>(wizard, "outputFolderTextBox").Text = folder;
				next.PerformClick();
				jobs = Private.Get<List<ExportJob>>(wizard, "renderJobs");
				// Waits up to 20 s for the render to reach page4 before the final click, so the
				// jobs hold their results when the assertions read them.
				MainWindowTests.PumpUntil(() => pages.CurrentPage == Private.Get<WizardPage>(wizard, "page4"), 20000);
				next.PerformClick();
			};
			timer.Start();
			Private.Get<ToolStripMenuItem>(form, "exportMenuItem").PerformClick();
			return jobs;
		}

		/// <summary>
		/// Gives the number of sample frames in a written WAV file, read through NAudio.
		/// </summary>
		private static long Frames(string path)
		{
			using (NAudio.Wave.WaveFileReader reader = new NAudio.Wave.WaveFileReader(path))
			{
				return reader.SampleCount;
			}
		}

		[Fact]
		public void TwoRecordingsAreExportedAsTwoWavFiles()
		{
			string folder = TestAudio.Folder();
			string output = Path.Combine(folder, "out");
			Directory.CreateDirectory(output);
			using (MainForm form = new MainForm())
			{
				form.Show();
				PlaylistHolder one = new PlaylistHolder(TestAudio.Wav(folder, "one.wav", 8000, 1, 8000, (i, c) => (short)(i % 50 * 200)));
				PlaylistHolder two = new PlaylistHolder(TestAudio.Wav(folder, "two.wav", 8000, 1, 12000, (i, c) => (short)(i % 30 * 300)));
				form.AddRecording(one);
				form.AddRecording(two);
				List<ExportJob> jobs = Export(form, output, one, two);
				Assert.All(jobs, job => Assert.True(job.Completed, job.ErrorMessage));
				// Each output is named after its source plus a count starting at 1, and it holds
				// the source's frames plus 512. For example, the 8000 frames in one.wav give 8512
				// in one1.
				Assert.Equal(8000 + 512, Frames(Path.Combine(output, "one1")));
				Assert.Equal(12000 + 512, Frames(Path.Combine(output, "two1")));
				form.Close();
			}
		}

		[Fact]
		public void DestinationNamesCountUpPastExistingAndReservedOnes()
		{
			string folder = TestAudio.Folder();
			string output = Path.Combine(folder, "out");
			Directory.CreateDirectory(output);
			// same1 already exists, so the two sources, both named same.wav, must get same2 and
			// same3, and the existing file must be left as it was.
			File.WriteAllText(Path.Combine(output, "same1"), "taken");
			Directory.CreateDirectory(Path.Combine(folder, "b"));
			using (MainForm form = new MainForm())
			{
				form.Show();
				PlaylistHolder first = new PlaylistHolder(TestAudio.Wav(folder, "same.wav", 8000, 1, 4000, (i, c) => (short)(i * 2)));
				PlaylistHolder second = new PlaylistHolder(TestAudio.Wav(Path.Combine(folder, "b"), "same.wav", 8000, 1, 4000, (i, c) => (short)(-i * 2)));
				form.AddRecording(first);
				form.AddRecording(second);
				List<ExportJob> jobs = Export(form, output, first, second);
				Assert.Equal(new[] { "same2", "same3" }, jobs.Select(job => Path.GetFileName(job.DestinationFile)).OrderBy(n => n));
				Assert.Equal("taken", File.ReadAllText(Path.Combine(output, "same1")));
				form.Close();
			}
		}

		[Fact]
		public void UnwritableDestinationReportsItsOwnJob()
		{
			string folder = TestAudio.Folder();
			string output = Path.Combine(folder, "out");
			Directory.CreateDirectory(output);
			// A folder where the first file would go: that file cannot be written.
			Directory.CreateDirectory(Path.Combine(output, "blocked1"));
			using (MainForm form = new MainForm())
			{
				form.Show();
				PlaylistHolder blocked = new PlaylistHolder(TestAudio.Wav(folder, "blocked.wav", 8000, 1, 4000, (i, c) => (short)(i * 2)));
				PlaylistHolder fine = new PlaylistHolder(TestAudio.Wav(folder, "fine.wav", 8000, 1, 4000, (i, c) => (short)(-i * 2)));
				form.AddRecording(blocked);
				form.AddRecording(fine);
				List<ExportJob> jobs = Export(form, output, blocked, fine);
				ExportJob blockedJob = jobs.Single(job => job.Holder == blocked);
				ExportJob fineJob = jobs.Single(job => job.Holder == fine);
				// The blocked job fails with a message while the other job still completes, so one
				// failure does not stop the rest.
				Assert.False(blockedJob.Completed);
				Assert.False(string.IsNullOrEmpty(blockedJob.ErrorMessage));
				Assert.True(fineJob.Completed);
				Assert.Equal(4000 + 512, Frames(Path.Combine(output, "fine1")));
				form.Close();
			}
		}
	}
}
