using System;

using ZalriDor.TimeMorph.Audio;

namespace ZalriDor.TimeMorph.Audio
{
	[Serializable]
	public class FileFormatHolder
	{
		public FileFormatHolder(A.DH fileType, string fileTypeDisplay)
		{
			FileType = fileType;
			FileTypeDisplay = fileTypeDisplay;
		}

		public A.DH FileType
		{
			get;
			set;
		}

		public string FileTypeDisplay
		{
			get;
			set;
		}

		/// <summary>
		/// The ComboBox shows each item's ToString, so this gives the display text.
		/// </summary>
		public override string ToString()
		{
			return FileTypeDisplay;
		}
	}
}
