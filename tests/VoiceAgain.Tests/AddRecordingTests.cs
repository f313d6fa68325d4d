/*
 * Tests drive the add-recording wizard (the Playlist form) from the main window's menu command and
 * check the recording it yields: that it joins the buffered play files, its volume and
 * noise-reduction flags, and the level of the PCM in its temp file. Because the menu click only
 * returns once the wizard is gone, AddThroughWizard arms a WinForms timer first; the timer's tick
 * fills the wizard's private controls, presses Next, waits for the analysis thread and closes the
 * wizard if it is still open. The static reported field carries the wizard's end report back to
 * the test. Tone writes a two-second 250 Hz sine, so peak and RMS expectations follow from its
 * amplitude.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using A;
using ZalriDor.TimeMorph;
using Xunit;

namespace VoiceAgain.Tests
{
	public class AddRecordingTests
	{
		/// <summary>
		/// What the last wizard reported at its end (true for an error); null when it did not end.
		/// </summary>
		private static bool? reported;

		/// <summary>
		/// Opens the add-recording wizard from the main window's command and drives it: the file,
		/// noise reduction on at strength 0, the volume and its order, then Next.
		/// </summary>
		private static PlaylistHolder AddThroughWizard(MainForm form, string path, int volume, bool volumeFirst)
		{
			// Read before the wizard runs so a new recording can be told from the one already
			// current.
			PlaylistHolder before = form.GetCurrentRecording();
			reported = null;
			bool driven = false;
			// Armed before the click so its ticks can reach the wizard while the menu command is
			// still showing it.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += delegate
			{
				Playlist wizard = Application.OpenForms.OfType<Playlist>().FirstOrDefault();
				if (wizard == null || driven)
				{
					return;
				}
				// Makes the handler act only once; later ticks while the wizard closes return
				// early.
				driven = true;
				// Hooked before Next so an error reported at the end of analysis is caught;
				// reported stays null if the event never fires.
				wizard.PostAnalysisCompleted += error => reported = error;
				Private.Get<TextBox>(wizard, "fileEdit").Text = path;
				Private.Get<CheckBox>(wizard, "noiseEnable").Checked = true;
				// Noise reduction is on but at strength 0, so the level checks in the tests follow
				// the volume setting.
				Private.Get<NumericUpDown>(wizard, "nrAmountBox").Value = 0;
				Private.Get<NumericUpDown>(wizard, "volumeAmountBox").Value = volume;
				// The chosen radio sets the order of volume and noise reduction, which the tests
				// read back as PreNRVolume.
				Private.Get<RadioButton>(wizard, volumeFirst ? "nrVolumeProcessButton" : "nrNoiseProcessButton").Checked = true;
				// Next is found by position: the second button of the last panel in the wizard's
				// button strip.
				Private.Get<Wizard>(wizard, "wizardButtons").Controls.OfType<Panel>().Last().Controls.OfType<Button>().ElementAt(1).PerformClick();
				Thread analysis = Private.Get<Thread>(wizard, "_analysisThread");
				// The 20-second join keeps a stuck analysis from hanging the test; messages are
				// then pumped for up to 2 s while the wizard closes itself.
				analysis.Join(20000);
				MainWindowTests.PumpUntil(() => wizard.IsDisposed || !wizard.Visible, 2000);
				if (wizard.Visible)
				{
					// Closing a wizard that stayed open, for example after an error, lets the menu
					// click return.
					wizard.Close();
				}
			};
			timer.Start();
			Private.Get<ToolStripMenuItem>(form, "addRecordingMenuItem").PerformClick();
			timer.Stop();
			PlaylistHolder after = form.GetCurrentRecording();
			// Null tells the caller that no new recording became current.
			return after == before ? null : after;
		}

		private static double Peak(short[] samples)
		{
			// The cast to int comes before Math.Abs because Math.Abs(short.MinValue) throws
			// OverflowException.
			return samples.Max(s => Math.Abs((int)s)) / 32767.0;
		}

		private static double Rms(short[] samples)
		{
			// A sine of amplitude A has an RMS of A/√2, which the tests compare against.
			return Math.Sqrt(samples.Average(s => (double)s * s)) / 32767.0;
		}

		private static string Tone(string folder, string name, double amplitude)
		{
			return TestAudio.Wav(folder, name, 8000, 1, 16000, (i, c) => (short)(amplitude * 32767 * Math.Sin(2 * Math.PI * 250 * i / 8000.0)));
		}

		[Fact]
		public void WizardHandsTheMainWindowARecordingWithItsVolumeApplied()
		{
			string folder = TestAudio.Folder();
			string path = Tone(folder, "tone.wav", 0.2);
			using (MainForm form = new MainForm())
			{
				form.Show();
				PlaylistHolder holder = AddThroughWizard(form, path, 150, false);
				Assert.NotNull(holder);
				Assert.Contains(holder, BufferedFile.GetBF.PlayFiles);
				Assert.Equal(150, holder.AudioVolume);
				Assert.True(holder.NoiseReduction);
				short[] pcm = TestAudio.Pcm(Path.Combine(ConfigSettings.Instance.TempFolder, holder.TempFile));
				// An untouched 0.2 sine has an RMS of about 0.1414; volume 150 should scale it by
				// about 1.5, so a ratio of 1.35–1.6 is allowed.
				double ratio = Rms(pcm) / (0.2 / Math.Sqrt(2));
				Assert.InRange(ratio, 1.35, 1.6);
				form.Close();
			}
		}

		[Fact]
		public void VolumeBeforeNoiseReductionIsSoftLimitedAndAfterIsNot()
		{
			string folder = TestAudio.Folder();
			string first = Tone(folder, "loud.wav", 0.45);
			string second = Tone(folder, "loud2.wav", 0.45);
			using (MainForm form = new MainForm())
			{
				form.Show();
				// Both tones are 0.45 with volume 200, so a plain doubling peaks near 0.9; with
				// volume after noise reduction the peak lands at 0.86–0.95, and with volume before
				// it is held lower, at 0.78–0.86.
				PlaylistHolder after = AddThroughWizard(form, first, 200, false);
				PlaylistHolder before = AddThroughWizard(form, second, 200, true);
				Assert.False(after.PreNRVolume);
				Assert.True(before.PreNRVolume);
				double peakAfter = Peak(TestAudio.Pcm(Path.Combine(ConfigSettings.Instance.TempFolder, after.TempFile)));
				double peakBefore = Peak(TestAudio.Pcm(Path.Combine(ConfigSettings.Instance.TempFolder, before.TempFile)));
				Assert.InRange(peakAfter, 0.86, 0.95);
				Assert.InRange(peakBefore, 0.78, 0.86);
				form.Close();
			}
		}

		[Fact]
		public void PreviewPlaysFiveSecondsThroughThePlayer()
		{
			string folder = TestAudio.Folder();
			string path = Tone(folder, "preview.wav", 0.2);
			using (MainForm form = new MainForm())
			using (Playlist wizard = new Playlist())
			{
				wizard.Show();
				Private.Get<TextBox>(wizard, "fileEdit").Text = path;
				Private.Get<CheckBox>(wizard, "previewCheck").Checked = true;
				MainWindowTests.PumpUntil(() => UpdateDispatcher.Instance.RaiseIsPlayingRequested());
				Assert.True(UpdateDispatcher.Instance.RaiseIsPlayingRequested());
				Private.Get<CheckBox>(wizard, "previewCheck").Checked = false;
				// Playback stops as soon as the preview is unchecked, with no message pumping in
				// between.
				Assert.False(UpdateDispatcher.Instance.RaiseIsPlayingRequested());

				// Another file previewed with noise reduction is analysed for itself.
				Private.Get<CheckBox>(wizard, "noiseEnable").Checked = true;
				// Ten seconds at 44.1 kHz stereo: the preview decodes two-second chunks up to the five
				// seconds it needs, and no more.
				Private.Get<TextBox>(wizard, "fileEdit").Text = TestAudio.Wav(folder, "other.wav", 44100, 2, 441000, (i, c) => (short)(i % 100 * 50));
				Private.Get<CheckBox>(wizard, "previewCheck").Checked = true;
				MainWindowTests.PumpUntil(() => UpdateDispatcher.Instance.RaiseIsPlayingRequested());
				PlaylistHolder previewed = Private.Get<PlaylistHolder>(wizard, "_playlistHolder");
				Assert.Same(previewed, Private.Get<PlaylistHolder>(Private.Get<NoiseReducer>(wizard, "_previewAnalysisData"), "MyPlaylist"));
				// 176400 bytes a second is 44100 × 2 channels × 2 bytes; three two-second chunks
				// (6 s) cover the five seconds, rather than all ten.
				Assert.Equal(6 * 176400, new FileInfo(Path.Combine(ConfigSettings.Instance.TempFolder, previewed.TempFile)).Length);
				wizard.Close();
			}
		}

		[Fact]
		public void FileThatCannotBeReadEndsTheWizardWithItsErrorAndAddsNothing()
		{
			string folder = TestAudio.Folder();
			string path = Path.Combine(folder, "broken.wav");
			// Plain text cannot be read as audio, so the wizard should end with an error report
			// and add nothing.
			File.WriteAllText(path, "not audio at all");
			int clips = BufferedFile.GetBF.PlayFiles.Count;
			using (MainForm form = new MainForm())
			{
				form.Show();
				Assert.Null(AddThroughWizard(form, path, 100, false));
				Assert.Equal(true, reported);
				Assert.Equal(clips, BufferedFile.GetBF.PlayFiles.Count);
				Assert.Null(form.GetCurrentRecording());
				form.Close();
			}
		}

		[Fact]
		public void CancelledWizardAfterAPreviewLeavesTheCurrentRecordingToPlay()
		{
			string folder = TestAudio.Folder();
			string first = Tone(folder, "current.wav", 0.2);
			string second = Tone(folder, "previewed.wav", 0.2);
			using (MainForm form = new MainForm())
			{
				form.Show();
				// A recording is current before the wizard opens, so a preview of another file
				// must not replace it once the wizard is cancelled.
				form.AddRecording(new PlaylistHolder(first));
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
				timer.Tick += delegate
				{
					Playlist wizard = Application.OpenForms.OfType<Playlist>().FirstOrDefault();
					if (wizard == null || !wizard.Visible)
					{
						return;
					}
					// The timer is stopped at once so the preview and close run only one time;
					// closing without Next cancels the wizard.
					timer.Stop();
					Private.Get<TextBox>(wizard, "fileEdit").Text = second;
					Private.Get<CheckBox>(wizard, "previewCheck").Checked = true;
					MainWindowTests.PumpUntil(() => UpdateDispatcher.Instance.RaiseIsPlayingRequested());
					wizard.Close();
				};
				timer.Start();
				Private.Get<ToolStripMenuItem>(form, "addRecordingMenuItem").PerformClick();
				Assert.NotNull(form.GetCurrentRecording());
				// After the cancel, the buffered file plays the current recording again.
				Assert.Same(form.GetCurrentRecording(), BufferedFile.GetBF.PlayFile);
				form.Close();
			}
		}
	}
}
