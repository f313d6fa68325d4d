using System.IO;

namespace A
{
	/// <summary>
	/// A CD drive in the import form's drive list.
	/// </summary>
	public sealed class CdDriveItem
	{
		/// <summary>
		/// Whether the system has a ready drive of that letter.
		/// </summary>
		public sealed class DriveState
		{
			private readonly char driveLetter;

			internal DriveState(char driveLetter)
			{
				this.driveLetter = driveLetter;
			}

			public bool IsReady
			{
				get
				{
					foreach (DriveInfo drive in DriveInfo.GetDrives())
					{
						if (drive.DriveType == DriveType.CDRom && char.ToUpperInvariant(drive.Name[0]) == char.ToUpperInvariant(driveLetter))
						{
							return drive.IsReady;
						}
					}
					return false;
				}
			}
		}

		public CdDriveItem(char driveLetter)
		{
			DriveLetter = driveLetter;
		}

		public char DriveLetter { get; private set; }

		public DriveState Info
		{
			get { return new DriveState(DriveLetter); }
		}

		public override string ToString()
		{
			return DriveLetter + ":";
		}
	}
}
