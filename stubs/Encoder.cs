// Replacement for the outside audio encoder (AudioEncoder) and its codec list (Codec) that Renderer
// and the export wizard use. Every file type is written as a PCM WAV file through NAudio.Core,
// whatever type and codec were chosen (no compressed encoder is at hand). A recording's time shift
// (a speed factor) and pitch shift are applied through NWaves (phase-vocoder time stretch, pitch-
// shift effect). What it cannot do: formant correction, the smart-time envelope and the file's text
// tags are taken and ignored.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NAudio.Wave;
using NWaves.Effects;
using NWaves.Operations;
using NWaves.Operations.Tsm;
using NWaves.Signals;

namespace A
{
	/// <summary>
	/// One codec of a file type.
	/// </summary>
	public sealed class Codec
	{
		public string Name { get; set; }
	}

	/// <summary>
	/// The encoder: a format, an output file, then blocks of PCM.
	/// </summary>
	public sealed class AudioEncoder
	{
		private WaveFormat format;
		private WaveFileWriter writer;
		private List<short> pending;
		private float speed = 1f;
		private float pitch = 1f;

		/// <summary>
		/// The codecs offered for a file type: 16-bit PCM.
		/// </summary>
		public static List<Codec> GetCodecs(int fileType)
		{
			List<Codec> codecs = new List<Codec>();
			codecs.Add(new Codec { Name = "PCM 16 bit" });
			return codecs;
		}

		/// <summary>
		/// The PCM format of the blocks that follow.
		/// </summary>
		public void SetFormat(int bitDepth, int channels, int sampleRate)
		{
			format = new WaveFormat(sampleRate, bitDepth, channels);
		}

		/// <summary>
		/// Opens the output file; false when it cannot be written.
		/// </summary>
		public bool Open(string path, string password, int fileType, string codec)
		{
			try
			{
				writer = new WaveFileWriter(path, format);
				pending = new List<short>();
				return true;
			}
			catch (Exception)
			{
				writer = null;
				return false;
			}
		}

		public bool Ready
		{
			get { return writer != null; }
		}

		public void SetTags(string title, string details, string author, DateTime date, string notes, string copyright)
		{
		}

		/// <summary>
		/// The speed factor; 1 keeps the length.
		/// </summary>
		public void SetSpeed(float speedFactor)
		{
			speed = speedFactor > 0 ? speedFactor : 1f;
		}

		/// <summary>
		/// The pitch factor; 1 keeps the pitch. Formant correction is not available.
		/// </summary>
		public void SetPitch(float pitchFactor, bool formantCorrection)
		{
			pitch = pitchFactor > 0 ? pitchFactor : 1f;
		}

		public void SetEnvelope(IntPtr envelope, int count)
		{
		}

		public void SetSmartTimeStrength(float strength)
		{
		}

		/// <summary>
		/// Turns the envelope off; tells whether the output is open.
		/// </summary>
		public bool VV()
		{
			return Ready;
		}

		/// <summary>
		/// Writes a block of PCM (16-bit samples).
		/// </summary>
		public void Write(IntPtr data, int count)
		{
			if (writer == null)
			{
				return;
			}
			short[] samples = new short[count / 2];
			Marshal.Copy(data, samples, 0, samples.Length);
			pending.AddRange(samples);
		}

		/// <summary>
		/// Finishes the file: the shifts are applied to what was written, then it is closed.
		/// </summary>
		public void Close()
		{
			if (writer == null)
			{
				return;
			}
			short[] samples = pending.ToArray();
			if (speed != 1f || pitch != 1f)
			{
				samples = Shift(samples);
			}
			byte[] bytes = new byte[samples.Length * 2];
			Buffer.BlockCopy(samples, 0, bytes, 0, bytes.Length);
			writer.Write(bytes, 0, bytes.Length);
			writer.Dispose();
			writer = null;
			pending = null;
		}

		private short[] Shift(short[] samples)
		{
			int channels = format.Channels;
			int frames = samples.Length / channels;
			DiscreteSignal[] output = new DiscreteSignal[channels];
			for (int c = 0; c < channels; c++)
			{
				float[] channel = new float[frames];
				for (int i = 0; i < frames; i++)
				{
					channel[i] = samples[i * channels + c] / 32768f;
				}
				DiscreteSignal signal = new DiscreteSignal(format.SampleRate, channel);
				if (speed != 1f)
				{
					signal = Operation.TimeStretch(signal, 1.0 / speed, TsmAlgorithm.PhaseVocoderPhaseLocking);
				}
				if (pitch != 1f)
				{
					signal = new PitchShiftEffect(pitch, 1024, 128, TsmAlgorithm.PhaseVocoderPhaseLocking).ApplyTo(signal, NWaves.Filters.Base.FilteringMethod.Auto);
				}
				output[c] = signal;
			}
			int length = output[0].Length;
			short[] result = new short[length * channels];
			for (int c = 0; c < channels; c++)
			{
				for (int i = 0; i < length && i < output[c].Length; i++)
				{
					result[i * channels + c] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, output[c][i] * 32768f));
				}
			}
			return result;
		}
	}
}
