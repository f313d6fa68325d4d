using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using A;
using ZalriDor.TMGlue;

namespace ZalriDor.TimeMorph.Keymapping
{
	/// <summary>
	/// The commands that shortcut keys can be bound to.
	/// </summary>
	public enum KeyWatchID
	{
		kBBPlayActionID,
		kBBStopActionID,
		kBBRewindActionID,
		kBBFastForwardActionID,
		kBBNormalSpeedActionID,
		kBBFastPlaybackActionID,
		kBBSlowPlaybackActionID,
		kBBSkipSilenceActionID,
		kBBInstantReplayActionID,
		kBBInstantForwardActionID,
		kBBGoToBeginningActionID,
		kBBGoToEndActionID,
		kBBSetBookmarkActionID,
		kBBNextBookmarkActionID,
		kBBPreviousBookmarkActionID,
		kBBUIMiniModeActionID,
		kBBUIMaxModeActionID,
		kBBDecreaseToneActionID,
		kBBIncreaseToneActionID,
		kBBDecreaseVolumeActionID,
		kBBIncreaseVolumeActionID,
		kBBNextRecordingActionID,
		kBBPreviousRecordingActionID
	}

	/// <summary>
	/// A shortcut: a command, its key string (as the key capture dialog writes it) and whether it
	/// is on.
	/// </summary>
	[Serializable]
	public sealed class KeymapInfo
	{
		public KeymapInfo()
		{
		}

		public KeymapInfo(string command, KeyWatchID commandID, string key, bool enable)
		{
			Command = command;
			CommandID = commandID;
			Key = key;
			Enable = enable;
		}

		public string Command { get; set; }

		public KeyWatchID CommandID { get; set; }

		public string Key { get; set; }

		public bool Enable { get; set; }
	}

	/// <summary>
	/// The key-binding store: the shortcuts, kept in a file beside the settings.
	/// </summary>
	public sealed class KeymapStore
	{
		private const string KeymapFileName = "Keymap.xml";

		private static readonly KeymapStore instance = new KeymapStore();

		private List<KeymapInfo> keymaps;

		private KeymapStore()
		{
		}

		public static KeymapStore Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// The shortcuts, read from the file on first use (the defaults when there is none).
		/// </summary>
		public List<KeymapInfo> Keymaps
		{
			get
			{
				if (keymaps == null)
				{
					keymaps = Load() ?? Defaults();
				}
				return keymaps;
			}
		}

		private static string FilePath
		{
			get { return Path.Combine(ConfigSettings.Instance.ConfigFolder, KeymapFileName); }
		}

		/// <summary>
		/// Writes the shortcuts to the file.
		/// </summary>
		public void Save()
		{
			Directory.CreateDirectory(ConfigSettings.Instance.ConfigFolder);
			XmlSerializer serializer = new XmlSerializer(typeof(List<KeymapInfo>));
			using (StreamWriter writer = new StreamWriter(FilePath))
			{
				serializer.Serialize(writer, Keymaps);
			}
		}

		/// <summary>
		/// Puts the default shortcuts back and stores them.
		/// </summary>
		public void ResetToDefaults()
		{
			keymaps = Defaults();
			Save();
		}

		/// <summary>
		/// The kind of companion device connected.
		/// </summary>
		public DeviceType GetDeviceType()
		{
			return new DeviceManager().GetDeviceType();
		}

		private static List<KeymapInfo> Load()
		{
			try
			{
				if (File.Exists(FilePath))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(List<KeymapInfo>));
					using (StreamReader reader = new StreamReader(FilePath))
					{
						return (List<KeymapInfo>)serializer.Deserialize(reader);
					}
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// The transport keys: play, stop, rewind and fast forward on F9 to F12.
		/// </summary>
		private static List<KeymapInfo> Defaults()
		{
			List<KeymapInfo> defaults = new List<KeymapInfo>();
			defaults.Add(new KeymapInfo(Resources.PLAY, KeyWatchID.kBBPlayActionID, "F9", true));
			defaults.Add(new KeymapInfo(Resources.STOP, KeyWatchID.kBBStopActionID, "F10", true));
			defaults.Add(new KeymapInfo(Resources.REWIND, KeyWatchID.kBBRewindActionID, "F11", true));
			defaults.Add(new KeymapInfo(Resources.FAST_FORWARD, KeyWatchID.kBBFastForwardActionID, "F12", true));
			return defaults;
		}
	}
}
