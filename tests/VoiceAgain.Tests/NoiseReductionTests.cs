/*
 * Tests the noise reducer on generated WAV files. Noise alone is lowered while a tone keeps its
 * level, volume scales samples and clips them, a cancelled run leaves the working copy unchanged,
 * and volume applied before the reduction is softly limited while volume applied after it is not.
 * Reduce runs the real menu command in a main window of its own and reads back the recording's
 * working copy from the temp folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using A;
using ZalriDor.TimeMorph;
using Xunit;

namespace VoiceAgain.Tests
{
	public class NoiseReductionTests
	{
		/// <summary>
		/// Gives the root mean square of samples from the first index up to the second (the second
		/// is excluded), scaled so that full scale is 1.0.
		/// </summary>
		private static double Rms(short[] pcm, int from, int to)
		{
			double sum = 0;
			for (int i = from; i < to; i++)
			{
				sum += (double)pcm[i] * pcm[i];
			}
			return Math.Sqrt(sum / (to - from)) / 32767.0;
		}

		/// <summary>
		/// Loads the WAV as the main window's current recording with these settings, then runs
		/// the noise reduction command on it.
		/// </summary>
		private static short[] Reduce(string path, bool noiseReduction, int strength, int volume, bool volumeFirst)
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				PlaylistHolder holder = new PlaylistHolder(path);
				form.AddRecording(holder);
				holder.NoiseReduction = noiseReduction;
				holder.NoiseReductionStrength = strength;
				holder.AudioVolume = volume;
				holder.PreNRVolume = volumeFirst;
				Private.Get<ToolStripMenuItem>(form, "noiseReductionMenuItem").PerformClick();
				short[] pcm = TestAudio.Pcm(Path.Combine(ConfigSettings.Instance.TempFolder, holder.TempFile));
				form.Close();
				return pcm;
			}
		}

		[Fact]
		public void NoiseIsLoweredAndTheToneKept()
		{
			string folder = TestAudio.Folder();
			Random random = new Random(7);
			// Two seconds of noise alone, then two of a tone over the same noise.
			string path = TestAudio.Wav(folder, "noisy.wav", 8000, 1, 32000, (i, c) =>
				(short)(32767 * ((i >= 16000 ? 0.3 * Math.Sin(2 * Math.PI * 500 * i / 8000.0) : 0) + 0.02 * (random.NextDouble() * 2 - 1))));
			// The reference pass has the reduction off and the volume at 100, so any differences
			// come from the reduction alone.
			short[] original = Reduce(path, false, 0, 100, false);
			short[] reduced = Reduce(path, true, 100, 100, false);

			// Samples 4000 to 12000 lie in the noise-only first half and samples 20000 to 30000
			// lie in the tone half, away from the switch at 16000 and from the ends. Noise must
			// drop by at least 30% and the tone must stay within 20%.
			double noiseBefore = Rms(original, 4000, 12000);
			double noiseAfter = Rms(reduced, 4000, 12000);
			Assert.True(noiseAfter < noiseBefore * 0.7, "noise " + noiseBefore + " -> " + noiseAfter);
			double toneBefore = Rms(original, 20000, 30000);
			double toneAfter = Rms(reduced, 20000, 30000);
			Assert.InRange(toneAfter / toneBefore, 0.8, 1.2);
		}

		[Fact]
		public void VolumeScalesEachSample()
		{
			PlaylistHolder holder = new PlaylistHolder { Channels = 2, BitDepth = 16, SampleRate = 8000 };
			short[] samples = { 1000, -2000, 30000, -100 };
			byte[] data = new byte[8];
			Buffer.BlockCopy(samples, 0, data, 0, 8);
			// 150 means 1.5 times: 1000 becomes 1500 and -100 becomes -150, while 30000 would give
			// 45000 and is clipped to 32767.
			byte[] louder = new NoiseReducer(holder).Copy(150, data);
			short[] result = new short[4];
			Buffer.BlockCopy(louder, 0, result, 0, 8);
			Assert.Equal(new short[] { 1500, -3000, 32767, -150 }, result);
		}

		[Fact]
		public void ACancelledRunLeavesTheRecordingAsItWasAndCancelCanBeCleared()
		{
			string folder = TestAudio.Folder();
			string path = TestAudio.Wav(folder, "tone.wav", 8000, 1, 16000, (i, c) => (short)(0.45 * 32767 * Math.Sin(2 * Math.PI * 250 * i / 8000.0)));
			using (MainForm form = new MainForm())
			{
				form.Show();
				PlaylistHolder holder = new PlaylistHolder(path);
				form.AddRecording(holder);
				string working = Path.Combine(ConfigSettings.Instance.TempFolder, holder.TempFile);
				byte[] original = File.ReadAllBytes(working);
				NoiseReducer reducer = new NoiseReducer(holder);
				// With Cancel set, Process and Copy must both leave the working file byte for byte
				// as it was.
				reducer.Cancel = true;
				reducer.Process(100);
				reducer.Copy(50);
				Assert.Equal(original, File.ReadAllBytes(working));
				reducer.Cancel = false;
				// Once Cancel is cleared, Copy(50) halves the level: the tone at 0.45 of full
				// scale peaks near 0.225, and the sample count matches the original byte count
				// divided by two, so no sample is added or lost.
				reducer.Copy(50);
				short[] halved = TestAudio.Pcm(working);
				Assert.Equal(original.Length / 2, halved.Length);
				Assert.InRange(halved.Max(s => Math.Abs((int)s)) / 32767.0, 0.2, 0.25);
				form.Close();
			}
		}

		[Fact]
		public void VolumeBeforeReductionIsSoftLimitedAndAfterIsNot()
		{
			string folder = TestAudio.Folder();
			string path = TestAudio.Wav(folder, "tone.wav", 8000, 1, 16000, (i, c) => (short)(0.45 * 32767 * Math.Sin(2 * Math.PI * 250 * i / 8000.0)));
			// Volume 200 doubles the 0.45 peak to about 0.9, and strength 0 leaves the reduction
			// itself mild. Applied after the reduction, the peak stays near 0.9 (0.86 to 0.95);
			// applied before it, the peak is pulled down to between 0.78 and 0.86.
			double after = Reduce(path, true, 0, 200, false).Max(s => Math.Abs((int)s)) / 32767.0;
			double before = Reduce(path, true, 0, 200, true).Max(s => Math.Abs((int)s)) / 32767.0;
			Assert.InRange(after, 0.86, 0.95);
			Assert.InRange(before, 0.78, 0.86);
		}
	}
}
