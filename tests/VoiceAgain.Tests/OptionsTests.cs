/*
 * Tests the options dialog, the keymap store and the keyboard handling. OK saves each edited
 * setting so that a reload finds it, and Cancel saves nothing. The store writes its shortcuts to
 * Keymap.xml. A key that is bound and enabled runs its command in the main window, and the key
 * capture dialog writes the key before its modifiers. InOptions starts a timer that finds the
 * dialog once it is shown and acts on it while the menu click is still running. The keymap store
 * is a shared instance, so each test that changes it resets it to the defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using A;
using ZalriDor.TimeMorph.Keymapping;
using ZalriDor.TMGlue;
using Xunit;

namespace VoiceAgain.Tests
{
	public class OptionsTests
	{
		/// <summary>
		/// Opens the options from the main window, lets the action change its controls, then
		/// presses the button.
		/// </summary>
		private static void InOptions(MainForm form, Action<OptionsDialog> change, string button)
		{
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				OptionsDialog dialog = Application.OpenForms.OfType<OptionsDialog>().FirstOrDefault();
				if (dialog != null && dialog.Visible)
				{
					timer.Stop();
					change(dialog);
					Private.Get<Button>(dialog, button).PerformClick();
				}
			};
			timer.Start();
			Private.Get<ToolStripMenuItem>(form, "optionsMenuItem").PerformClick();
		}

		[Fact]
		public void OkStoresEachSettingAndCancelStoresNothing()
		{
			ConfigSettings settings = ConfigSettings.Instance;
			using (MainForm form = new MainForm())
			{
				form.Show();
				InOptions(form, dialog =>
				{
					Private.Get<CheckBox>(dialog, "skipSilenceCheckBox").Checked = true;
					Private.Get<ComboBox>(dialog, "colorComboBox").SelectedIndex = 2;
					Private.Get<TextBox>(dialog, "directoryTextBox").Text = "/tmp/recordings";
					Private.Get<NumericUpDown>(dialog, "lowerLimitUpDown").Value = 40;
					Private.Get<NumericUpDown>(dialog, "upperLimitUpDown").Value = 160;
					Private.Get<NumericUpDown>(dialog, "intnudScanDuration").Value = 4;
					Private.Get<NumericUpDown>(dialog, "intnudPopFrequency").Value = 7;
					Private.Get<CheckBox>(dialog, "keypadControlCheckBox").Checked = true;
					Private.Get<CheckBox>(dialog, "feedbackCheckBox").Checked = false;
				}, "okButton");

				// SkipSilence and ColorScheme are changed in memory first. They can only come back
				// as true and 2 if OK saved them and Load read them back.
				settings.SkipSilence = false;
				settings.ColorScheme = 0;
				settings.Load();
				Assert.True(settings.SkipSilence);
				Assert.Equal(2, settings.ColorScheme);
				Assert.Equal("/tmp/recordings", settings.RecordingFolder);
				Assert.Equal(40, settings.LowerLimit);
				Assert.Equal(160, settings.UpperLimit);
				Assert.Equal(4, settings.ScanDuration);
				Assert.Equal(7, settings.PopFrequency);
				Assert.True(settings.KeypadControl);
				Assert.False(settings.Feedback);

				InOptions(form, dialog =>
				{
					// The reopened dialog must show the stored values; the edits made next are
					// thrown away by Cancel, so the stored settings must stay as they were.
					Assert.True(Private.Get<CheckBox>(dialog, "skipSilenceCheckBox").Checked);
					Assert.Equal(2, Private.Get<ComboBox>(dialog, "colorComboBox").SelectedIndex);
					Assert.Equal(40, Private.Get<NumericUpDown>(dialog, "lowerLimitUpDown").Value);
					Assert.True(Private.Get<CheckBox>(dialog, "keypadControlCheckBox").Checked);
					Private.Get<CheckBox>(dialog, "skipSilenceCheckBox").Checked = false;
					Private.Get<NumericUpDown>(dialog, "intnudPopFrequency").Value = 9;
				}, "cancelButton");
				Assert.True(settings.SkipSilence);
				Assert.Equal(7, settings.PopFrequency);
				form.Close();
			}
		}

		private static List<KeymapInfo> Stored()
		{
			// Reads the saved keymap straight from Keymap.xml in the config folder, so the checks
			// see what Save wrote and not the store's in-memory list.
			string path = Path.Combine(ConfigSettings.Instance.ConfigFolder, "Keymap.xml");
			using (StreamReader reader = new StreamReader(path))
			{
				return (List<KeymapInfo>)new XmlSerializer(typeof(List<KeymapInfo>)).Deserialize(reader);
			}
		}

		[Fact]
		public void ShortcutsAreAddedRemovedAndResetInTheStore()
		{
			KeymapStore store = KeymapStore.Instance;
			store.ResetToDefaults();
			// The defaults are four keys, F9 to F12, in that order.
			Assert.Equal(new[] { "F9", "F10", "F11", "F12" }, Stored().Select(k => k.Key));

			// The key text is the key name followed by modifier names, the same form the key
			// capture test produces.
			KeymapInfo added = new KeymapInfo("mark", KeyWatchID.kBBSetBookmarkActionID, "M CNTRL", true);
			store.Keymaps.Add(added);
			store.Save();
			KeymapInfo stored = Stored().Last();
			Assert.Equal("M CNTRL", stored.Key);
			Assert.Equal(KeyWatchID.kBBSetBookmarkActionID, stored.CommandID);

			// Removing index 0 drops F9, and the added entry stays after the remaining defaults.
			store.Keymaps.RemoveAt(0);
			store.Save();
			Assert.Equal(new[] { "F10", "F11", "F12", "M CNTRL" }, Stored().Select(k => k.Key));

			store.ResetToDefaults();
			// Resetting drops the added entry and also writes the defaults back to the file.
			Assert.Equal(4, store.Keymaps.Count);
			Assert.Equal(new[] { "F9", "F10", "F11", "F12" }, Stored().Select(k => k.Key));
		}

		/// <summary>
		/// Ctrl+B bound (on or off) in the store to the previous recording, and the main window
		/// with two recordings, the second current; the store's defaults are put back afterwards.
		/// </summary>
		private static void WithBindingAndTwoRecordings(bool enabled, Action<MainForm> check)
		{
			KeymapStore.Instance.ResetToDefaults();
			// The binding is added after a reset, so every run starts from the same four entries.
			// The finally block puts the defaults back even when the check fails.
			KeymapStore.Instance.Keymaps.Add(new KeymapInfo("back", KeyWatchID.kBBPreviousRecordingActionID, "B CNTRL", enabled));
			string folder = TestAudio.Folder();
			try
			{
				using (MainForm form = new MainForm())
				{
					form.Show();
					form.AddRecording(new ZalriDor.TimeMorph.PlaylistHolder(TestAudio.Wav(folder, "one.wav", 8000, 1, 800, (i, c) => 0)));
					form.AddRecording(new ZalriDor.TimeMorph.PlaylistHolder(TestAudio.Wav(folder, "two.wav", 8000, 1, 800, (i, c) => 0)));
					check(form);
					form.Close();
				}
			}
			finally
			{
				KeymapStore.Instance.ResetToDefaults();
			}
		}

		/// <summary>
		/// Sends the key's key-down message to the main window; true when the window consumed it.
		/// </summary>
		private static bool Press(MainForm form, Keys keyData)
		{
			// 256 is the Windows key-down message. The window's command key handler is called
			// directly with the key data, and its return value tells whether the key was used.
			Message message = Message.Create(form.Handle, 256, IntPtr.Zero, IntPtr.Zero);
			return (bool)Private.Call(form, "ProcessCmdKey", message, keyData);
		}

		[Fact]
		public void AKeyBoundInTheStoreRunsItsCommandInTheMainWindow()
		{
			WithBindingAndTwoRecordings(true, form =>
			{
				// Ctrl+B is bound to the previous recording, so the current recording moves from
				// two to one.
				Assert.True(Press(form, Keys.B | Keys.Control));
				Assert.Equal("one", UpdateDispatcher.Instance.RaiseCurrentRecordingRequested().Name);
			});
		}

		[Fact]
		public void ADisabledOrUnboundKeyDoesNothing()
		{
			WithBindingAndTwoRecordings(false, form =>
			{
				// A disabled binding and a plain B both go unused and leave two as the current
				// recording.
				Assert.False(Press(form, Keys.B | Keys.Control));
				Assert.False(Press(form, Keys.B));
				Assert.Equal("two", UpdateDispatcher.Instance.RaiseCurrentRecordingRequested().Name);
			});
		}

		[Fact]
		public void KeyCaptureWritesTheKeyThenItsModifiers()
		{
			using (KeyMappingForm dialog = new KeyMappingForm())
			{
				dialog.KeyMappings = new DeviceManager();
				// Ctrl pressed alone writes nothing yet; B then gives B CNTRL, and Escape leaves
				// that text unchanged. D7 carries no modifier of its own, so the CNTRL in 7 CNTRL
				// comes from the earlier Ctrl press, which the dialog keeps.
				Private.Call(dialog, "HandleKeyDown", dialog, new KeyEventArgs(Keys.ControlKey));
				Private.Call(dialog, "HandleKeyDown", dialog, new KeyEventArgs(Keys.B));
				Assert.Equal("B CNTRL", dialog.KeyMappings2);
				Private.Call(dialog, "HandleKeyDown", dialog, new KeyEventArgs(Keys.Escape));
				Assert.Equal("B CNTRL", dialog.KeyMappings2);
				Private.Call(dialog, "HandleKeyDown", dialog, new KeyEventArgs(Keys.D7));
				Assert.Equal("7 CNTRL", dialog.KeyMappings2);
			}
		}
	}
}
