// Stand-in for the CD drive reader that BufferedFile rips CD tracks with (CDInfoDisc,
// ProgressDelegate, ProgressEventArgs). There is no CD drive on this machine: no drive opens.
using System;

namespace ZalriDor.TimeMorph
{
	public sealed class ProgressEventArgs : EventArgs
	{
		public long TotalSize { get; set; }

		public long CompletedSize { get; set; }

		public bool Cancel { get; set; }
	}

	public delegate void ProgressDelegate(object sender, ProgressEventArgs e);

	/// <summary>
	/// A disc in a drive; no drive is present, so none can be opened.
	/// </summary>
	public sealed class CDInfoDisc
	{
		public bool InitCD(char driveLetter)
		{
			return false;
		}

		public bool ReadTOC()
		{
			return false;
		}

		public void ExtendedInfo()
		{
		}

		public bool IsOpen()
		{
			return false;
		}

		public bool MediaPresent()
		{
			return false;
		}

		public bool InitTrackInfo(int trackIndex)
		{
			return false;
		}

		public uint TrackNumLegacySamples(int trackIndex)
		{
			return 0;
		}

		public int ReadTrack(int trackIndex, byte[] buffer, ref uint byteCount, ProgressDelegate progress)
		{
			byteCount = 0;
			return 0;
		}
	}
}
