// Replacement for the outside audio decoder (AudioDecoder, PcmFormat, PcmInfo) that BufferedFile
// calls. It hands on to NAudio.Core: WAV files are read with WaveFileReader and converted to 16
// bits at the asked-for channel count and rate with NAudio's managed sample providers. Other
// formats are refused.
using System;
using System.Runtime.InteropServices;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace ZalriDor.TimeMorph
{
	/// <summary>
	/// Called with the number of bytes just placed in the buffer; zero marks the end.
	/// </summary>
	public delegate void PcmCallback(int byteCount);

	/// <summary>
	/// Carries the decoder's buffer callback.
	/// </summary>
	public sealed class PcmInfo
	{
		private readonly PcmCallback callback;

		public PcmInfo(PcmCallback callback)
		{
			this.callback = callback;
		}

		internal void Notify(int byteCount)
		{
			callback(byteCount);
		}
	}

	/// <summary>
	/// The PCM format that decoded data is written in.
	/// </summary>
	public sealed class PcmFormat
	{
		public WaveFormat Format { get; private set; }

		public bool InitFormat(int bits, int channels, int sampleRate)
		{
			Format = new WaveFormat(sampleRate, bits, channels);
			return true;
		}

		public void ShutDown()
		{
			Format = null;
		}
	}

	/// <summary>
	/// Decodes an audio file into PCM, a buffer at a time.
	/// </summary>
	public sealed class AudioDecoder
	{
		private WaveFileReader reader;
		private WaveFormat outputFormat;
		private IntPtr buffer;
		private int bufferSize;
		private PcmInfo pcmInfo;

		public bool InitFileRead(string filename)
		{
			ShutDown();
			try
			{
				reader = new WaveFileReader(filename);
				WaveFormat format = reader.WaveFormat;
				if (format.Encoding != WaveFormatEncoding.Pcm && format.Encoding != WaveFormatEncoding.IeeeFloat && format.Encoding != WaveFormatEncoding.Extensible)
				{
					ShutDown();
					return false;
				}
				outputFormat = new WaveFormat(format.SampleRate, format.BitsPerSample, format.Channels);
				return true;
			}
			catch (Exception)
			{
				ShutDown();
				return false;
			}
		}

		public void GetFormat(ref int bits, ref int channels, ref int sampleRate)
		{
			bits = reader.WaveFormat.BitsPerSample;
			channels = reader.WaveFormat.Channels;
			sampleRate = reader.WaveFormat.SampleRate;
		}

		public bool SetFormat(int bits, int channels, int sampleRate)
		{
			if (bits != 16 || channels < 1 || channels > 2)
			{
				return false;
			}
			outputFormat = new WaveFormat(sampleRate, bits, channels);
			return true;
		}

		public bool SetBufferPtr(IntPtr buffer, int size, PcmInfo pcmInfo)
		{
			this.buffer = buffer;
			this.bufferSize = size;
			this.pcmInfo = pcmInfo;
			return buffer != IntPtr.Zero && size > 0 && pcmInfo != null;
		}

		public long GetLengthInMS()
		{
			return (long)reader.TotalTime.TotalMilliseconds;
		}

		/// <summary>
		/// Decodes the whole file, filling the buffer and reporting each fill, then reports zero.
		/// </summary>
		public bool Process()
		{
			PcmInfo info = pcmInfo;
			if (reader == null || info == null)
			{
				return false;
			}
			IWaveProvider source = Convert(reader);
			int blockAlign = source.WaveFormat.BlockAlign;
			byte[] chunk = new byte[bufferSize - bufferSize % blockAlign];
			int read;
			// EndProcess during decoding stops it after the current buffer.
			while (pcmInfo != null && (read = source.Read(chunk, 0, chunk.Length)) > 0)
			{
				Marshal.Copy(chunk, 0, buffer, read);
				info.Notify(read);
			}
			info.Notify(0);
			return true;
		}

		private IWaveProvider Convert(WaveFileReader source)
		{
			WaveFormat format = source.WaveFormat;
			if (format.Encoding == WaveFormatEncoding.Pcm && format.SampleRate == outputFormat.SampleRate &&
				format.Channels == outputFormat.Channels && format.BitsPerSample == outputFormat.BitsPerSample)
			{
				return source;
			}
			ISampleProvider samples = source.ToSampleProvider();
			if (samples.WaveFormat.Channels == 1 && outputFormat.Channels == 2)
			{
				samples = new MonoToStereoSampleProvider(samples);
			}
			else if (samples.WaveFormat.Channels == 2 && outputFormat.Channels == 1)
			{
				samples = new StereoToMonoSampleProvider(samples);
			}
			if (samples.WaveFormat.SampleRate != outputFormat.SampleRate)
			{
				samples = new WdlResamplingSampleProvider(samples, outputFormat.SampleRate);
			}
			return new SampleToWaveProvider16(samples);
		}

		public void EndProcess()
		{
			buffer = IntPtr.Zero;
			pcmInfo = null;
		}

		public void ShutDown()
		{
			if (reader != null)
			{
				reader.Dispose();
				reader = null;
			}
		}
	}
}
