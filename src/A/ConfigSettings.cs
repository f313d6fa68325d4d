/*
 * Holds the program's preferences in one shared instance. A table maps string keys to stored
 * items, and typed properties read and write it through Get and Set helpers keyed by an enum
 * value's name. Load and Save move the whole table to and from an XML file under the user's
 * application-data folder. Points, sizes and colors are split into several int entries whose keys
 * carry a suffix, and any getter that finds no entry stores its default so a later Save writes it
 * out. Load clears the table before filling it, so it belongs before values are read, and nothing
 * reaches the file until Save is called.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing;
using ZalriDor.TimeMorph;
using ZalriDor.TimeMorph.Preferences;

namespace A
{
	/// <summary>
	/// The config file handler singleton.
	/// </summary>
	public sealed class ConfigSettings
	{
		/// <summary>
		/// This const contains the name of the XML file
		/// this class uses for reading/writing config
		/// values.
		/// </summary>
		private const string ConfigFileName = "App.config";

		/// <summary>
		/// The singleton instance of the class.
		/// </summary>
		private static ConfigSettings instance;

		/// <summary>
		/// Static constructor initializes static
		/// variables.
		/// </summary>
		static ConfigSettings()
		{
			// The static constructor runs once, before Instance or any other static member is
			// first used, so every caller shares this one object; its table starts empty until
			// Load fills it.
			instance = new ConfigSettings();
		}

		/// <summary>
		/// Hashtable for our name/value pairs.
		/// </summary>
		private Hashtable items = new Hashtable();
		
		/// <summary>
		/// Private singleton constructor.
		/// </summary>
		private ConfigSettings()
		{
		}

		#region Color schemes

		/// <summary>
		/// Maps a scheme to its background color; a value that no case matches keeps the starting
		/// White.
		/// </summary>
		public System.Drawing.Color GetBackColor(ZalriDor.TimeMorph.ColorSchemeType scheme)
		{
			System.Drawing.Color color = Color.White;
			switch (scheme)
			{
				case ColorSchemeType.Standard:
					color = System.Drawing.Color.LightGoldenrodYellow;
				break;
				case ColorSchemeType.Blue:
					color = System.Drawing.Color.GhostWhite;
				break;
				case ColorSchemeType.Red:
					color = System.Drawing.Color.Beige;
				break;
				case ColorSchemeType.Black:
					color = System.Drawing.Color.LightGray;
				break;
			}
			return color;
		}

		/// <summary>
		/// Same mapping for text color, falling back to Black; the Standard case uses the
		/// three-argument FromArgb overload, giving red 80, green 90, blue 40 with full alpha.
		/// </summary>
		public Color GetForeColor(ZalriDor.TimeMorph.ColorSchemeType scheme)
		{
			System.Drawing.Color color = Color.Black;
			switch (scheme)
			{
				case ColorSchemeType.Standard:
					color = System.Drawing.Color.FromArgb(80, 90, 40);
					break;
				case ColorSchemeType.Blue:
					color = System.Drawing.Color.DarkBlue;
					break;
				case ColorSchemeType.Red:
					color = System.Drawing.Color.Crimson;
					break;
				case ColorSchemeType.Black:
					color = System.Drawing.Color.Black;
					break;
			}
			return color;
		}


		/// <summary>
		/// Returns the display name for a scheme, which differs from the enum name for three of the
		/// four, so Blue gives Grape; a value that no case matches returns an empty string.
		/// </summary>
		public string GetColorSchemeName(ColorSchemeType scheme)
		{
			string name = string.Empty;
			switch (scheme)
			{
				case ColorSchemeType.Standard:
					name = "Standard";
					break;
				case ColorSchemeType.Blue:
					name = "Grape";
					break;
				case ColorSchemeType.Red:
					name = "Valentine";
					break;
				case ColorSchemeType.Black:
					name = "Midnight";
					break;
			}
			return name;
		}

		#endregion


		#region Other methods.

		/// <summary>
		/// Returns the temp folder for the application
		/// on this machine, creating it if needed.
		/// </summary>
		/// <returns></returns>
		public string GetDefaultTempFolder()
		{
			string folder = string.Empty;
			
			string appData = System.Environment.GetFolderPath(
				System.Environment.SpecialFolder.ApplicationData);
			// The second argument already contains a backslash, so Combine yields the
			// application-data folder, then the company name, then a fixed subfolder, with Temp
			// added as the last segment on the next line.
			folder = System.IO.Path.Combine(appData, Application.CompanyName +
				"\\TimeMorph");
			folder = System.IO.Path.Combine(folder, @"Temp");

			// A failure to create the folder only shows a message; the path is still returned, so
			// callers can receive a folder that does not exist.
			try
			{
				if (!Directory.Exists(folder))
				{
					DirectoryInfo info = Directory.CreateDirectory(folder);
				}
			}
			catch (Exception)
			{
				MessageBox.Show(Resources.TEMPORARY_FOLDER_UNABLE);
			}

			return folder;
		}

		/// <summary>
		/// Returns a random temp file name.
		/// </summary>
		/// <returns></returns>
		public string GetTempFileName()
		{
			// Produces only a name with no folder: a new GUID in its default text form (32 hex
			// digits and four hyphens) plus .tmp, so ClearTempFiles will match it once the file is
			// placed in TempFolder.
			string fileName = Guid.NewGuid().ToString() + ".tmp";
			return fileName;
		}

		/// <summary>
		/// Deletes all temp files mantained by TimeMorph.
		/// </summary>
		public void ClearTempFiles()
		{
			// TempFolder falls back to the default folder, which is created on demand; if a folder
			// set by the user is missing, GetFiles throws to the caller.
			DirectoryInfo directory = new DirectoryInfo(TempFolder);
			FileInfo[] files = directory.GetFiles("*.tmp");
			foreach (FileInfo file in files)
			{
				try
				{
					// A file that cannot be deleted, such as one still open, is skipped silently
					// so the remaining files are still tried.
					File.Delete(file.FullName);
				}
				catch (Exception)
				{
				}
			}
		}

		#endregion



		#region Window placement settings

		/// <summary>
		/// Kept as two int entries, AppLocation_X and AppLocation_Y; before anything is stored this
		/// reads as (0,0) and writes both zeros into the table.
		/// </summary>
		public Point AppLocation
		{
			get
			{
				return GetPoint(
					PrefKey.AppLocation);
			}
			set
			{
				SetPoint(PrefKey.AppLocation, value);
			}
		}

		/// <summary>
		/// Stored as _W and _H int entries; an unset size reads as 0 by 0.
		/// </summary>
		public Size AppSize
		{
			get
			{
				return GetSize(
					PrefKey.AppSize);
			}
			set
			{
				SetSize(PrefKey.AppSize, value);
			}
		}

		public Size AppMinSize
		{
			get
			{
				return GetSize(
					PrefKey.AppMinSize);
			}
			set
			{
				SetSize(PrefKey.AppMinSize, value);
			}
		}

		/// <summary>
		/// Stored as the enum's name text, such as Maximized, rather than as a number.
		/// </summary>
		public FormWindowState AppWindowState
		{
			get
			{
				FormWindowState state = 
					FormWindowState.Normal;
				string text = GetString(
					PrefKey.AppWindowState);
				// An empty string, which GetString stores and returns for a missing key, leaves
				// the state at Normal.
				if (text != string.Empty)
				{
					// Parsing ignores case, so both maximized and Maximized give
					// FormWindowState.Maximized.
					state =  (FormWindowState)Enum.Parse(
						typeof(FormWindowState), text, true);
				}
				return state;
			}
			set
			{
				SetString(PrefKey.AppWindowState, value.ToString());
			}
		}


		#endregion

		#region Misc toggle options.

		/// <summary>
		/// Current state of repeat toggles.
		/// </summary>
		public bool RepeatToggleState
		{
			get
			{
				return this.GetBool(
					PrefKey.RepeatToggleState, false);
			}
			set
			{
				SetBool(PrefKey.RepeatToggleState, value);
			}
		}

		/// <summary>
		/// Whether scrubbing is on in the transport.
		/// </summary>
		public bool ScrubEnabled
		{
			get
			{
				return this.GetBool(
					PrefKey.ScrubEnabled, false);
			}
			set
			{
				SetBool(PrefKey.ScrubEnabled, value);
			}
		}

		#endregion

		#region Render settings

		public string RenderFolder
		{
			get
			{
				return GetString(
					PrefKey.RenderFolder);
			}
			set
			{
				SetString(PrefKey.RenderFolder, value);
			}
		}

		/// <summary>
		/// Unlike most int settings here, this one falls back to 3 when unset.
		/// </summary>
		public int RenderFormatType
		{
			get
			{
				return GetInt(
					PrefKey.RenderFormatType, 3);
			}
			set
			{
				SetInt(PrefKey.RenderFormatType, value);
			}
		}

		public string RenderFormatString
		{
			get
			{
				return GetString(
					PrefKey.RenderFormatString);
			}
			set
			{
				SetString(PrefKey.RenderFormatString, value);
			}
		}

		#endregion


		#region MRU properties

		/// <summary>
		/// Each of the six recently-used slots lives in its own string entry and stays empty until
		/// set; nothing here shifts values between slots, so callers keep their order.
		/// </summary>
		public string Mru1
		{
			get
			{
				return GetString(
					PrefKey.MRU1);
			}
			set
			{
				SetString(PrefKey.MRU1, value);
			}
		}

		public string Mru2
		{
			get
			{
				return GetString(
					PrefKey.MRU2);
			}
			set
			{
				SetString(PrefKey.MRU2, value);
			}
		}

		public string Mru3
		{ 
			get
			{
				return GetString(
					PrefKey.MRU3);
			}
			set
			{
				SetString(PrefKey.MRU3, value);
			}
		}

		public string Mru4
		{ 
			get
			{
				return GetString(
					PrefKey.MRU4);
			}
			set
			{
				SetString(PrefKey.MRU4, value);
			}
		}

		public string Mru5
		{ 
			get
			{
				return GetString(
					PrefKey.MRU5);
			}
			set
			{
				SetString(PrefKey.MRU5, value);
			}
		}

		public string Mru6
		{ 
			get
			{
				return GetString(
					PrefKey.MRU6);
			}
			set
			{
				SetString(PrefKey.MRU6, value);
			}
		}

		#endregion


		#region Other general settings

		/// <summary>
		/// Load last project? Property.
		/// </summary>
		public bool LoadLastProject
		{
			// One of the flags that defaults to true when no entry exists.
			get
			{
				return this.GetBool(
					PrefKey.LoadLastProject, true);
			}
			set
			{
				SetBool(PrefKey.LoadLastProject, value);
			}
		}

		public bool ShowTOD
		{
			get
			{
				return this.GetBool(
					PrefKey.ShowTOD, true);
			}
			set
			{
				SetBool(PrefKey.ShowTOD, value);
			}
		}

		public int ColorScheme
		{
			get
			{
				return GetInt(
					PrefKey.ColorScheme, 0);
			}
			set
			{
				SetInt(PrefKey.ColorScheme, value);
			}
		}

		public bool SmartTime
		{
			get
			{
				return this.GetBool(
					PrefKey.SmartTime, false);
			}
			set
			{
				SetBool(PrefKey.SmartTime, value);
			}
		}

		#endregion

		#region Temp file properties

		public string TempFolder
		{
			get
			{
				// GetString stores an empty string for a missing key, so this fallback runs on
				// every read until a folder is set, rebuilding the default path and checking or
				// creating it each time.
				string folder = GetString(PrefKey.TempFolder);
				if (string.IsNullOrEmpty(folder))
				{
					folder = GetDefaultTempFolder();
				}
				return folder;
			}
			set
			{
				SetString(PrefKey.TempFolder, value);
			}
		}

		public bool DeleteTempFiles
		{
			get
			{
				return this.GetBool(PrefKey.DeleteTempFiles, false);
			}
			set
			{
				SetBool(PrefKey.DeleteTempFiles, value);
			}
		}


		#endregion

		#region Volume/Pan properties.

		public int GlobalVolume
		{
			get
			{
				// Defaults to 100, and pan below defaults to 0; no range is enforced here, so any
				// int is stored as given.
				return GetInt(PrefKey.GlobalVolume, 100);
			}
			set
			{
				SetInt(PrefKey.GlobalVolume, value);
			}
		}

		public int GlobalPan
		{
			get
			{
				return GetInt(PrefKey.GlobalPan, 0);
			}
			set
			{
				SetInt(PrefKey.GlobalPan, value);
			}
		}

		#endregion


		#region Misc tid bits

		public int TipOfDayIndex
		{
			get
			{
				return GetInt(PrefKey.TipOfDayIndex, 0);
			}
			set
			{
				SetInt(PrefKey.TipOfDayIndex, value);
			}
		}

		public string CheckForUpdateLastVersion
		{
			get
			{
				return GetString(PrefKey.CheckForUpdateLastVersion);
			}
			set
			{
				SetString(PrefKey.CheckForUpdateLastVersion, value);
			}
		}

		#endregion


		#region Pedal configuration

		public bool PedalOn
		{
			get
			{
				return this.GetBool(
					PrefKey.PedalOn, true);
			}
			set
			{
				SetBool(PrefKey.PedalOn, value);
			}
		}

		public string PedalPlayKey
		{
			get
			{
				// The explicit empty default matches what the one-argument GetString already uses.
				return GetString(
					PrefKey.PedalPlayKey, "");
			}
			set
			{
				SetString(PrefKey.PedalPlayKey, value);
			}
		}

		public string PedalRewindKey
		{
			get
			{
				return GetString(
					PrefKey.PedalRewindKey, "");
			}
			set
			{
				SetString(PrefKey.PedalRewindKey, value);
			}
		}

		public string PedalFastForwardKey
		{
			get
			{
				return GetString(
					PrefKey.PedalFastForwardKey, "");
			}
			set
			{
				SetString(PrefKey.PedalFastForwardKey, value);
			}
		}

		public bool SystemControl
		{
			get
			{
				return this.GetBool(
					PrefKey.SystemControl, false);
			}
			set
			{
				SetBool(PrefKey.SystemControl, value);
			}
		}

		public bool PedalLock
		{
			get
			{
				return this.GetBool(
					PrefKey.PedalLock, false);
			}
			set
			{
				SetBool(PrefKey.PedalLock, value);
			}
		}

		public bool TopMostApp
		{
			get
			{
				return this.GetBool(
					PrefKey.TopMostApp, false);
			}
			set
			{
				SetBool(PrefKey.TopMostApp, value);
			}
		}


		public bool AutoRewind
		{
			get
			{
				return this.GetBool(
					PrefKey.AutoRewind, false);
			}
			set
			{
				SetBool(PrefKey.AutoRewind, value);
			}
		}

		public bool AutoRewindIntervalMode
		{
			get
			{
				return this.GetBool(
					PrefKey.AutoRewindIntervalMode, true);
			}
			set
			{
				SetBool(PrefKey.AutoRewindIntervalMode, value);
			}
		}

		public int AutoRewindIntervalValue
		{
			get
			{
				return GetInt(
					PrefKey.AutoRewindIntervalValue, 5);
			}
			set
			{
				SetInt(PrefKey.AutoRewindIntervalValue, value);
			}
		}

		public int InstantReplayValue
		{
			get
			{
				return GetInt(
					PrefKey.InstantReplayValue, 2);
			}
			set
			{
				SetInt(PrefKey.InstantReplayValue, value);
			}
		}


		public bool ExclusiveKeystrokeCapture
		{
			get
			{
				return this.GetBool(
					PrefKey.ExclusiveKeystrokeCapture, false);
			}
			set
			{
				SetBool(PrefKey.ExclusiveKeystrokeCapture, value);
			}
		}

		#endregion

		#region Speed settings

		/// <summary>
		/// The defaults of 50 here and 150 for FastSpeed apply only while no entry exists; the
		/// first read writes the default into the table.
		/// </summary>
		public int SlowSpeed
		{
			get
			{
				return GetInt(
					PrefKey.SlowSpeed, 50);
			}
			set
			{
				SetInt(PrefKey.SlowSpeed, value);
			}
		}

		public int FastSpeed
		{
			get
			{
				return GetInt(
					PrefKey.FastSpeed, 150);
			}
			set
			{
				SetInt(PrefKey.FastSpeed, value);
			}
		}


		#endregion

		#region Options dialog settings

		/// <summary>
		/// Playback skips silent passages.
		/// </summary>
		public bool SkipSilence
		{
			get
			{
				return this.GetBool(
					PrefKey.SkipSilence, false);
			}
			set
			{
				SetBool(PrefKey.SkipSilence, value);
			}
		}

		/// <summary>
		/// Playback goes on while recording.
		/// </summary>
		public bool PlayWhileRecording
		{
			get
			{
				return this.GetBool(
					PrefKey.PlayWhileRecording, false);
			}
			set
			{
				SetBool(PrefKey.PlayWhileRecording, value);
			}
		}

		/// <summary>
		/// The toolbar is shown.
		/// </summary>
		public bool ShowToolbar
		{
			get
			{
				return this.GetBool(
					PrefKey.ShowToolbar, true);
			}
			set
			{
				SetBool(PrefKey.ShowToolbar, value);
			}
		}

		/// <summary>
		/// The folder that recordings are written to.
		/// </summary>
		public string RecordingFolder
		{
			get
			{
				return GetString(
					PrefKey.RecordingFolder);
			}
			set
			{
				SetString(PrefKey.RecordingFolder, value);
			}
		}

		/// <summary>
		/// Recording plays back what it records.
		/// </summary>
		public bool Feedback
		{
			get
			{
				return this.GetBool(
					PrefKey.Feedback, false);
			}
			set
			{
				SetBool(PrefKey.Feedback, value);
			}
		}

		/// <summary>
		/// The speed is shown over the view.
		/// </summary>
		public bool SpeedOverlay
		{
			get
			{
				return this.GetBool(
					PrefKey.SpeedOverlay, false);
			}
			set
			{
				SetBool(PrefKey.SpeedOverlay, value);
			}
		}

		/// <summary>
		/// The lower limit of the recording level.
		/// </summary>
		public int LowerLimit
		{
			get
			{
				return GetInt(
					PrefKey.LowerLimit, 50);
			}
			set
			{
				SetInt(PrefKey.LowerLimit, value);
			}
		}

		/// <summary>
		/// The upper limit of the recording level.
		/// </summary>
		public int UpperLimit
		{
			get
			{
				return GetInt(
					PrefKey.UpperLimit, 150);
			}
			set
			{
				SetInt(PrefKey.UpperLimit, value);
			}
		}

		/// <summary>
		/// Instant pace moves forward as well.
		/// </summary>
		public bool InstantForward
		{
			get
			{
				return this.GetBool(
					PrefKey.InstantForward, false);
			}
			set
			{
				SetBool(PrefKey.InstantForward, value);
			}
		}

		/// <summary>
		/// Instant pace is limited in time rather than by speed.
		/// </summary>
		public bool InstantPaceTimeLimit
		{
			get
			{
				return this.GetBool(
					PrefKey.InstantPaceTimeLimit, true);
			}
			set
			{
				SetBool(PrefKey.InstantPaceTimeLimit, value);
			}
		}

		/// <summary>
		/// The instant pace scan duration.
		/// </summary>
		public int ScanDuration
		{
			get
			{
				return GetInt(
					PrefKey.ScanDuration, 2);
			}
			set
			{
				SetInt(PrefKey.ScanDuration, value);
			}
		}

		/// <summary>
		/// The instant pace pop frequency.
		/// </summary>
		public int PopFrequency
		{
			get
			{
				return GetInt(
					PrefKey.PopFrequency, 5);
			}
			set
			{
				SetInt(PrefKey.PopFrequency, value);
			}
		}

		/// <summary>
		/// The keypad controls playback.
		/// </summary>
		public bool KeypadControl
		{
			get
			{
				return this.GetBool(
					PrefKey.KeypadControl, false);
			}
			set
			{
				SetBool(PrefKey.KeypadControl, value);
			}
		}

		/// <summary>
		/// The start logo is skipped.
		/// </summary>
		public bool SkipLogo
		{
			get
			{
				return this.GetBool(
					PrefKey.SkipLogo, false);
			}
			set
			{
				SetBool(PrefKey.SkipLogo, value);
			}
		}

		/// <summary>
		/// The companion device overrides the shortcut keys.
		/// </summary>
		public bool OverrideCompanion
		{
			get
			{
				return this.GetBool(
					PrefKey.OverrideCompanion, false);
			}
			set
			{
				SetBool(PrefKey.OverrideCompanion, value);
			}
		}

		/// <summary>
		/// The companion device's first hot key address.
		/// </summary>
		public string PatientUrl
		{
			get
			{
				return GetString(
					PrefKey.PatientUrl);
			}
			set
			{
				SetString(PrefKey.PatientUrl, value);
			}
		}

		/// <summary>
		/// The companion device's second hot key address.
		/// </summary>
		public string ProjectUrl
		{
			get
			{
				return GetString(
					PrefKey.ProjectUrl);
			}
			set
			{
				SetString(PrefKey.ProjectUrl, value);
			}
		}

		/// <summary>
		/// The companion device's third hot key address.
		/// </summary>
		public string PhrasesUrl
		{
			get
			{
				return GetString(
					PrefKey.PhrasesUrl);
			}
			set
			{
				SetString(PrefKey.PhrasesUrl, value);
			}
		}

		/// <summary>
		/// The companion device checks for updates.
		/// </summary>
		public bool EnableUpdate
		{
			get
			{
				return this.GetBool(
					PrefKey.EnableUpdate, false);
			}
			set
			{
				SetBool(PrefKey.EnableUpdate, value);
			}
		}

		#endregion

		#region Configuration singleton.

		/// <summary>
		/// Singleton instance property.
		/// </summary>
		public static ConfigSettings Instance
		{
			// Returns the object built by the static constructor; the constructor is private, so
			// this property is the only way to reach the settings.
			get
			{ 
				return instance;
			}
		}

		#endregion

		#region Object value helpers.

		private void SetPoint(PrefKey key, Point value)
		{
			SetPoint(key.ToString(), value);
		}
		
		private void SetPoint(string key, Point value)
		{
			// Each coordinate becomes its own int entry named by suffixing the key; for example,
			// AppLocation with X=120 gives AppLocation_X=120.
			SetInt(key + "_X", value.X);
			SetInt(key + "_Y", value.Y);
		}

		private Point GetPoint(PrefKey key)
		{
			return GetPoint(key.ToString());
		}
		
		private Point GetPoint(string key)
		{
			// A missing coordinate reads as 0 through GetInt, which also stores that 0.
			Point point = Point.Empty;
			point.X = GetInt(key + "_X");
			point.Y = GetInt(key + "_Y");
			return point;
		}

		#endregion



		#region Size object helpers.

		private void SetSize(PrefKey key, Size value)
		{
			SetSize(key.ToString(), value);
		}
		
		private void SetSize(string key, Size value)
		{
			SetInt(key + "_W", value.Width);
			SetInt(key + "_H", value.Height);
		}

		private Size GetSize(PrefKey key)
		{
			return GetSize(key.ToString());
		}

		private Size GetSize(string key)
		{
			// As with points, a missing dimension reads as 0 and is stored.
			Size size = Size.Empty;
			size.Width = GetInt(key + "_W");
			size.Height = GetInt(key + "_H");
			return size; 
		}

		#endregion



		#region Int value helpers.

		private void SetInt(PrefKey key, int value)
		{
			SetInt(key.ToString(), value);
		}

		private void SetInt(string key, int value)
		{
			// Wraps the value in a new item and leaves AddItem to decide whether it replaces an
			// existing entry.
			PrefsItem item = new PrefsItem(key, value);
			AddItem(item);
		}

		private int GetInt(PrefKey key)
		{
			return GetInt(key.ToString(), 0);
		}

		private int GetInt(PrefKey key, int defaultValue)
		{
			return GetInt(key.ToString(), defaultValue);
		}

		private int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		private int GetInt(string key, int defaultValue)
		{
			// Returns the stored item's int form; on a miss the default is both returned and
			// stored, so GetInt("X", 7) on an empty table adds X=7 and a second call returns 7
			// from the table.
			int result = defaultValue;
			PrefsItem item = FindItem(key);
			if (item != null)
			{
				result = item.IntValue;
			}
			else
			{
				item = new PrefsItem(key, result);
				AddItem(item);
			}
			return result;
		}

		#endregion


		#region Bool value helpers.

		private void SetBool(PrefKey key, bool value)
		{
			SetBool(key.ToString(), value);
		}

		private void SetBool(string key, bool value)
		{
			PrefsItem item = new PrefsItem(key, value);
			AddItem(item);
		}

		private bool GetBool(PrefKey key)
		{
			return GetBool(key.ToString(), false);
		}

		private bool GetBool(PrefKey key, bool defaultValue)
		{
			return GetBool(key.ToString(), defaultValue);
		}

		private bool GetBool(string key, bool defaultValue)
		{
			// Same read-or-store-default pattern as GetInt, using the item's bool form.
			bool result = defaultValue;
			PrefsItem item = FindItem(key);
			if (item != null)
			{
				result = item.BoolValue;
			}
			else
			{
				item = new PrefsItem(key, result);
				AddItem(item);
			}
			return result;
		}

		#endregion


		#region Double value helpers.

		private void SetDouble(PrefKey key, double value)
		{
			SetDouble(key.ToString(), value);
		}

		private void SetDouble(string key, double value)
		{
			PrefsItem item = new PrefsItem(key, value);
			AddItem(item);
		}

		private double GetDouble(PrefKey key)
		{
			return GetDouble(key.ToString(), 0.00);
		}

		private double GetDouble(PrefKey key, double defaultValue)
		{
			return GetDouble(key.ToString(), defaultValue);
		}

		private double GetDouble(string key)
		{
			return GetDouble(key, 0.00);
		}

		private double GetDouble(string key, double defaultValue)
		{
			// Same read-or-store-default pattern, using the item's double form.
			double result = defaultValue;
			PrefsItem item = FindItem(key);
			if (item != null)
			{
				result = item.DoubleValue;
			}
			else
			{
				item = new PrefsItem(key, result);
				AddItem(item);
			}
			return result;
		}

		#endregion


		#region String value helpers.

		private void SetString(PrefKey key, string value)
		{
			SetString(key.ToString(), value);
		}

		private void SetString(string key, string value)
		{
			PrefsItem item = new PrefsItem(key, value);
			AddItem(item);
		}

		private string GetString(PrefKey key)
		{
			return GetString(key.ToString());
		}

		private string GetString(PrefKey key, string defaultValue)
		{
			return GetString(key.ToString(), defaultValue);
		}

		private string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		private string GetString(string key, string defaultValue)
		{
			// Returns the item's text Value; on a miss, stores the default under the key, usually
			// an empty string.
			string result = defaultValue;
			PrefsItem item = FindItem(key);
			if (item != null)
			{
				result = item.Value;
			}
			else
			{
				item = new PrefsItem(key, result);
				AddItem(item);
			}
			return result;
		}

		#endregion


		#region Color value helpers.

		private void SetColor(PrefKey key, System.Drawing.Color value)
		{
			SetColor(key.ToString(), value);
		}

		private void SetColor(string key, System.Drawing.Color value)
		{
			// A color is stored as four byte channels, each in an int entry suffixed _A, _R, _G or
			// _B.
			SetInt(key + "_A", value.A);
			SetInt(key + "_R", value.R);
			SetInt(key + "_G", value.G);
			SetInt(key + "_B", value.B);
		}

		private System.Drawing.Color GetColor(PrefKey key, System.Drawing.Color defaultValue)
		{
			return GetColor(key.ToString(), defaultValue);
		}

		private System.Drawing.Color GetColor(string key, System.Drawing.Color defaultValue)
		{
			// Each channel falls back to the same channel of the default, so a missing key with
			// White as the default reads 255 four times and stores all four entries before
			// FromArgb rebuilds the color.
			return System.Drawing.Color.FromArgb(
				GetInt(key + "_A", defaultValue.A),
				GetInt(key + "_R", defaultValue.R),
				GetInt(key + "_G", defaultValue.G),
				GetInt(key + "_B", defaultValue.B)
				);
		}

		#endregion


		#region Misc value helpers.

		private void ClearItems()
		{
			// Empties the table; Load calls it just before adding the items read from the file.
			items.Clear();
		}

		private PrefsItem FindItem(string key)
		{
			// The Hashtable indexer returns null for an absent key, and the as cast returns null
			// for a value that is not a PrefsItem, so callers test only for null.
			return items[key] as PrefsItem;
		}

		private PrefsItem FindItem(PrefKey key)
		{
			return FindItem(key.ToString());
		}

		private void AddItem(PrefsItem item)
		{
			// A new key is added outright; an existing key is replaced only when the new item has
			// the same ValueType.
			if (!items.ContainsKey(item.Key))
			{
				items.Add(item.Key, item);
			}
			else
			{
				PrefsItem existing = items[item.Key] as PrefsItem;
				// When the types differ, the new item is dropped and the old one kept, so writing
				// an int under a key that holds a string leaves the string in place.
				if (existing.ValueType == item.ValueType)
				{
					items[item.Key] = item;
				}
			}
		}
		#endregion

		#region Object serialization helpers.

		public string ConfigFilePath
		{
			get
			{
				// The single file path that both Load and Save use, inside ConfigFolder.
				string path = Path.Combine(this.ConfigFolder, ConfigFileName);
				return path;
			}
		}

		public string ConfigFolder
		{
			get
			{
				// Built by concatenating the application-data folder with CompanyName and
				// ProductName as reported by the Application class.
				return System.Environment.GetFolderPath(
					System.Environment.SpecialFolder.ApplicationData) +
					"\\" + Application.CompanyName + "\\" + Application.ProductName;
			}
		}


		/// <summary>
		/// Loads in the configuration values.
		/// </summary>
		public bool Load()
		{
			bool loaded = false;
			FileStream fs = null;
			XmlReader xReader = null;
			try
			{
				// If the file does not exist, Load returns false and leaves the table unchanged.
				if (File.Exists(ConfigFilePath))
				{
					XmlSerializer serializer = new 
						XmlSerializer(typeof(PrefsItem[]));
					fs = new FileStream(ConfigFilePath, FileMode.Open);
					// A null XmlResolver stops the reader from fetching external resources, such
					// as a DTD that the file refers to.
					xReader = new XmlTextReader(fs) { XmlResolver = null };
					PrefsItem[] loadedItems = (PrefsItem[])serializer.Deserialize(xReader);
					// The table is cleared only after deserialization succeeds, so a parse failure
					// keeps the current values; defaults added by earlier reads are dropped here.
					ClearItems();
					foreach (PrefsItem item in loadedItems)
					{
						// Goes through AddItem's rules, so for a key repeated in the file the
						// later item replaces the earlier one only if both share a ValueType.
						AddItem(item);
					}
					loaded = true;
				}
			}
			catch (FileNotFoundException)
			{
			}
			catch (DirectoryNotFoundException)
			{
			}
			catch (Exception)
			{
				// Any other failure, such as unreadable XML, leads to an attempt to delete the
				// file so the next Save writes a new one; errors while deleting are ignored and
				// false is returned.
				try
				{
					File.Delete(ConfigFilePath);
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				// The reader and the stream are closed here whether or not loading succeeded.
				if (xReader != null)
				{
					xReader.Close();
				}
				if (fs != null)
				{
					fs.Close();
				}
			}
			return loaded;
		}

		/// <summary>
		/// Writes out the configuration values.
		/// </summary>
		public void Save()
		{
			try
			{
				// Creates the folder first, because StreamWriter cannot create a file in a folder
				// that does not exist.
				if (!Directory.Exists(ConfigFolder))
				{
					Directory.CreateDirectory(ConfigFolder);
				}

				// Copies the items into an array sized to the table's count, in the Hashtable's
				// own enumeration order, since the serializer is built for PrefsItem[] rather than
				// for the Hashtable.
				PrefsItem[] more = new PrefsItem[this.items.Count];
				int i = 0;

				IDictionaryEnumerator de = this.items.GetEnumerator();
				while (de.MoveNext())
				{
					PrefsItem item = de.Value as PrefsItem;
					more[i] = item;
					i++;
				}

				XmlSerializer serializer = new 
					XmlSerializer(
					typeof(PrefsItem[]));
				// StreamWriter overwrites any existing file, so the file ends up holding just the
				// current table.
				using (TextWriter writer = new 
					StreamWriter(ConfigFilePath))
				{
					serializer.Serialize(writer, more);
					writer.Flush();
					writer.Close();
				}
			}
			catch (Exception ex)
			{
				// Any failure, from creating the folder to writing the file, is wrapped with the
				// file path and shown in a dialog with details open; nothing is rethrown, so
				// callers cannot tell that Save failed.
				Exception wrapped = new Exception("Could not write the following config file: " + ConfigFilePath + ": ", ex);
				ExceptionDialog dialog = new ExceptionDialog(wrapped);
				dialog.ShowDetails = true;
				DialogResult res = dialog.ShowDialog();
			}
		}
		#endregion



	}
}
