/*
 * Tests the main window and the timeline view against the shared timeline model. Loading a
 * recording makes it current and gives it a duration and per-channel peaks, zoom stays between two
 * limits, and going to the start or end moves the position and the selection together. PumpUntil
 * is the wait helper that the other test classes use too: it lets the message loop run until a
 * condition holds or the time runs out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using A;
using ZalriDor.TimeMorph;
using Xunit;

namespace VoiceAgain.Tests
{
	public class MainWindowTests
	{
		internal static void PumpUntil(Func<bool> done, int milliseconds = 5000)
		{
			Stopwatch watch = Stopwatch.StartNew();
			// Processes pending window messages every 10 ms. It returns on time-out without
			// failing, so callers assert afterwards, and a condition of () => false makes it a
			// fixed wait.
			while (!done() && watch.ElapsedMilliseconds < milliseconds)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}

		[Fact]
		public void RecordingMadeCurrentGivesTheViewItsDurationAndPeaks()
		{
			string folder = TestAudio.Folder();
			string path = TestAudio.Wav(folder, "tone.wav", 8000, 2, 16000, (i, c) => (short)(i % 40 < 20 ? 6000 : -6000));
			PlaylistHolder holder = new PlaylistHolder(path);
			HashSet<int> channels = new HashSet<int>();
			// A stereo file has two channels, so the wait ends once peaks with data have arrived
			// for both. The set is locked both here and in every check of it.
			A.PeaksReadyHandler peaks = (data, channel) => { if (data != null && data.Count > 0) lock (channels) channels.Add(channel); };
			UpdateDispatcher.Instance.PeaksReady += peaks;
			try
			{
				using (MainForm form = new MainForm())
				{
					form.Show();
					form.AddRecording(holder);
					PumpUntil(() => { lock (channels) return channels.Count == 2; });
					Assert.Same(holder, form.GetCurrentRecording());
					Assert.Same(holder, UpdateDispatcher.Instance.RaiseCurrentRecordingRequested());
					Assert.Same(holder, BufferedFile.GetBF.PlayFile);
					// 16000 frames at 8000 Hz give the 2 s duration.
					Assert.Equal(TimeSpan.FromSeconds(2), TimelineState.Instance.Duration);
					lock (channels) Assert.Equal(2, channels.Count);
					form.Close();
				}
			}
			finally
			{
				UpdateDispatcher.Instance.PeaksReady -= peaks;
			}
		}

		[Fact]
		public void ZoomStaysBetweenTheWholeViewAndTenPixelsAMillisecond()
		{
			using (Form form = new Form())
			using (HijackingManager view = new HijackingManager())
			{
				view.Dock = DockStyle.Fill;
				form.Controls.Add(view);
				form.Show();
				TimelineState.Instance.Duration = TimeSpan.FromMilliseconds(100);
				view.Reset();
				for (int i = 0; i < 20; i++)
				{
					view.ZoomIn();
				}
				// With a duration of 100 ms, zooming in stops at ten pixels per millisecond, so
				// the total width tops out near 1000 pixels however many more zoom steps follow.
				Assert.InRange(TimelineState.Instance.TotalWidth, 999, 1000);
				for (int i = 0; i < 30; i++)
				{
					view.ZoomOut();
				}
				// Zooming out stops at 1.0, the whole-view zoom, even after more steps out than
				// in.
				Assert.Equal(1.0, TimelineState.Instance.Zoom);
			}
		}

		[Fact]
		public void GoToEndAndStartMovePositionAndSelection()
		{
			using (Form form = new Form())
			using (HijackingManager view = new HijackingManager())
			{
				form.Controls.Add(view);
				form.Show();
				TimelineState.Instance.Duration = TimeSpan.FromSeconds(30);
				TimelineState.Instance.SelectionStart = TimeSpan.FromSeconds(3);
				TimelineState.Instance.SelectionEnd = TimeSpan.FromSeconds(9);
				view.GoToEnd();
				Assert.Equal(TimeSpan.FromSeconds(30), TimelineState.Instance.Position);
				Assert.Equal(TimeSpan.FromSeconds(30), TimelineState.Instance.AnchorPosition);
				// Going to the end collapses the selection to a single point.
				Assert.Equal(TimelineState.Instance.SelectionStart, TimelineState.Instance.SelectionEnd);
				view.GoToStart();
				Assert.Equal(TimeSpan.Zero, TimelineState.Instance.Position);
				Assert.Equal(TimeSpan.Zero, TimelineState.Instance.SelectionStart);
				Assert.Equal(TimeSpan.Zero, TimelineState.Instance.SelectionEnd);
			}
		}
	}
}
