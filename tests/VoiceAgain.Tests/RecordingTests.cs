/*
 * Loads WAV files into PlaylistHolder objects, either through LoadDialog or through BufferedFile
 * directly. It then checks the 16-bit PCM temp file, the failures that are reported and the peak
 * ranges that UpdateDispatcher sends back. The temp PCM is written under
 * ConfigSettings.TempFolder, and one test moves that folder on purpose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using A;
using NAudio.Wave;
using ZalriDor.TimeMorph;
using Xunit;

namespace VoiceAgain.Tests
{
	public class RecordingTests
	{
		/// <summary>
		/// Shows the dialog modally and takes the outcome from its UnrenderComplete event: the flag
		/// marks an error and the text is its message. If the event never fires, the load counts as
		/// a success with a null message.
		/// </summary>
		private static bool LoadThroughDialog(PlaylistHolder holder, out string message)
		{
			bool failed = false;
			string text = null;
			using (LoadDialog dialog = new LoadDialog(holder))
			{
				dialog.UnrenderComplete += (h, error, m) => { failed = error; text = m; };
				dialog.ShowDialog();
			}
			message = text;
			return !failed;
		}

		[Fact]
		public void WavFileBecomesARecordingThroughTheLoadDialog()
		{
			string folder = TestAudio.Folder();
			// 8-bit mono input is converted to the holder's 16 bits.
			string path = Path.Combine(folder, "eight.wav");
			using (WaveFileWriter writer = new WaveFileWriter(path, new WaveFormat(8000, 8, 1)))
			{
				for (int i = 0; i < 8000; i++)
				{
					// Unsigned 8-bit samples centre on 128, so 192 is +0.5 of full scale and 64 is
					// -0.5. In 16 bits that is about ±16384, and the ranges below allow one step
					// of rounding.
					writer.WriteByte((byte)(i % 2 == 0 ? 192 : 64));
				}
			}
			PlaylistHolder holder = new PlaylistHolder(path);
			string message;
			Assert.True(LoadThroughDialog(holder, out message), message);

			Assert.Equal(1, holder.Channels);
			Assert.Equal(8000, holder.SampleRate);
			// The temp file is read as raw shorts, so 8000 values means 16000 bytes with no
			// header: one second at 8000 Hz mono.
			short[] pcm = TestAudio.Pcm(Path.Combine(ConfigSettings.Instance.TempFolder, holder.TempFile));
			Assert.Equal(8000, pcm.Length);
			Assert.InRange(pcm[0], 16383, 16384);
			Assert.InRange(pcm[1], -16384, -16383);
			Assert.Equal(TimeSpan.FromSeconds(1), BufferedFile.GetBF.FetchTimeSpan(holder));
			Assert.NotEmpty(holder.RMSEnvelope);
		}

		[Fact]
		public void FileThatIsNotAudioIsReportedAsAFailure()
		{
			string folder = TestAudio.Folder();
			string path = Path.Combine(folder, "notes.wav");
			File.WriteAllText(path, "this is not audio");
			string message;
			Assert.False(LoadThroughDialog(new PlaylistHolder(path), out message));
			Assert.False(string.IsNullOrEmpty(message));

			// After a load that worked, a temp folder that is gone is reported as such.
			string wav = TestAudio.Wav(folder, "tone.wav", 8000, 1, 800, (i, c) => (short)(i * 10));
			Assert.True(LoadThroughDialog(new PlaylistHolder(wav), out message), message);
			// The folder is never created, and the next load must fail with a message that names
			// it.
			ConfigSettings.Instance.TempFolder = Path.Combine(folder, "gone");
			Assert.False(LoadThroughDialog(new PlaylistHolder(wav), out message));
			Assert.Contains("gone", message);
		}

		[Fact]
		public void PeakRequestIsAnsweredWithTheSignalsRange()
		{
			string folder = TestAudio.Folder();
			// Left channel: a quarter-scale square wave; right channel: half-scale positive in the
			// second half of each of the ten slices, which are long enough to be scanned in steps.
			string path = TestAudio.Wav(folder, "peaks.wav", 8000, 2, 32000, (i, c) => c == 0 ? (short)(i % 2 == 0 ? 8192 : -8192) : (short)(i % 3200 < 1600 ? 0 : 16384));
			PlaylistHolder holder = new PlaylistHolder(path);
			bool loaded;
			Assert.True(BufferedFile.GetBF.LoadPlaylistHolder(holder, -1, out loaded));

			Dictionary<int, ValueRange>[] answers = new Dictionary<int, ValueRange>[2];
			CountdownEvent done = new CountdownEvent(1);
			// Answers to other views' requests (other sizes) are not this one's.
			A.PeaksReadyHandler handler = (peaks, channel) => { if (peaks != null && peaks.Count == 10 && answers[channel] == null) { answers[channel] = new Dictionary<int, ValueRange>(peaks); done.Signal(); } };
			UpdateDispatcher.Instance.PeaksReady += handler;
			try
			{
				UpdateDispatcher.Instance.RaiseResetRequested();
				UpdateDispatcher.Instance.RaiseWaveDataRequested(holder, 0, 10, 0, 10);
				// Each wait is bounded to five seconds. The countdown is reset so that the second
				// wait needs a fresh answer, which the handler only stores for a channel it has
				// not answered yet.
				Assert.True(done.Wait(5000));
				done.Reset(1);
				UpdateDispatcher.Instance.RaiseWaveDataRequested(holder, 1, 10, 0, 10);
				Assert.True(done.Wait(5000));
			}
			finally
			{
				// Removed in finally because UpdateDispatcher.Instance is shared and would keep
				// calling this handler.
				UpdateDispatcher.Instance.PeaksReady -= handler;
			}
			Assert.Equal(10, answers[0].Count);
			// Left samples alternate ±8192, a quarter of 32768, so slice 3 spans -0.25 to 0.25.
			Assert.Equal(0.25, answers[0][3].MaxVal, 3);
			Assert.Equal(-0.25, answers[0][3].MinVal, 3);
			Assert.Equal(0.5, answers[1][7].MaxVal, 3);
			Assert.Equal(0.5, answers[1][7].MinVal, 3);
		}
	}
}
