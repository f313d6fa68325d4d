// Stand-in for the CD drive reader (CdDrive) and the disc database client (DiscLookup) with its
// results (DiscInfo, DiscEntry, TrackInfo, QueryResultCollection) that the CD import form uses.
// This machine has no CD drive and no disc database server: no drive is listed or opened, and no
// disc is ever found.
using System.Collections.Generic;

namespace ZalriDor.CDAudio.Freedb
{
	/// <summary>
	/// A track of a disc entry.
	/// </summary>
	public sealed class TrackInfo
	{
		public string Title { get; set; }
	}

	/// <summary>
	/// A disc's details: tracks, title, artist and the rest.
	/// </summary>
	public sealed class DiscInfo
	{
		private readonly List<TrackInfo> tracks = new List<TrackInfo>();

		public List<TrackInfo> Tracks
		{
			get { return tracks; }
		}

		public string Title { get; set; }

		public string Artist { get; set; }

		public string ZV { get; set; }
	}

	/// <summary>
	/// One match of a disc query.
	/// </summary>
	public sealed class DiscEntry
	{
	}

	public sealed class QueryResultCollection : List<DiscEntry>
	{
	}

	/// <summary>
	/// The CD drive reader: there are no drives.
	/// </summary>
	public sealed class CdDrive
	{
		/// <summary>
		/// The letters of the CD drives.
		/// </summary>
		public static char[] GetDriveLetters()
		{
			return new char[0];
		}

		public bool Open(char driveLetter)
		{
			return false;
		}

		public bool IsReady()
		{
			return false;
		}

		public void YV()
		{
		}

		public void OV()
		{
		}

		public void ZV()
		{
		}

		/// <summary>
		/// The disc's id; there is no disc.
		/// </summary>
		public string GetDiscId()
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// The disc database client: no server answers, so nothing is found.
	/// </summary>
	public sealed class DiscLookup
	{
		public string ZV { get; set; }

		public string YV { get; set; }

		public string VV { get; set; }

		public string ClientVersion { get; set; }

		public void SetProtocol(string protocol)
		{
		}

		public string Query(string discId, ref DiscEntry entry, ref QueryResultCollection results)
		{
			entry = null;
			results = new QueryResultCollection();
			return string.Empty;
		}

		public string Read(DiscEntry entry, ref DiscInfo disc)
		{
			disc = null;
			return string.Empty;
		}
	}
}
