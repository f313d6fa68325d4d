using System;
using System.IO;
using A;
using NAudio.Wave;

namespace VoiceAgain.Tests
{
	/// <summary>
	/// WAV files made by the tests, and a temp folder for the program's PCM files.
	/// </summary>
	internal static class TestAudio
	{
		public static string Folder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "voiceagain-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			ConfigSettings.Instance.TempFolder = folder;
			return folder;
		}

		/// <summary>
		/// Writes 16-bit samples made by the function (sample index, channel) as a WAV file.
		/// </summary>
		public static string Wav(string folder, string name, int rate, int channels, int frames, Func<int, int, short> sample)
		{
			string path = Path.Combine(folder, name);
			using (WaveFileWriter writer = new WaveFileWriter(path, new WaveFormat(rate, 16, channels)))
			{
				for (int i = 0; i < frames; i++)
				{
					for (int c = 0; c < channels; c++)
					{
						writer.WriteSample(sample(i, c) / 32768f);
					}
				}
			}
			return path;
		}

		public static short[] Pcm(string path)
		{
			byte[] bytes = File.ReadAllBytes(path);
			short[] samples = new short[bytes.Length / 2];
			Buffer.BlockCopy(bytes, 0, samples, 0, samples.Length * 2);
			return samples;
		}
	}
}
