/*
 * Tests playback through the update hub on a main window that holds one generated recording.
 * Playing from a position runs to the end, and playing inside a selection runs from its lower edge
 * to its upper edge even when it was dragged backwards. Pausing and then playing again resumes
 * from the paused point, playing with nothing loaded does nothing, and Stop rewinds according to
 * the auto-rewind settings. Positions are checked within wide ranges because they come from real
 * playback measured across message pumping.
 */
using System;
using System.Windows.Forms;
using A;
using ZalriDor.TimeMorph;
using Xunit;

namespace VoiceAgain.Tests
{
	public class PlaybackTests
	{
		[Fact]
		public void PlayFromAPositionAdvancesAndEndsAtTheEndOfTheRecording()
		{
			string folder = TestAudio.Folder();
			// 8000 frames at 8000 Hz make a one-second recording, so play from 500 ms must end at
			// exactly 1 s.
			string path = TestAudio.Wav(folder, "second.wav", 8000, 1, 8000, (i, c) => (short)(i % 16 * 100));
			using (MainForm form = new MainForm())
			{
				form.Show();
				form.AddRecording(new PlaylistHolder(path));
				UpdateDispatcher hub = UpdateDispatcher.Instance;
				TimelineState.Instance.Position = TimeSpan.FromMilliseconds(500);
				TimelineState.Instance.AnchorPosition = TimeSpan.FromMilliseconds(500);

				hub.RaiseSetPlayingRequested(true);
				Assert.True(hub.RaiseIsPlayingRequested());
				MainWindowTests.PumpUntil(() => false, 200);
				TimeSpan position = hub.RaisePositionRequested();
				// After about 200 ms of pumping, the position must have moved past 500 ms without
				// reaching the end.
				Assert.InRange(position.TotalMilliseconds, 550, 950);

				MainWindowTests.PumpUntil(() => !hub.RaiseIsPlayingRequested(), 3000);
				Assert.False(hub.RaiseIsPlayingRequested());
				// Playback stops on its own and leaves the position exactly at the end.
				Assert.Equal(TimeSpan.FromSeconds(1), hub.RaisePositionRequested());
				form.Close();
			}
		}

		[Fact]
		public void PlayInsideASelectionDraggedRightToLeftPlaysTheSelection()
		{
			string folder = TestAudio.Folder();
			string path = TestAudio.Wav(folder, "selection.wav", 8000, 1, 24000, (i, c) => (short)(i % 16 * 100));
			using (MainForm form = new MainForm())
			{
				form.Show();
				form.AddRecording(new PlaylistHolder(path));
				UpdateDispatcher hub = UpdateDispatcher.Instance;
				TimelineState.Instance.SelectionStart = TimeSpan.FromSeconds(2);
				// The start is after the end because the selection was dragged right to left; it
				// still covers 1 s to 2 s.
				TimelineState.Instance.SelectionEnd = TimeSpan.FromSeconds(1);
				TimelineState.Instance.Position = TimeSpan.FromSeconds(1.5);
				TimelineState.Instance.AnchorPosition = TimeSpan.FromSeconds(1.5);

				hub.RaiseSetPlayingRequested(true);
				MainWindowTests.PumpUntil(() => false, 200);
				// Playing from 1.5 s inside the selection starts at its lower edge, 1 s, so after
				// 200 ms the position lies between 1.05 s and 1.5 s. Playback then stops at the
				// upper edge, 2 s.
				Assert.InRange(hub.RaisePositionRequested().TotalMilliseconds, 1050, 1500);
				MainWindowTests.PumpUntil(() => !hub.RaiseIsPlayingRequested(), 3000);
				Assert.Equal(TimeSpan.FromSeconds(2), hub.RaisePositionRequested());
				form.Close();
			}
		}

		[Fact]
		public void PlayAfterPauseGoesOnFromThePausedPoint()
		{
			string folder = TestAudio.Folder();
			string path = TestAudio.Wav(folder, "pause.wav", 8000, 1, 24000, (i, c) => (short)(i % 16 * 100));
			using (MainForm form = new MainForm())
			{
				form.Show();
				form.AddRecording(new PlaylistHolder(path));
				UpdateDispatcher hub = UpdateDispatcher.Instance;
				hub.RaiseSetPlayingRequested(true);
				MainWindowTests.PumpUntil(() => false, 600);
				hub.RaiseSetPlayingRequested(false);
				TimeSpan paused = TimelineState.Instance.Position;
				// About 600 ms of play, with slack allowed for start-up and timer jitter.
				Assert.InRange(paused.TotalMilliseconds, 400, 1200);

				hub.RaiseSetPlayingRequested(true);
				MainWindowTests.PumpUntil(() => false, 200);
				// Resuming never goes back before the paused point.
				Assert.InRange(hub.RaisePositionRequested(), paused, paused + TimeSpan.FromMilliseconds(700));
				hub.RaiseSetPlayingRequested(false);
				form.Close();
			}
		}

		[Fact]
		public void PlayWithNoRecordingPlaysNothingAndLeavesTheWindowOpen()
		{
			// The player is process-wide, so it is cleared first in case an earlier test left a
			// file loaded.
			BufferedFile.GetBF.LoadPlayFile(null);
			using (MainForm form = new MainForm())
			{
				form.Show();
				UpdateDispatcher.Instance.RaiseSetPlayingRequested(true);
				MainWindowTests.PumpUntil(() => false, 200);
				Assert.True(form.Visible);
				Assert.False(UpdateDispatcher.Instance.RaiseIsPlayingRequested());
				HijackingManager view = Private.Get<HijackingManager>(form, "view");
				// The view's playback timer must not have been started.
				Assert.False(Private.Get<Timer>(view, "playBackTimer").Enabled);
				form.Close();
			}
		}

		[Fact]
		public void StopRewindsByIntervalToTheAnchorOrNotAtAll()
		{
			ConfigSettings settings = ConfigSettings.Instance;
			using (Form form = new Form())
			using (HijackingManager view = new HijackingManager())
			{
				form.Controls.Add(view);
				form.Show();
				Button stop = Private.Get<Button>(view, "stopButton");
				TimelineState model = TimelineState.Instance;
				model.Duration = TimeSpan.FromSeconds(60);

				// With auto-rewind off, Stop keeps the position and moves the anchor to it.
				settings.AutoRewind = false;
				model.Position = TimeSpan.FromSeconds(20);
				model.AnchorPosition = TimeSpan.FromSeconds(5);
				stop.PerformClick();
				Assert.Equal(TimeSpan.FromSeconds(20), model.Position);
				Assert.Equal(TimeSpan.FromSeconds(20), model.AnchorPosition);

				settings.AutoRewind = true;
				// Interval mode steps back 5 s from the position: 20 s gives 15 s, and from 3 s it
				// stops at zero instead of going negative.
				settings.AutoRewindIntervalMode = true;
				settings.AutoRewindIntervalValue = 5;
				stop.PerformClick();
				Assert.Equal(TimeSpan.FromSeconds(15), model.Position);
				Assert.Equal(TimeSpan.FromSeconds(15), model.AnchorPosition);
				model.Position = TimeSpan.FromSeconds(3);
				stop.PerformClick();
				Assert.Equal(TimeSpan.Zero, model.Position);

				settings.AutoRewindIntervalMode = false;
				// Without interval mode, Stop goes back to the anchor, so 30 s returns to 8 s.
				model.AnchorPosition = TimeSpan.FromSeconds(8);
				model.Position = TimeSpan.FromSeconds(30);
				stop.PerformClick();
				Assert.Equal(TimeSpan.FromSeconds(8), model.Position);
				// Settings are process-wide, so auto-rewind is turned off again for later tests.
				settings.AutoRewind = false;
			}
		}
	}
}
