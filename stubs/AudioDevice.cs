// Stand-in for the audio device (player AudioPlayer, recorder AudioRecorder, PCM writer
// PcmFileWriter, end callback PlaybackEndedCallback) that Player drives. There is no sound card
// here: nothing is heard or captured. The player keeps the real timing: its position advances in
// real time (times the shuttle speed, backwards when rewinding) over the range or buffer it was
// given, loops when repeat is on and calls back at the end.
using System;
using System.Diagnostics;
using System.Threading;

namespace A
{
	/// <summary>
	/// Called when the player reaches the end of what it was given.
	/// </summary>
	public delegate void PlaybackEndedCallback();

	/// <summary>
	/// The player.
	/// </summary>
	public sealed class AudioPlayer
	{
		private const int Forward = 0;
		private const int Shuttle = 1;
		private const int Rewind = 2;

		private readonly object sync = new object();
		private Timer clock;
		private Stopwatch watch;
		private long from;
		private long to;
		private long start;
		private int bytesPerSecond;
		private int blockAlign;
		private bool repeat;
		private bool playing;
		private int mode;
		private int speed = 1;
		private long played;
		private PlaybackEndedCallback ended;

		public AudioPlayer()
		{
		}

		/// <summary>
		/// Repeat: at the end the player starts over instead of stopping.
		/// </summary>
		public void SetRepeat(bool repeatOn)
		{
			repeat = repeatOn;
		}

		/// <summary>
		/// The shuttle speed, a multiple of normal speed.
		/// </summary>
		public void SetShuttleSpeed(int value)
		{
			lock (sync)
			{
				Restart(Position());
				speed = Math.Max(1, value);
			}
		}

		public void SetForwardMode()
		{
			mode = Forward;
		}

		public void SetShuttleMode()
		{
			mode = Shuttle;
		}

		public void SetRewindMode()
		{
			mode = Rewind;
		}

		/// <summary>
		/// Opens a PCM file's byte range and starts playing it.
		/// </summary>
		public bool Open(string path, long from, long to, bool repeatOn, int bitDepth, int channels, int sampleRate, PlaybackEndedCallback callback)
		{
			if (!System.IO.File.Exists(path) || to <= from)
			{
				return false;
			}
			Start(from, to, repeatOn, bitDepth, channels, sampleRate, callback);
			return true;
		}

		/// <summary>
		/// Plays a raw buffer (a preview); the buffer is the whole range.
		/// </summary>
		public void PlayBuffer(IntPtr data, int size, bool repeatOn, int bitDepth, int channels, int sampleRate)
		{
			Stop();
			mode = Forward;
			Start(0, size, repeatOn, bitDepth, channels, sampleRate, null);
		}

		/// <summary>
		/// Status: non-zero while playing.
		/// </summary>
		public int YV()
		{
			return playing ? 1 : 0;
		}

		/// <summary>
		/// The position, in bytes from the start of the file.
		/// </summary>
		public int GetPosition()
		{
			lock (sync)
			{
				return (int)Position();
			}
		}

		/// <summary>
		/// Turns the volume envelope off; gives the bytes played since the player was opened.
		/// </summary>
		public int VV()
		{
			lock (sync)
			{
				return (int)(played + (playing ? Elapsed() : 0));
			}
		}

		/// <summary>
		/// Stops the player.
		/// </summary>
		public void Stop()
		{
			lock (sync)
			{
				if (playing)
				{
					start = Position();
					played += Elapsed();
				}
				playing = false;
				if (clock != null)
				{
					clock.Dispose();
					clock = null;
				}
			}
		}

		public void SetRange(long from, long to)
		{
			lock (sync)
			{
				this.from = from;
				this.to = to;
			}
		}

		// Levels, volumes, mixing and the envelope change only what would be heard.
		public void SetMasterVolume(float volume)
		{
		}

		public void SetNRVolume(float volume)
		{
		}

		public void SetLevel(float level)
		{
		}

		public void SetVolume(float volume)
		{
		}

		public void SetMerge(float gain, bool mix)
		{
		}

		public void SetEnvelope(IntPtr envelope, int count)
		{
		}

		private void Start(long from, long to, bool repeatOn, int bitDepth, int channels, int sampleRate, PlaybackEndedCallback callback)
		{
			lock (sync)
			{
				Stop();
				this.from = from;
				this.to = to;
				repeat = repeatOn;
				blockAlign = Math.Max(1, bitDepth / 8 * channels);
				bytesPerSecond = sampleRate * blockAlign;
				ended = callback;
				played = 0;
				playing = true;
				Restart(mode == Rewind ? to : from);
				clock = new Timer(Tick, null, 20, 20);
			}
		}

		private void Restart(long position)
		{
			start = position;
			watch = Stopwatch.StartNew();
		}

		private long Elapsed()
		{
			long bytes = (long)(watch.Elapsed.TotalSeconds * bytesPerSecond * (mode == Forward ? 1 : speed));
			return bytes - bytes % blockAlign;
		}

		private long Position()
		{
			if (!playing)
			{
				return start;
			}
			long position = mode == Rewind ? start - Elapsed() : start + Elapsed();
			return Math.Max(from, Math.Min(to, position));
		}

		private void Tick(object state)
		{
			PlaybackEndedCallback callback = null;
			lock (sync)
			{
				if (!playing)
				{
					return;
				}
				long position = Position();
				bool atEnd = mode == Rewind ? position <= from : position >= to;
				if (!atEnd)
				{
					return;
				}
				if (repeat)
				{
					played += Elapsed();
					Restart(mode == Rewind ? to : from);
					return;
				}
				start = position;
				played += Elapsed();
				playing = false;
				clock.Dispose();
				clock = null;
				callback = ended;
			}
			if (callback != null)
			{
				callback();
			}
		}
	}

	/// <summary>
	/// The recorder: no input device, so it captures nothing.
	/// </summary>
	public sealed class AudioRecorder
	{
		public bool Open(int bitDepth, int channels, int sampleRate)
		{
			return false;
		}

		public void Close()
		{
		}
	}

	/// <summary>
	/// The PCM writer; it is only given a format and closed, so it holds the format.
	/// </summary>
	public sealed class PcmFileWriter
	{
		private int blockAlign;

		public bool Open(int bitDepth, int channels, int sampleRate)
		{
			blockAlign = bitDepth / 8 * channels;
			return blockAlign > 0 && sampleRate > 0;
		}

		public void Close()
		{
			blockAlign = 0;
		}
	}
}
