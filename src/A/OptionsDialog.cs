/*
 * Shows a tabbed settings form. On Load it copies values from ConfigSettings and KeymapStore into
 * its controls, and it writes them back only when OK is clicked. While Override is checked, a
 * one-second timer asks KeymapStore for the connected device type. When that type changes, the
 * form reloads the three hot key text boxes, enables or disables them, and refreshes the status
 * label. When a DeviceManager is supplied, UpdateControlStates resets it and registers the three
 * text box values with the UpdateKeys callback, which swaps indicator images as bound keys change
 * state. Closing stops the timer and resets the device manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using ZalriDor.TimeMorph;
using ZalriDor.TimeMorph.Keymapping;
using ZalriDor.TMGlue;

namespace A
{
    /// <summary>
    /// Represents the options dialog.
    /// </summary>
    public sealed class OptionsDialog : Form
    {
        #region Non-public Class Members

        /// <summary>
        /// Tab chosen in RMV_Options_Load. A value that matches none of its four cases leaves the
        /// tab set by the designer, which is the first page.
        /// </summary>
        private OptionsTab m_ebStartTab;
        /// <summary>
        /// Command templates built once in the constructor. Each has an empty key and is disabled,
        /// and each becomes one entry of the Add Key context menu.
        /// </summary>
        private List<KeymapInfo> m_lstKeymaps = new List<KeymapInfo>();
        /// <summary>
        /// Device type last seen by UpdateCompanionStatus. It starts at the enum's default, and the
        /// companion controls are only rebuilt when a newly read type differs from it.
        /// </summary>
        private DeviceType m_edeviceType;
        /// <summary>
        /// Callback handed to every DeviceManager.Register call. It is static, so each newly
        /// constructed dialog replaces it with its own UpdateKeys for any later registration.
        /// </summary>
        private static DeviceKeyCallback s_opUpdateKeys;
        /// <summary>
        /// Guard shared by UpdateCompanionStatus and ResetHotKeyURLs, so neither runs while the
        /// other is filling the hot key text boxes.
        /// </summary>
        private bool m_fInitializingDevice;
        /// <summary>
        /// Stops UpdateControlStates from re-entering itself while it resets the device manager and
        /// registers the three hot keys.
        /// </summary>
        private bool m_fUpdatingControls;
        /// <summary>
        /// Optional shared manager. While it is null, no hot keys are registered and
        /// TMMV_Options_ToggleDialog shows no dialog.
        /// </summary>
        private DeviceManager m_deviceManager;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the options dialog.
        /// </summary>
        public OptionsDialog()
        {
            InitializeComponent();

            // Assigned before anything can call UpdateControlStates, so registrations never
            // receive a null callback from this form.
            s_opUpdateKeys = UpdateKeys;
            BuildKeymapList();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the tab to display when the dialog is shown.
        /// </summary>
        public OptionsTab StartTab
        {
            get { return m_ebStartTab; }
            set { m_ebStartTab = value; }
        }

        /// <summary>
        /// Sets the class that manages devices.
        /// </summary>
        /// <remarks>
        /// If we are showing the dialog on top of another UI that uses a device manager (like the compact player),
        /// pointing this property at the other UI's device manager will allow us to update its state in real time, and
        /// allow it to do the same for us.
        /// </remarks>
        public DeviceManager DeviceManager
        {
            // Registers right away with whatever the text boxes hold. Before Load they have no
            // designer text, so RMV_Options_Load registers again once they are filled.
            set
            {
                m_deviceManager = value;
                UpdateControlStates();
            }
        }

        #endregion

        /// <summary>
        /// Runs once when the form loads. It picks the start tab, fills every control from
        /// ConfigSettings and KeymapStore, builds the Add Key menu, registers hot keys and only
        /// then starts polling.
        /// </summary>
        private void RMV_Options_Load(object sc, EventArgs ea)
        {
            switch (m_ebStartTab)
            {
            case OptionsTab.NV:
                tabControl.SelectedTab = playbackTabPage;
                break;
            case OptionsTab.VV:
                tabControl.SelectedTab = instantPaceTabPage;
                break;
            case OptionsTab.YV:
                tabControl.SelectedTab = shortcutKeysTabPage;
                break;
            case OptionsTab.ZV:
                tabControl.SelectedTab = advancedTabPage;
                break;
            }

            // Playback tab:
            skipSilenceCheckBox.Checked = ConfigSettings.Instance.SkipSilence;
            playWhileRecordingCheckBox.Checked = ConfigSettings.Instance.PlayWhileRecording;
            showToolbarCheckBox.Checked = ConfigSettings.Instance.ShowToolbar;

            // Color scheme:
            colorComboBox.Items.Clear();
            // The four schemes are added in the order Standard, Blue, Red, Black. The saved
            // ColorScheme is used as an index into this order, so the order must match the one
            // used by whatever reads that setting.
            ColorText scheme = new ColorText();
            scheme.Name = ConfigSettings.Instance.GetColorSchemeName(ColorSchemeType.Standard);
            scheme.SchemeType = ColorSchemeType.Standard;
            colorComboBox.Items.Add(scheme);
            scheme = new ColorText();
            scheme.Name = ConfigSettings.Instance.GetColorSchemeName(ColorSchemeType.Blue);
            scheme.SchemeType = ColorSchemeType.Blue;
            colorComboBox.Items.Add(scheme);
            scheme = new ColorText();
            scheme.Name = ConfigSettings.Instance.GetColorSchemeName(ColorSchemeType.Red);
            scheme.SchemeType = ColorSchemeType.Red;
            colorComboBox.Items.Add(scheme);
            scheme = new ColorText();
            scheme.Name = ConfigSettings.Instance.GetColorSchemeName(ColorSchemeType.Black);
            scheme.SchemeType = ColorSchemeType.Black;
            colorComboBox.Items.Add(scheme);

            // Must come after the items are added. Setting the index raises SelectedIndexChanged,
            // which repaints the preview. An index outside 0 to 3 makes ComboBox throw
            // ArgumentOutOfRangeException.
            colorComboBox.SelectedIndex = ConfigSettings.Instance.ColorScheme;

            // Recording tab:
            directoryTextBox.Text = ConfigSettings.Instance.RecordingFolder;
            feedbackCheckBox.Checked = ConfigSettings.Instance.Feedback;
            speedOverlayCheckBox.Checked = ConfigSettings.Instance.SpeedOverlay;
            // NumericUpDown throws ArgumentOutOfRangeException for values outside its range. Lower
            // allows 26 to 99 and upper allows 101 to 199, so a saved 100 fits neither.
            lowerLimitUpDown.Value = ConfigSettings.Instance.LowerLimit;
            upperLimitUpDown.Value = ConfigSettings.Instance.UpperLimit;

            // Instant Pace tab:
            instantForwardCheckBox.Checked = ConfigSettings.Instance.InstantForward;
            btnTimeLimit.Checked = ConfigSettings.Instance.InstantPaceTimeLimit;
            // Unchecking a radio button does not check its sibling, so both are set explicitly to
            // keep exactly one choice selected.
            btnSpeedButton.Checked = !btnTimeLimit.Checked;
            // Scan duration and pop frequency both accept only 1 to 60 here.
            intnudScanDuration.Value = ConfigSettings.Instance.ScanDuration;
            intnudPopFrequency.Value = ConfigSettings.Instance.PopFrequency;

            // Shortcut Keys tab:
            keypadControlCheckBox.Checked = ConfigSettings.Instance.KeypadControl;
            skipLogoCheckBox.Checked = ConfigSettings.Instance.SkipLogo;

            // Advanced tab:
            enableUpdateCheckBox.Checked = ConfigSettings.Instance.EnableUpdate;

            // Fills the list from the store before any edits, so the list view holds the same
            // KeymapInfo objects the store holds.
            RefreshKeymapList();

            // Setting this raises CheckedChanged only when the value actually changes; the handler
            // then refreshes the status label.
            overrideCheckBox.Checked = ConfigSettings.Instance.OverrideCompanion;

            if (overrideCheckBox.Checked)
            {
                // Polls once immediately, so the Advanced tab is correct before the first timer
                // tick a second later.
                UpdateCompanionStatus();
            }

            // Only PatientUrl is tested. If it is empty, all three boxes get device defaults even
            // when the project or phrases URL was saved.
            if (string.IsNullOrEmpty(ConfigSettings.Instance.PatientUrl))
            {
                ResetHotKeyURLs();
            }
            else
            {
                patientUrlTextBox.Text = ConfigSettings.Instance.PatientUrl;
                projectUrlTextBox.Text = ConfigSettings.Instance.ProjectUrl;
                phrasesUrlTextBox.Text = ConfigSettings.Instance.PhrasesUrl;
            }

            // Shortcut key menu:
            foreach (KeymapInfo ki in m_lstKeymaps)
            {
                ToolStripMenuItem tsmi = new ToolStripMenuItem();

                // Each command becomes a menu item whose Tag is its template.
                // RMV_Options_AddKeyMenu_Click reads the Tag back to build a new binding.
                tsmi.Name = "Command" + ki.Command;
                tsmi.Text = ki.Command;
                tsmi.Tag = ki;
                tsmi.Click += new EventHandler(RMV_Options_AddKeyMenu_Click);

                m_keyMenu.Items.Add(tsmi);
            }

            // Registers the hot keys using the text boxes filled above.
            UpdateControlStates();

            // The designer sets the interval to 1000 ms, so the tick handler runs about once a
            // second until OK, close, or a key dialog stops it.
            m_refreshTimer.Enabled = true;
            m_refreshTimer.Start();
        }

        /// <summary>
        /// Fills the key shortcut list with the stored keymaps.
        /// </summary>
        private void RefreshKeymapList()
        {
            // Column 0 shows the command and the added subitem shows the key. Tag keeps the
            // KeymapInfo object so OK can write Enable back into it, and Checked mirrors Enable.
            keymapListView.Items.Clear();
            foreach (KeymapInfo ki in KeymapStore.Instance.Keymaps)
            {
                ListViewItem item = new ListViewItem(ki.Command);
                ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem();
                subItem.Text = ki.Key;
                item.SubItems.Add(subItem);
                item.Tag = ki;
                item.Checked = ki.Enable;
                keymapListView.Items.Add(item);
            }
        }

        /// <summary>
        /// Builds the list of commands that can be bound to shortcut keys.
        /// </summary>
        private void BuildKeymapList()
        {
            // Twenty-three templates, one per KeyWatchID action. The resource string serves as
            // both the menu text and the list view command text.
            m_lstKeymaps.Add(new KeymapInfo(Resources.PLAY, KeyWatchID.kBBPlayActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.STOP, KeyWatchID.kBBStopActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.REWIND, KeyWatchID.kBBRewindActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.FAST_FORWARD, KeyWatchID.kBBFastForwardActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.PLAY_NORMAL_SPEED, KeyWatchID.kBBNormalSpeedActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.PLAY_FAST_SPEED, KeyWatchID.kBBFastPlaybackActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.PLAY_SLOW_SPEED, KeyWatchID.kBBSlowPlaybackActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.PLAY_WITH_PAUSES, KeyWatchID.kBBSkipSilenceActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.INSTANT_REPLAY, KeyWatchID.kBBInstantReplayActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.INSTANT_FORWARD, KeyWatchID.kBBInstantForwardActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.GO_TO_BEGINNING, KeyWatchID.kBBGoToBeginningActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.GO_TO_END, KeyWatchID.kBBGoToEndActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.SET_BOOKMARK, KeyWatchID.kBBSetBookmarkActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.NEXT_BOOKMARK, KeyWatchID.kBBNextBookmarkActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.PREVIOUS_BOOKMARK, KeyWatchID.kBBPreviousBookmarkActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.MINIMIZE_UI, KeyWatchID.kBBUIMiniModeActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.RESTORE_UI, KeyWatchID.kBBUIMaxModeActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.PITCH_SHIFT_DOWN, KeyWatchID.kBBDecreaseToneActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.PITCH_SHIFT_UP, KeyWatchID.kBBIncreaseToneActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.VOLUME_DOWN, KeyWatchID.kBBDecreaseVolumeActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.VOLUME_UP, KeyWatchID.kBBIncreaseVolumeActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.NEXT_RECORDING, KeyWatchID.kBBNextRecordingActionID, string.Empty, false));
            m_lstKeymaps.Add(new KeymapInfo(Resources.PREVIOUS_RECORDING, KeyWatchID.kBBPreviousRecordingActionID, string.Empty, false));
        }

        /// <summary>
        /// Polling happens only while Override is checked. With the box unchecked, the device type
        /// and companion controls keep their last state.
        /// </summary>
        private void TMMV_Options_m_refreshTimer_Tick(object sc, EventArgs ea)
        {
            if (overrideCheckBox.Checked)
            {
                UpdateCompanionStatus();
            }
        }

        /// <summary>
        /// Updates the companion controls when the connected device type changes.
        /// </summary>
        private void UpdateCompanionStatus()
        {
            // The guard drops a call that arrives while a previous call or ResetHotKeyURLs is
            // still running, instead of queuing it.
            if (!m_fInitializingDevice)
            {
                m_fInitializingDevice = true;

                DeviceType deviceType = KeymapStore.Instance.GetDeviceType();
                // Nothing is touched while the type is unchanged. Only a change, such as
                // connecting, disconnecting or switching device kind, rebuilds the controls.
                if (deviceType != m_edeviceType)
                {
                    m_edeviceType = deviceType;
                    bool fAvailable = m_edeviceType != DeviceType.NotConnected;

                    // Reloads the saved URLs on each type change, which replaces any text chosen
                    // in this session but not yet saved with OK.
                    patientUrlTextBox.Text = ConfigSettings.Instance.PatientUrl;
                    projectUrlTextBox.Text = ConfigSettings.Instance.ProjectUrl;
                    phrasesUrlTextBox.Text = ConfigSettings.Instance.PhrasesUrl;

                    urlGroupBox.Enabled = fAvailable;
                    resetDefaultsButton.Enabled = fAvailable;
                    patientUrlTextBox.Enabled = fAvailable;
                    phrasesUrlTextBox.Enabled = fAvailable;
                    projectUrlTextBox.Enabled = fAvailable;
                    phrasesNameLabel.Enabled = fAvailable;
                    patientNameLabel.Enabled = fAvailable;
                    projectNameLabel.Enabled = fAvailable;
                    phrasesBrowseButton.Enabled = fAvailable;
                    patientBrowseButton.Enabled = fAvailable;
                    projectBrowseButton.Enabled = fAvailable;
                    enableUpdateCheckBox.Enabled = fAvailable;
                    updateGroupBox.Enabled = fAvailable;

                    // When a device is connected but no manager was supplied, the else branch
                    // runs: the indicators are reset and the default product text is shown even
                    // though the controls were enabled above.
                    if (fAvailable && m_deviceManager != null)
                    {
                        // Only reached when a device is present and a device manager is set.
                        DeviceInfo info = m_deviceManager.GetInfo();
                        productLabel.Text = info.ProductName;
                        UpdateControlStates();
                    }
                    else
                    {
                        // Image 0 is the list's "No.gif" entry, so all three indicators show as
                        // not pressed.
                        patientLabel.Image = imgKeyIndicator.Images[0];
                        projectLabel.Image = imgKeyIndicator.Images[0];
                        phrasesLabel.Image = imgKeyIndicator.Images[0];
                        productLabel.Text = "Express Scribe Companion";
                    }

                    // Runs after m_edeviceType is updated, because the label text and colour
                    // depend on it.
                    UpdateStatusLabel();
                }

                m_fInitializingDevice = false;
            }
        }

        /// <summary>
        /// Registers the hot key URLs with the device manager.
        /// </summary>
        private void UpdateControlStates()
        {
            // Every call rebuilds all registrations from scratch: Reset clears the manager, then
            // three commands are registered with the current text. The numbers 23, 4 and 3 must
            // match the cases in UpdateKeys or the indicators will not respond.
            if (!m_fUpdatingControls && m_deviceManager != null)
            {
                m_fUpdatingControls = true;

                m_deviceManager.Reset();
                m_deviceManager.Register(this, 23, patientUrlTextBox.Text, s_opUpdateKeys);
                m_deviceManager.Register(this, 4, phrasesUrlTextBox.Text, s_opUpdateKeys);
                m_deviceManager.Register(this, 3, projectUrlTextBox.Text, s_opUpdateKeys);

                m_fUpdatingControls = false;
            }
        }

        /// <summary>
        /// Shows whether the companion device is available and active.
        /// </summary>
        private void UpdateStatusLabel()
        {
            // Three outcomes: connected with Override checked gives green available text;
            // connected without it gives dark orange text with the not-active note appended; not
            // connected gives gray not-available text.
            if (m_edeviceType != DeviceType.NotConnected)
            {
                statusLabel.Text = Resources.AVAILABLE;
                if (!overrideCheckBox.Checked)
                {
                    statusLabel.Text = statusLabel.Text + TH.NV(11572) + Resources.NOT_ACTIVE + TH.NV(1420);
                    statusLabel.ForeColor = Color.DarkOrange;
                }
                else
                {
                    statusLabel.ForeColor = Color.Green;
                }
            }
            else
            {
                statusLabel.Text = Resources.NOT_AVAILABLE;
                statusLabel.ForeColor = Color.Gray;
            }
        }

        /// <summary>
        /// Shows whether the key bound to a hot key URL is pressed.
        /// </summary>
        private void UpdateKeys(int ikcCommand, int iCurrentState)
        {
            // Device callbacks may come from another thread. BeginInvoke re-queues the same call
            // on the UI thread without waiting for it, and the early return keeps controls from
            // being touched off that thread.
            if (InvokeRequired)
            {
                DeviceKeyCallback d = new DeviceKeyCallback(UpdateKeys);
                BeginInvoke(d, ikcCommand, iCurrentState);
                return;
            }

            // A state of 1 shows image 1 ("Yes.gif") and any other state shows image 0 ("No.gif").
            // Command numbers other than 23, 3 and 4 are ignored.
            switch (ikcCommand)
            {
            case 23:
                if (iCurrentState == 1)
                {
                    patientLabel.Image = imgKeyIndicator.Images[1];
                }
                else
                {
                    patientLabel.Image = imgKeyIndicator.Images[0];
                }
                break;
            case 3:
                if (iCurrentState == 1)
                {
                    projectLabel.Image = imgKeyIndicator.Images[1];
                }
                else
                {
                    projectLabel.Image = imgKeyIndicator.Images[0];
                }
                break;
            case 4:
                if (iCurrentState == 1)
                {
                    phrasesLabel.Image = imgKeyIndicator.Images[1];
                }
                else
                {
                    phrasesLabel.Image = imgKeyIndicator.Images[0];
                }
                break;
            }
        }

        private void TMMV_Options_ColorCombo_SelectedIndexChanged(object sc, EventArgs ea)
        {
            // Refresh repaints at once, so the preview follows the combo box without waiting for
            // the next paint.
            previewPanel.Refresh();
        }

        /// <summary>
        /// Clears the panel to the scheme's back colour and draws a flat line in the fore colour,
        /// with 20 zigzag waves across the middle half. For the 238 by 40 designer size: base 20,
        /// waves from x 59 to 178, amplitude 10, width 119.
        /// </summary>
        private void RMV_Options_PreviewPanel_Paint(object sc, PaintEventArgs pea)
        {
            ColorText scheme = (ColorText)colorComboBox.SelectedItem;

            Color colorIncomplete = ConfigSettings.Instance.GetForeColor(scheme.SchemeType);
            Color colorComplete = ConfigSettings.Instance.GetBackColor(scheme.SchemeType);

            pea.Graphics.Clear(colorComplete);

            int _base = previewPanel.Height / 2; 		// offset for the base
            int spanLeft = previewPanel.Width / 4;	// start of the wave
            int spanRight = previewPanel.Width * 3 / 4;	// end of the wave
            int amplitude = _base / 2;	// amplitude of the wave
            int waveCount = 20; 		// number of waves
            int spanWidth = spanRight - spanLeft;	// width of the span

            pea.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen penTicks = new Pen(colorIncomplete, 1))
            {
                pea.Graphics.DrawLine(penTicks, 0, _base, spanLeft, _base);
                for (int i = 0; i < waveCount; i++)
                {
                    // X0 and n bound wave i. In the example each wave is 119/20 = 5.95 wide, so
                    // wave 0 runs from 59 to 64.95. It rises to y 10 at a quarter of the way,
                    // falls to y 30 at three quarters, and returns to y 20 at the end.
                    float X0 = (float)i * (float)spanWidth / (float)waveCount + (float)spanLeft;
                    float n = ((float)i + 1) * (float)spanWidth / (float)waveCount + (float)spanLeft;
                    float span = n - X0;
                    pea.Graphics.DrawLine(penTicks, X0, _base, X0 + span / 4, _base - amplitude);
                    pea.Graphics.DrawLine(penTicks, X0 + span / 4, _base - amplitude, X0 + span * 3 / 4, _base + amplitude);
                    pea.Graphics.DrawLine(penTicks, X0 + span * 3 / 4, _base + amplitude, n, _base);
                }  // for i...
                // The base line goes on from the end of the wave to the right edge.
                pea.Graphics.DrawLine(penTicks, spanRight, _base, previewPanel.Width, _base);
            }

            // Restores the default mode after anti-aliased drawing on the shared Graphics object.
            pea.Graphics.SmoothingMode = SmoothingMode.Default;
        }

        private void RMV_Options_BrowseButton_Click(object sc, EventArgs ea)
        {
            // Only a confirmed choice replaces the folder. The text box is read-only, so this
            // dialog is the only way to change it.
            if (DialogResult.OK == folderBrowserDialog.ShowDialog())
            {
                directoryTextBox.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Saves user settings.
        /// </summary>
        private void TMMV_Options_OKClick(object sc, System.EventArgs ea)
        {
            // Stops polling before settings are written, so a tick cannot reload the text boxes
            // while they are being saved.
            m_refreshTimer.Stop();
            m_refreshTimer.Enabled = false;

            // Playback tab:
            ConfigSettings.Instance.SkipSilence = skipSilenceCheckBox.Checked;
            ConfigSettings.Instance.PlayWhileRecording = playWhileRecordingCheckBox.Checked;
            ConfigSettings.Instance.ShowToolbar = showToolbarCheckBox.Checked;

            // Color scheme:
            ConfigSettings.Instance.ColorScheme = colorComboBox.SelectedIndex;

            // Recording tab:
            ConfigSettings.Instance.RecordingFolder = directoryTextBox.Text;
            ConfigSettings.Instance.Feedback = feedbackCheckBox.Checked;
            ConfigSettings.Instance.SpeedOverlay = speedOverlayCheckBox.Checked;
            ConfigSettings.Instance.LowerLimit = (int)lowerLimitUpDown.Value;
            ConfigSettings.Instance.UpperLimit = (int)upperLimitUpDown.Value;

            // Instant Pace tab:
            ConfigSettings.Instance.InstantForward = instantForwardCheckBox.Checked;
            ConfigSettings.Instance.InstantPaceTimeLimit = btnTimeLimit.Checked;
            ConfigSettings.Instance.ScanDuration = (int)intnudScanDuration.Value;
            ConfigSettings.Instance.PopFrequency = (int)intnudPopFrequency.Value;

            // Shortcut Keys tab:
            ConfigSettings.Instance.KeypadControl = keypadControlCheckBox.Checked;
            ConfigSettings.Instance.SkipLogo = skipLogoCheckBox.Checked;

            // Advanced tab:
            ConfigSettings.Instance.OverrideCompanion = overrideCheckBox.Checked;
            ConfigSettings.Instance.PatientUrl = patientUrlTextBox.Text;
            ConfigSettings.Instance.ProjectUrl = projectUrlTextBox.Text;
            ConfigSettings.Instance.PhrasesUrl = phrasesUrlTextBox.Text;
            ConfigSettings.Instance.EnableUpdate = enableUpdateCheckBox.Checked;

            // Key shortcuts:
            KeymapStore.Instance.Keymaps.Clear();
            foreach (ListViewItem lvi in keymapListView.Items)
            {
                KeymapInfo ki = (KeymapInfo)lvi.Tag;
                ki.Enable = lvi.Checked;
                KeymapStore.Instance.Keymaps.Add(ki);
            }

            // Save the keybindings:
            KeymapStore.Instance.Save();
        }

        /// <summary>
        /// Displays context-sensitive help in a pop-up window when the user clicks
        /// the What's This? button and then a control on the form.
        /// </summary>
        private void RMV_Options_HelpRequested(object sc, HelpEventArgs ea)
        {
            // Any exception from looking up, formatting or opening the help query shows the
            // offline message instead. The two out values are passed to string.Format as its first
            // and second arguments.
            try
            {
                int iHtmlHelpID;
                string strHelpString;
                PK.VV(8705, out iHtmlHelpID, out strHelpString);
                string strQuery = string.Format(TH.NV(11577), strHelpString, iHtmlHelpID);
                Browser.Open(this, strQuery);
            }
            catch
            {
                MessageBox.Show((System.Windows.Forms.IWin32Window)this, Resources.OFFLINE_TEXT, Resources.OFFLINE_TITLE);
            }
            // Marks the request as handled whether or not the browser opened, so it is not passed
            // on to parent controls.
            ea.Handled = true;
        }

        /// <summary>
        /// Updates the companion status label when the override setting changes.
        /// </summary>
        private void UpdateCompanionStatus(object sc, EventArgs ea)
        {
            // Only refreshes the label text and colour. Device polling starts or stops on its own,
            // because the timer tests the same checkbox on every tick.
            UpdateStatusLabel();
        }

        /// <summary>
        /// Shows a text input modal a dialog.
        /// </summary>
        /// <param name="dialogCaption">The caption used on the dialog.</param>
        /// <param name="currentText">The text to use as the initial value of the dialog.</param>
        /// <param name="fTextArea">When true, use a text area instead of a text box for data entry.</param>
        /// <returns>The entered text, or the initial text if the dialog was cancelled.</returns>
        private string TMMV_Options_ToggleDialog(string dialogCaption, string currentText, bool fTextArea)
        {
            // Without a device manager, no dialog is shown and currentText is returned unchanged;
            // a cancelled dialog also returns it unchanged.
            if (m_deviceManager != null)
            {
                // Polling is paused and hot keys unregistered while the input dialog is open; they
                // are re-registered and polling restarted afterwards.
                m_refreshTimer.Stop();
                m_refreshTimer.Enabled = false;
                m_deviceManager.Reset();

                KeyMappingForm dlg = new KeyMappingForm();

                // The boolean argument is passed to IsFoot: true for the three hot key URL buttons
                // and false for shortcut keys.
                dlg.IsFoot = fTextArea;
                dlg.KeyMappings = m_deviceManager;
                dlg.KeyMappings2 = currentText;
                dlg.KeyDefault = dialogCaption;
                if (DialogResult.OK == dlg.ShowDialog(this))
                {
                    currentText = dlg.KeyMappings2;
                }

                // Registers with the text boxes as they were before the caller assigns the
                // returned text. This is why each Browse handler calls UpdateControlStates a
                // second time.
                UpdateControlStates();
                m_refreshTimer.Enabled = true;
                m_refreshTimer.Start();
            }

            return currentText;
        }

        private void RMV_Options_PhrasesBrowseButton_Click(object sc, EventArgs ea)
        {
            phrasesUrlTextBox.Text = TMMV_Options_ToggleDialog("cs keyword", phrasesUrlTextBox.Text, true);
            // Second registration, now with the new text box value.
            UpdateControlStates();
        }

        private void RMV_Options_PatientBrowseButton_Click(object sc, EventArgs ea)
        {
            patientUrlTextBox.Text = TMMV_Options_ToggleDialog("team keyword", patientUrlTextBox.Text, true);
            UpdateControlStates();
        }

        private void RMV_Options_ProjectBrowseButton_Click(object sc, EventArgs ea)
        {
            projectUrlTextBox.Text = TMMV_Options_ToggleDialog("eb hot keyword", projectUrlTextBox.Text, true);
            UpdateControlStates();
        }

        /// <summary>
        /// Restores default URLs for the connected device type, turns off the Enable Drive option
        /// and turns Override on, which refreshes the status label if it was off. Then it
        /// re-registers the new URLs.
        /// </summary>
        private void RMV_Options_ResetDefaultsButton_Click(object sc, EventArgs ea)
        {
            ResetHotKeyURLs();
            enableUpdateCheckBox.Checked = false;
            overrideCheckBox.Checked = true;
            UpdateControlStates();
        }

        private void ResetHotKeyURLs()
        {
            if (!m_fInitializingDevice)
            {
                m_fInitializingDevice = true;

                // Railroad the user back to the defaults, on their request.
                DeviceType deviceType = KeymapStore.Instance.GetDeviceType();
                // Only Dialer and Keypad have defaults. For any other type, including not
                // connected, the three boxes keep their current text.
                if (DeviceType.Dialer == deviceType)
                {
                    patientUrlTextBox.Text = TH.NV(11814);
                    projectUrlTextBox.Text = TH.NV(11827);
                    phrasesUrlTextBox.Text = TH.NV(11840);
                }
                else if (DeviceType.Keypad == deviceType)
                {
                    patientUrlTextBox.Text = TH.NV(11853);
                    projectUrlTextBox.Text = TH.NV(11862);
                    phrasesUrlTextBox.Text = TH.NV(11871);
                }

                m_fInitializingDevice = false;
            }
        }

        /// <summary>
        /// Edits the keys of the selected shortcut.
        /// </summary>
        private void RMV_Options_EditKeyButton_Click(object sc, EventArgs ea)
        {
            ListView.SelectedListViewItemCollection collection = keymapListView.SelectedItems;

            // The Edit button is enabled for any selection, but only a single selected item is
            // edited.
            if (collection.Count == 1)
            {
                ListViewItem item = collection[0];
                KeymapInfo kmi = item.Tag as KeymapInfo;
                if (kmi != null)
                {
                    // Changes the Key of the tagged KeymapInfo in place and copies it to the Keys
                    // column, which is SubItems[1].
                    kmi.Key = TMMV_Options_ToggleDialog(kmi.Command, kmi.Key, false);
                    item.SubItems[1].Text = kmi.Key;
                    keymapListView.Update();
                }
            }
        }

        private void RMV_Options_ResetKeymapButton_Click(object sc, EventArgs ea)
        {
            // On Yes, the store is reset and the list refilled from it, which discards list
            // changes made since the form opened.
            if (DialogResult.Yes == MessageBox.Show(TH.NV(11880), TH.NV(11961), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
            {
                KeymapStore.Instance.ResetToDefaults();
                RefreshKeymapList();
            }
        }

        /// <summary>
        /// Handles the FormClosing event for the dialog.
        /// </summary>
        /// <param name="sender">A reference to the object whose event is being handled.</param>
        /// <param name="e">A FormClosingEventArgs that contains the event data.</param>
        private void OptionsDlg_Closing(object sender, FormClosingEventArgs e)
        {
            // Runs for OK, Cancel and any other close. Resetting the manager removes the
            // registrations that point at this form's callback.
            m_refreshTimer.Stop();
            m_refreshTimer.Enabled = false;

            if (m_deviceManager != null)
            {
                m_deviceManager.Reset();
            }
        }

        private void RMV_Options_AddKeyButton_Click(object sc, EventArgs ea)
        {
            // A negative x places the menu to the left of the Add Key button, lined up with its
            // top.
            m_keyMenu.Show(addKeyButton, new Point(-m_keyMenu.Width, 0));
        }

        /// <summary>
        /// Occurs when a shortcut key is to be added to the key-shortcut list.
        /// </summary>
        private void RMV_Options_AddKeyMenu_Click(object sc, EventArgs ea)
        {
            ToolStripMenuItem menuItem = sc as ToolStripMenuItem;
            if (menuItem != null)
            {
                KeymapInfo kmi = menuItem.Tag as KeymapInfo;
                if (kmi != null)
                {
                    // Templates have an empty key, so the dialog starts blank. If no device
                    // manager is set, the empty key comes back and the else branch shows the
                    // message.
                    string keyPath = TMMV_Options_ToggleDialog(kmi.Command, kmi.Key, false);
                    if (keyPath.Length > 0)
                    {
                        // The new binding is enabled and inserted at index 0. Because OK saves in
                        // list order, it is stored ahead of the existing bindings.
                        KeymapInfo newkmi = new KeymapInfo(kmi.Command, kmi.CommandID, keyPath, true);
                        ListViewItem item = new ListViewItem(newkmi.Command);
                        ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem();
                        subItem.Text = newkmi.Key;
                        item.SubItems.Add(subItem);
                        item.Tag = newkmi;
                        item.Checked = newkmi.Enable;
                        keymapListView.Items.Insert(0, item);
                    }
                    else
                    {
                        MessageBox.Show(TH.NV(11988));
                    }
                }
            }
        }

        private void RMV_Options_RemoveKeyButton_Click(object sc, EventArgs ea)
        {
            // Prompt the user for confirmation here.
            ListView.SelectedListViewItemCollection collection = keymapListView.SelectedItems;
            // Removal requires exactly one selected item and a Yes answer. It removes the item
            // only from the list view, and the store changes only when OK saves it.
            if (collection.Count == 1)
            {
                ListViewItem item = collection[0];
                if (DialogResult.Yes == MessageBox.Show(TH.NV(12029) + item.Text + TH.NV(12120), TH.NV(12123), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
                {
                    keymapListView.Items.Remove(item);
                }
            }
        }

        private void RMV_Options_KeymapList_SelectedIndexChanged(object sc, EventArgs ea)
        {
            // Edit and Remove stay enabled while at least one item is selected.
            if (keymapListView.SelectedIndices.Count > 0)
            {
                keymapButton.Enabled = true;
                removeKeyButton.Enabled = true;
            }
            else
            {
                keymapButton.Enabled = false;
                removeKeyButton.Enabled = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The container owns the image list, refresh timer and key menu created with it,
                // so disposing it releases all three.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsDialog));
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.playbackTabPage = new System.Windows.Forms.TabPage();
            this.showToolbarCheckBox = new System.Windows.Forms.CheckBox();
            this.styleGroupBox = new System.Windows.Forms.GroupBox();
            this.previewPanel = new System.Windows.Forms.Panel();
            this.previewLabel = new System.Windows.Forms.Label();
            this.colorLabel = new System.Windows.Forms.Label();
            this.colorComboBox = new System.Windows.Forms.ComboBox();
            this.playWhileRecordingCheckBox = new System.Windows.Forms.CheckBox();
            this.skipSilenceCheckBox = new System.Windows.Forms.CheckBox();
            this.recordingTabPage = new System.Windows.Forms.TabPage();
            this.limitsGroupBox = new System.Windows.Forms.GroupBox();
            this.upperLimitLabel = new System.Windows.Forms.Label();
            this.lowerLimitLabel = new System.Windows.Forms.Label();
            this.upperLimitUpDown = new System.Windows.Forms.NumericUpDown();
            this.lowerLimitUpDown = new System.Windows.Forms.NumericUpDown();
            this.speedOverlayCheckBox = new System.Windows.Forms.CheckBox();
            this.feedbackCheckBox = new System.Windows.Forms.CheckBox();
            this.directoryLabel = new System.Windows.Forms.Label();
            this.browseDirectoryButton = new System.Windows.Forms.Button();
            this.directoryTextBox = new System.Windows.Forms.TextBox();
            this.instantPaceTabPage = new System.Windows.Forms.TabPage();
            this.label15 = new System.Windows.Forms.Label();
            this.intnudPopFrequency = new System.Windows.Forms.NumericUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.instantForwardLimitBox = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.intnudScanDuration = new System.Windows.Forms.NumericUpDown();
            this.btnSpeedButton = new System.Windows.Forms.RadioButton();
            this.btnTimeLimit = new System.Windows.Forms.RadioButton();
            this.instantForwardCheckBox = new System.Windows.Forms.CheckBox();
            this.shortcutKeysTabPage = new System.Windows.Forms.TabPage();
            this.skipLogoCheckBox = new System.Windows.Forms.CheckBox();
            this.removeKeyButton = new System.Windows.Forms.Button();
            this.addKeyButton = new System.Windows.Forms.Button();
            this.resetKeymapButton = new System.Windows.Forms.Button();
            this.keypadControlCheckBox = new System.Windows.Forms.CheckBox();
            this.keymapButton = new System.Windows.Forms.Button();
            this.keymapListView = new System.Windows.Forms.ListView();
            this.commandColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.keyColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.advancedTabPage = new System.Windows.Forms.TabPage();
            this.remoteLabel = new System.Windows.Forms.Label();
            this.connectionLabel = new System.Windows.Forms.Label();
            this.updateGroupBox = new System.Windows.Forms.GroupBox();
            this.enableUpdateCheckBox = new System.Windows.Forms.CheckBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.productLabel = new System.Windows.Forms.Label();
            this.resetDefaultsButton = new System.Windows.Forms.Button();
            this.urlGroupBox = new System.Windows.Forms.GroupBox();
            this.projectLabel = new System.Windows.Forms.PictureBox();
            this.patientLabel = new System.Windows.Forms.PictureBox();
            this.phrasesLabel = new System.Windows.Forms.PictureBox();
            this.projectBrowseButton = new System.Windows.Forms.Button();
            this.phrasesBrowseButton = new System.Windows.Forms.Button();
            this.patientBrowseButton = new System.Windows.Forms.Button();
            this.projectUrlTextBox = new System.Windows.Forms.TextBox();
            this.phrasesUrlTextBox = new System.Windows.Forms.TextBox();
            this.patientUrlTextBox = new System.Windows.Forms.TextBox();
            this.patientNameLabel = new System.Windows.Forms.Label();
            this.phrasesNameLabel = new System.Windows.Forms.Label();
            this.projectNameLabel = new System.Windows.Forms.Label();
            this.overrideCheckBox = new System.Windows.Forms.CheckBox();
            this.imgKeyIndicator = new System.Windows.Forms.ImageList(this.components);
            this.m_refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.m_keyMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.tabControl.SuspendLayout();
            this.playbackTabPage.SuspendLayout();
            this.styleGroupBox.SuspendLayout();
            this.recordingTabPage.SuspendLayout();
            this.limitsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upperLimitUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lowerLimitUpDown)).BeginInit();
            this.instantPaceTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.intnudPopFrequency)).BeginInit();
            this.instantForwardLimitBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.intnudScanDuration)).BeginInit();
            this.shortcutKeysTabPage.SuspendLayout();
            this.advancedTabPage.SuspendLayout();
            this.updateGroupBox.SuspendLayout();
            this.urlGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.projectLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.patientLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.phrasesLabel)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(291, 365);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "&OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.TMMV_Options_OKClick);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(372, 365);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "&Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.playbackTabPage);
            this.tabControl.Controls.Add(this.recordingTabPage);
            this.tabControl.Controls.Add(this.instantPaceTabPage);
            this.tabControl.Controls.Add(this.shortcutKeysTabPage);
            this.tabControl.Controls.Add(this.advancedTabPage);
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(435, 347);
            this.tabControl.TabIndex = 6;
            // 
            // playbackTabPage
            // 
            this.playbackTabPage.Controls.Add(this.showToolbarCheckBox);
            this.playbackTabPage.Controls.Add(this.styleGroupBox);
            this.playbackTabPage.Controls.Add(this.playWhileRecordingCheckBox);
            this.playbackTabPage.Controls.Add(this.skipSilenceCheckBox);
            this.playbackTabPage.Location = new System.Drawing.Point(4, 22);
            this.playbackTabPage.Name = "playbackTabPage";
            this.playbackTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.playbackTabPage.Size = new System.Drawing.Size(427, 321);
            this.playbackTabPage.TabIndex = 0;
            this.playbackTabPage.Text = "Playback";
            this.playbackTabPage.UseVisualStyleBackColor = true;
            // 
            // showToolbarCheckBox
            // 
            this.showToolbarCheckBox.AutoSize = true;
            this.showToolbarCheckBox.Location = new System.Drawing.Point(21, 67);
            this.showToolbarCheckBox.Name = "showToolbarCheckBox";
            this.showToolbarCheckBox.Size = new System.Drawing.Size(133, 17);
            this.showToolbarCheckBox.TabIndex = 3;
            this.showToolbarCheckBox.Text = "Show toolbar controls";
            this.showToolbarCheckBox.UseVisualStyleBackColor = true;
            // 
            // styleGroupBox
            // 
            this.styleGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.styleGroupBox.Controls.Add(this.previewPanel);
            this.styleGroupBox.Controls.Add(this.previewLabel);
            this.styleGroupBox.Controls.Add(this.colorLabel);
            this.styleGroupBox.Controls.Add(this.colorComboBox);
            this.styleGroupBox.Location = new System.Drawing.Point(21, 107);
            this.styleGroupBox.Name = "styleGroupBox";
            this.styleGroupBox.Size = new System.Drawing.Size(385, 118);
            this.styleGroupBox.TabIndex = 2;
            this.styleGroupBox.TabStop = false;
            this.styleGroupBox.Text = "Overall Style";
            // 
            // previewPanel
            // 
            this.previewPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.previewPanel.Location = new System.Drawing.Point(124, 61);
            this.previewPanel.Name = "previewPanel";
            this.previewPanel.Size = new System.Drawing.Size(238, 40);
            this.previewPanel.TabIndex = 3;
            this.previewPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.RMV_Options_PreviewPanel_Paint);
            // 
            // previewLabel
            // 
            this.previewLabel.AutoSize = true;
            this.previewLabel.Location = new System.Drawing.Point(19, 61);
            this.previewLabel.Name = "previewLabel";
            this.previewLabel.Size = new System.Drawing.Size(68, 13);
            this.previewLabel.TabIndex = 2;
            this.previewLabel.Text = "Bars preview";
            // 
            // colorLabel
            // 
            this.colorLabel.AutoSize = true;
            this.colorLabel.Location = new System.Drawing.Point(19, 27);
            this.colorLabel.Name = "colorLabel";
            this.colorLabel.Size = new System.Drawing.Size(38, 13);
            this.colorLabel.TabIndex = 1;
            this.colorLabel.Text = "Color";
            // 
            // colorComboBox
            // 
            this.colorComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorComboBox.FormattingEnabled = true;
            this.colorComboBox.Location = new System.Drawing.Point(124, 24);
            this.colorComboBox.Name = "colorComboBox";
            this.colorComboBox.Size = new System.Drawing.Size(238, 21);
            this.colorComboBox.TabIndex = 0;
            this.colorComboBox.SelectedIndexChanged += new System.EventHandler(this.TMMV_Options_ColorCombo_SelectedIndexChanged);
            // 
            // playWhileRecordingCheckBox
            // 
            this.playWhileRecordingCheckBox.AutoSize = true;
            this.playWhileRecordingCheckBox.Location = new System.Drawing.Point(21, 44);
            this.playWhileRecordingCheckBox.Name = "playWhileRecordingCheckBox";
            this.playWhileRecordingCheckBox.Size = new System.Drawing.Size(156, 17);
            this.playWhileRecordingCheckBox.TabIndex = 1;
            this.playWhileRecordingCheckBox.Text = "Play controls while recording";
            this.playWhileRecordingCheckBox.UseVisualStyleBackColor = true;
            // 
            // skipSilenceCheckBox
            // 
            this.skipSilenceCheckBox.AutoSize = true;
            this.skipSilenceCheckBox.Location = new System.Drawing.Point(21, 21);
            this.skipSilenceCheckBox.Name = "skipSilenceCheckBox";
            this.skipSilenceCheckBox.Size = new System.Drawing.Size(117, 17);
            this.skipSilenceCheckBox.TabIndex = 0;
            this.skipSilenceCheckBox.Text = "Skip silent intervals";
            this.skipSilenceCheckBox.UseVisualStyleBackColor = true;
            // 
            // recordingTabPage
            // 
            this.recordingTabPage.Controls.Add(this.limitsGroupBox);
            this.recordingTabPage.Controls.Add(this.speedOverlayCheckBox);
            this.recordingTabPage.Controls.Add(this.feedbackCheckBox);
            this.recordingTabPage.Controls.Add(this.directoryLabel);
            this.recordingTabPage.Controls.Add(this.browseDirectoryButton);
            this.recordingTabPage.Controls.Add(this.directoryTextBox);
            this.recordingTabPage.Location = new System.Drawing.Point(4, 22);
            this.recordingTabPage.Name = "recordingTabPage";
            this.recordingTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.recordingTabPage.Size = new System.Drawing.Size(427, 321);
            this.recordingTabPage.TabIndex = 1;
            this.recordingTabPage.Text = "Recording";
            this.recordingTabPage.UseVisualStyleBackColor = true;
            // 
            // limitsGroupBox
            // 
            this.limitsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.limitsGroupBox.Controls.Add(this.upperLimitLabel);
            this.limitsGroupBox.Controls.Add(this.lowerLimitLabel);
            this.limitsGroupBox.Controls.Add(this.upperLimitUpDown);
            this.limitsGroupBox.Controls.Add(this.lowerLimitUpDown);
            this.limitsGroupBox.Location = new System.Drawing.Point(22, 142);
            this.limitsGroupBox.Name = "limitsGroupBox";
            this.limitsGroupBox.Size = new System.Drawing.Size(383, 101);
            this.limitsGroupBox.TabIndex = 5;
            this.limitsGroupBox.TabStop = false;
            this.limitsGroupBox.Text = "Key Shortcuts";
            // 
            // upperLimitLabel
            // 
            this.upperLimitLabel.AutoSize = true;
            this.upperLimitLabel.Location = new System.Drawing.Point(20, 60);
            this.upperLimitLabel.Name = "upperLimitLabel";
            this.upperLimitLabel.Size = new System.Drawing.Size(64, 13);
            this.upperLimitLabel.TabIndex = 3;
            this.upperLimitLabel.Text = "Yellow warn";
            // 
            // lowerLimitLabel
            // 
            this.lowerLimitLabel.AutoSize = true;
            this.lowerLimitLabel.Location = new System.Drawing.Point(20, 33);
            this.lowerLimitLabel.Name = "lowerLimitLabel";
            this.lowerLimitLabel.Size = new System.Drawing.Size(67, 13);
            this.lowerLimitLabel.TabIndex = 2;
            this.lowerLimitLabel.Text = "10% attention";
            // 
            // upperLimitUpDown
            // 
            this.upperLimitUpDown.Location = new System.Drawing.Point(178, 57);
            this.upperLimitUpDown.Maximum = new decimal(new int[] {
            199,
            0,
            0,
            0});
            this.upperLimitUpDown.Minimum = new decimal(new int[] {
            101,
            0,
            0,
            0});
            this.upperLimitUpDown.Name = "upperLimitUpDown";
            this.upperLimitUpDown.Size = new System.Drawing.Size(46, 20);
            this.upperLimitUpDown.TabIndex = 1;
            this.upperLimitUpDown.Value = new decimal(new int[] {
            150,
            0,
            0,
            0});
            // 
            // lowerLimitUpDown
            // 
            this.lowerLimitUpDown.Location = new System.Drawing.Point(178, 31);
            this.lowerLimitUpDown.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.lowerLimitUpDown.Minimum = new decimal(new int[] {
            26,
            0,
            0,
            0});
            this.lowerLimitUpDown.Name = "lowerLimitUpDown";
            this.lowerLimitUpDown.Size = new System.Drawing.Size(46, 20);
            this.lowerLimitUpDown.TabIndex = 0;
            this.lowerLimitUpDown.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // speedOverlayCheckBox
            // 
            this.speedOverlayCheckBox.AutoSize = true;
            this.speedOverlayCheckBox.Location = new System.Drawing.Point(22, 101);
            this.speedOverlayCheckBox.Name = "speedOverlayCheckBox";
            this.speedOverlayCheckBox.Size = new System.Drawing.Size(186, 17);
            this.speedOverlayCheckBox.TabIndex = 4;
            this.speedOverlayCheckBox.Text = "Average speaking speed overlay";
            this.speedOverlayCheckBox.UseVisualStyleBackColor = true;
            // 
            // feedbackCheckBox
            // 
            this.feedbackCheckBox.AutoSize = true;
            this.feedbackCheckBox.Location = new System.Drawing.Point(22, 73);
            this.feedbackCheckBox.Name = "feedbackCheckBox";
            this.feedbackCheckBox.Size = new System.Drawing.Size(170, 17);
            this.feedbackCheckBox.TabIndex = 3;
            this.feedbackCheckBox.Text = "Three-bar volume & speed feedback";
            this.feedbackCheckBox.UseVisualStyleBackColor = true;
            // 
            // directoryLabel
            // 
            this.directoryLabel.AutoSize = true;
            this.directoryLabel.Location = new System.Drawing.Point(19, 26);
            this.directoryLabel.Name = "directoryLabel";
            this.directoryLabel.Size = new System.Drawing.Size(139, 13);
            this.directoryLabel.TabIndex = 2;
            this.directoryLabel.Text = "Default recording directory";
            // 
            // browseDirectoryButton
            // 
            this.browseDirectoryButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.browseDirectoryButton.Location = new System.Drawing.Point(326, 41);
            this.browseDirectoryButton.Name = "browseDirectoryButton";
            this.browseDirectoryButton.Size = new System.Drawing.Size(86, 23);
            this.browseDirectoryButton.TabIndex = 1;
            this.browseDirectoryButton.Text = "Browse...";
            this.browseDirectoryButton.UseVisualStyleBackColor = true;
            this.browseDirectoryButton.Click += new System.EventHandler(this.RMV_Options_BrowseButton_Click);
            // 
            // directoryTextBox
            // 
            this.directoryTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.directoryTextBox.Location = new System.Drawing.Point(22, 43);
            this.directoryTextBox.Name = "directoryTextBox";
            this.directoryTextBox.ReadOnly = true;
            this.directoryTextBox.Size = new System.Drawing.Size(298, 20);
            this.directoryTextBox.TabIndex = 0;
            // 
            // instantPaceTabPage
            // 
            this.instantPaceTabPage.Controls.Add(this.label15);
            this.instantPaceTabPage.Controls.Add(this.intnudPopFrequency);
            this.instantPaceTabPage.Controls.Add(this.label14);
            this.instantPaceTabPage.Controls.Add(this.instantForwardLimitBox);
            this.instantPaceTabPage.Controls.Add(this.instantForwardCheckBox);
            this.instantPaceTabPage.Location = new System.Drawing.Point(4, 22);
            this.instantPaceTabPage.Name = "instantPaceTabPage";
            this.instantPaceTabPage.Size = new System.Drawing.Size(427, 321);
            this.instantPaceTabPage.TabIndex = 4;
            this.instantPaceTabPage.Text = "Instant Pace";
            this.instantPaceTabPage.UseVisualStyleBackColor = true;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(234, 153);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(49, 13);
            this.label15.TabIndex = 14;
            this.label15.Text = "seconds.";
            // 
            // intnudPopFrequency
            // 
            this.intnudPopFrequency.Location = new System.Drawing.Point(193, 151);
            this.intnudPopFrequency.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.intnudPopFrequency.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.intnudPopFrequency.Name = "intnudPopFrequency";
            this.intnudPopFrequency.Size = new System.Drawing.Size(38, 20);
            this.intnudPopFrequency.TabIndex = 13;
            this.intnudPopFrequency.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(18, 153);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(156, 13);
            this.label14.TabIndex = 12;
            this.label14.Text = "Audio pops occur every                ";
            // 
            // instantForwardLimitBox
            // 
            this.instantForwardLimitBox.Controls.Add(this.label11);
            this.instantForwardLimitBox.Controls.Add(this.intnudScanDuration);
            this.instantForwardLimitBox.Controls.Add(this.btnSpeedButton);
            this.instantForwardLimitBox.Controls.Add(this.btnTimeLimit);
            this.instantForwardLimitBox.Location = new System.Drawing.Point(21, 56);
            this.instantForwardLimitBox.Name = "instantForwardLimitBox";
            this.instantForwardLimitBox.Size = new System.Drawing.Size(307, 77);
            this.instantForwardLimitBox.TabIndex = 11;
            this.instantForwardLimitBox.TabStop = false;
            this.instantForwardLimitBox.Text = "Instant Pace scans backwards";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(213, 25);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(49, 13);
            this.label11.TabIndex = 3;
            this.label11.Text = "seconds.";
            // 
            // intnudScanDuration
            // 
            this.intnudScanDuration.Location = new System.Drawing.Point(172, 23);
            this.intnudScanDuration.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.intnudScanDuration.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.intnudScanDuration.Name = "intnudScanDuration";
            this.intnudScanDuration.Size = new System.Drawing.Size(38, 20);
            this.intnudScanDuration.TabIndex = 2;
            this.intnudScanDuration.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // btnSpeedButton
            // 
            this.btnSpeedButton.AutoSize = true;
            this.btnSpeedButton.Location = new System.Drawing.Point(18, 47);
            this.btnSpeedButton.Name = "btnSpeedButton";
            this.btnSpeedButton.Size = new System.Drawing.Size(124, 17);
            this.btnSpeedButton.TabIndex = 1;
            this.btnSpeedButton.Text = "until speed button up.";
            this.btnSpeedButton.UseVisualStyleBackColor = true;
            // 
            // btnTimeLimit
            // 
            this.btnTimeLimit.AutoSize = true;
            this.btnTimeLimit.Checked = true;
            this.btnTimeLimit.Location = new System.Drawing.Point(18, 23);
            this.btnTimeLimit.Name = "btnTimeLimit";
            this.btnTimeLimit.Size = new System.Drawing.Size(60, 17);
            this.btnTimeLimit.TabIndex = 0;
            this.btnTimeLimit.TabStop = true;
            this.btnTimeLimit.Text = "at most ";
            this.btnTimeLimit.UseVisualStyleBackColor = true;
            // 
            // instantForwardCheckBox
            // 
            this.instantForwardCheckBox.AutoSize = true;
            this.instantForwardCheckBox.Location = new System.Drawing.Point(21, 24);
            this.instantForwardCheckBox.Name = "instantForwardCheckBox";
            this.instantForwardCheckBox.Size = new System.Drawing.Size(127, 17);
            this.instantForwardCheckBox.TabIndex = 10;
            this.instantForwardCheckBox.Text = "Align with speaker\'s cs";
            this.instantForwardCheckBox.UseVisualStyleBackColor = true;
            // 
            // shortcutKeysTabPage
            // 
            this.shortcutKeysTabPage.Controls.Add(this.skipLogoCheckBox);
            this.shortcutKeysTabPage.Controls.Add(this.removeKeyButton);
            this.shortcutKeysTabPage.Controls.Add(this.addKeyButton);
            this.shortcutKeysTabPage.Controls.Add(this.resetKeymapButton);
            this.shortcutKeysTabPage.Controls.Add(this.keypadControlCheckBox);
            this.shortcutKeysTabPage.Controls.Add(this.keymapButton);
            this.shortcutKeysTabPage.Controls.Add(this.keymapListView);
            this.shortcutKeysTabPage.Controls.Add(this.menuStrip1);
            this.shortcutKeysTabPage.Location = new System.Drawing.Point(4, 22);
            this.shortcutKeysTabPage.Name = "shortcutKeysTabPage";
            this.shortcutKeysTabPage.Size = new System.Drawing.Size(427, 321);
            this.shortcutKeysTabPage.TabIndex = 2;
            this.shortcutKeysTabPage.Text = "Shortcut Keys";
            this.shortcutKeysTabPage.UseVisualStyleBackColor = true;
            // 
            // skipLogoCheckBox
            // 
            this.skipLogoCheckBox.AutoSize = true;
            this.skipLogoCheckBox.Location = new System.Drawing.Point(14, 39);
            this.skipLogoCheckBox.Name = "skipLogoCheckBox";
            this.skipLogoCheckBox.Size = new System.Drawing.Size(161, 17);
            this.skipLogoCheckBox.TabIndex = 7;
            this.skipLogoCheckBox.Text = "Skip visual logo screen check";
            this.skipLogoCheckBox.UseVisualStyleBackColor = true;
            // 
            // removeKeyButton
            // 
            this.removeKeyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.removeKeyButton.Enabled = false;
            this.removeKeyButton.Location = new System.Drawing.Point(176, 287);
            this.removeKeyButton.Name = "removeKeyButton";
            this.removeKeyButton.Size = new System.Drawing.Size(75, 23);
            this.removeKeyButton.TabIndex = 5;
            this.removeKeyButton.Text = "Remove";
            this.removeKeyButton.UseVisualStyleBackColor = true;
            this.removeKeyButton.Click += new System.EventHandler(this.RMV_Options_RemoveKeyButton_Click);
            // 
            // addKeyButton
            // 
            this.addKeyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.addKeyButton.Location = new System.Drawing.Point(14, 287);
            this.addKeyButton.Name = "addKeyButton";
            this.addKeyButton.Size = new System.Drawing.Size(75, 23);
            this.addKeyButton.TabIndex = 4;
            this.addKeyButton.Text = "Add Key";
            this.addKeyButton.UseVisualStyleBackColor = true;
            this.addKeyButton.Click += new System.EventHandler(this.RMV_Options_AddKeyButton_Click);
            // 
            // resetKeymapButton
            // 
            this.resetKeymapButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.resetKeymapButton.Location = new System.Drawing.Point(294, 287);
            this.resetKeymapButton.Name = "resetKeymapButton";
            this.resetKeymapButton.Size = new System.Drawing.Size(114, 23);
            this.resetKeymapButton.TabIndex = 3;
            this.resetKeymapButton.Text = "Reset to default";
            this.resetKeymapButton.UseVisualStyleBackColor = true;
            this.resetKeymapButton.Click += new System.EventHandler(this.RMV_Options_ResetKeymapButton_Click);
            // 
            // keypadControlCheckBox
            // 
            this.keypadControlCheckBox.AutoSize = true;
            this.keypadControlCheckBox.Checked = true;
            this.keypadControlCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.keypadControlCheckBox.Location = new System.Drawing.Point(14, 16);
            this.keypadControlCheckBox.Name = "keypadControlCheckBox";
            this.keypadControlCheckBox.Size = new System.Drawing.Size(149, 17);
            this.keypadControlCheckBox.TabIndex = 2;
            this.keypadControlCheckBox.Text = "Allow Keypad Pace Control";
            this.keypadControlCheckBox.UseVisualStyleBackColor = true;
            // 
            // keymapButton
            // 
            this.keymapButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.keymapButton.Enabled = false;
            this.keymapButton.Location = new System.Drawing.Point(95, 287);
            this.keymapButton.Name = "keymapButton";
            this.keymapButton.Size = new System.Drawing.Size(75, 23);
            this.keymapButton.TabIndex = 1;
            this.keymapButton.Text = "Edit Key";
            this.keymapButton.UseVisualStyleBackColor = true;
            this.keymapButton.Click += new System.EventHandler(this.RMV_Options_EditKeyButton_Click);
            // 
            // keymapListView
            // 
            this.keymapListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.keymapListView.CheckBoxes = true;
            this.keymapListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.commandColumnHeader,
            this.keyColumnHeader});
            this.keymapListView.FullRowSelect = true;
            this.keymapListView.Location = new System.Drawing.Point(14, 62);
            this.keymapListView.Name = "keymapListView";
            this.keymapListView.Size = new System.Drawing.Size(394, 219);
            this.keymapListView.TabIndex = 0;
            this.keymapListView.UseCompatibleStateImageBehavior = false;
            this.keymapListView.View = System.Windows.Forms.View.Details;
            this.keymapListView.SelectedIndexChanged += new System.EventHandler(this.RMV_Options_KeymapList_SelectedIndexChanged);
            // 
            // commandColumnHeader
            // 
            this.commandColumnHeader.Text = "Command";
            this.commandColumnHeader.Width = 204;
            // 
            // keyColumnHeader
            // 
            this.keyColumnHeader.Text = "Keys";
            this.keyColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.keyColumnHeader.Width = 169;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(427, 24);
            this.menuStrip1.TabIndex = 6;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // advancedTabPage
            // 
            this.advancedTabPage.Controls.Add(this.remoteLabel);
            this.advancedTabPage.Controls.Add(this.connectionLabel);
            this.advancedTabPage.Controls.Add(this.updateGroupBox);
            this.advancedTabPage.Controls.Add(this.statusLabel);
            this.advancedTabPage.Controls.Add(this.productLabel);
            this.advancedTabPage.Controls.Add(this.resetDefaultsButton);
            this.advancedTabPage.Controls.Add(this.urlGroupBox);
            this.advancedTabPage.Controls.Add(this.overrideCheckBox);
            this.advancedTabPage.Location = new System.Drawing.Point(4, 22);
            this.advancedTabPage.Name = "advancedTabPage";
            this.advancedTabPage.Size = new System.Drawing.Size(427, 321);
            this.advancedTabPage.TabIndex = 3;
            this.advancedTabPage.Text = "Advanced";
            this.advancedTabPage.UseVisualStyleBackColor = true;
            // 
            // remoteLabel
            // 
            this.remoteLabel.AutoSize = true;
            this.remoteLabel.Location = new System.Drawing.Point(23, 43);
            this.remoteLabel.Name = "remoteLabel";
            this.remoteLabel.Size = new System.Drawing.Size(40, 13);
            this.remoteLabel.TabIndex = 7;
            this.remoteLabel.Text = "Remote";
            // 
            // connectionLabel
            // 
            this.connectionLabel.AutoSize = true;
            this.connectionLabel.Location = new System.Drawing.Point(23, 19);
            this.connectionLabel.Name = "connectionLabel";
            this.connectionLabel.Size = new System.Drawing.Size(54, 13);
            this.connectionLabel.TabIndex = 6;
            this.connectionLabel.Text = "Connection";
            // 
            // updateGroupBox
            // 
            this.updateGroupBox.Controls.Add(this.enableUpdateCheckBox);
            this.updateGroupBox.Enabled = false;
            this.updateGroupBox.Location = new System.Drawing.Point(15, 214);
            this.updateGroupBox.Name = "updateGroupBox";
            this.updateGroupBox.Size = new System.Drawing.Size(395, 70);
            this.updateGroupBox.TabIndex = 5;
            this.updateGroupBox.TabStop = false;
            this.updateGroupBox.Text = "Updating Drive";
            // 
            // enableUpdateCheckBox
            // 
            this.enableUpdateCheckBox.AutoSize = true;
            this.enableUpdateCheckBox.Enabled = false;
            this.enableUpdateCheckBox.Location = new System.Drawing.Point(14, 30);
            this.enableUpdateCheckBox.Name = "enableUpdateCheckBox";
            this.enableUpdateCheckBox.Size = new System.Drawing.Size(80, 17);
            this.enableUpdateCheckBox.TabIndex = 0;
            this.enableUpdateCheckBox.Text = "Enable Drive";
            this.enableUpdateCheckBox.UseVisualStyleBackColor = true;
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.ForeColor = System.Drawing.Color.Gray;
            this.statusLabel.Location = new System.Drawing.Point(85, 43);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(70, 13);
            this.statusLabel.TabIndex = 4;
            this.statusLabel.Text = "Not available";
            // 
            // productLabel
            // 
            this.productLabel.AutoSize = true;
            this.productLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.productLabel.Location = new System.Drawing.Point(85, 19);
            this.productLabel.Name = "productLabel";
            this.productLabel.Size = new System.Drawing.Size(123, 13);
            this.productLabel.TabIndex = 3;
            this.productLabel.Text = "Express Scribe Companion";
            // 
            // resetDefaultsButton
            // 
            this.resetDefaultsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.resetDefaultsButton.Enabled = false;
            this.resetDefaultsButton.Location = new System.Drawing.Point(297, 290);
            this.resetDefaultsButton.Name = "resetDefaultsButton";
            this.resetDefaultsButton.Size = new System.Drawing.Size(113, 23);
            this.resetDefaultsButton.TabIndex = 2;
            this.resetDefaultsButton.Text = "Reset defaults";
            this.resetDefaultsButton.UseVisualStyleBackColor = true;
            this.resetDefaultsButton.Click += new System.EventHandler(this.RMV_Options_ResetDefaultsButton_Click);
            // 
            // urlGroupBox
            // 
            this.urlGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.urlGroupBox.Controls.Add(this.projectLabel);
            this.urlGroupBox.Controls.Add(this.patientLabel);
            this.urlGroupBox.Controls.Add(this.phrasesLabel);
            this.urlGroupBox.Controls.Add(this.projectBrowseButton);
            this.urlGroupBox.Controls.Add(this.phrasesBrowseButton);
            this.urlGroupBox.Controls.Add(this.patientBrowseButton);
            this.urlGroupBox.Controls.Add(this.projectUrlTextBox);
            this.urlGroupBox.Controls.Add(this.phrasesUrlTextBox);
            this.urlGroupBox.Controls.Add(this.patientUrlTextBox);
            this.urlGroupBox.Controls.Add(this.patientNameLabel);
            this.urlGroupBox.Controls.Add(this.phrasesNameLabel);
            this.urlGroupBox.Controls.Add(this.projectNameLabel);
            this.urlGroupBox.Enabled = false;
            this.urlGroupBox.Location = new System.Drawing.Point(15, 73);
            this.urlGroupBox.Name = "urlGroupBox";
            this.urlGroupBox.Size = new System.Drawing.Size(395, 132);
            this.urlGroupBox.TabIndex = 1;
            this.urlGroupBox.TabStop = false;
            this.urlGroupBox.Text = "Custom URLs";
            // 
            // projectLabel
            // 
            this.projectLabel.Image = ((System.Drawing.Image)(resources.GetObject("projectLabel.Image")));
            this.projectLabel.Location = new System.Drawing.Point(14, 95);
            this.projectLabel.Name = "projectLabel";
            this.projectLabel.Size = new System.Drawing.Size(16, 16);
            this.projectLabel.TabIndex = 10;
            this.projectLabel.TabStop = false;
            // 
            // patientLabel
            // 
            this.patientLabel.Image = ((System.Drawing.Image)(resources.GetObject("patientLabel.Image")));
            this.patientLabel.Location = new System.Drawing.Point(14, 62);
            this.patientLabel.Name = "patientLabel";
            this.patientLabel.Size = new System.Drawing.Size(16, 16);
            this.patientLabel.TabIndex = 9;
            this.patientLabel.TabStop = false;
            // 
            // phrasesLabel
            // 
            this.phrasesLabel.Image = ((System.Drawing.Image)(resources.GetObject("phrasesLabel.Image")));
            this.phrasesLabel.Location = new System.Drawing.Point(14, 31);
            this.phrasesLabel.Name = "phrasesLabel";
            this.phrasesLabel.Size = new System.Drawing.Size(16, 16);
            this.phrasesLabel.TabIndex = 5;
            this.phrasesLabel.TabStop = false;
            // 
            // projectBrowseButton
            // 
            this.projectBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.projectBrowseButton.Enabled = false;
            this.projectBrowseButton.Location = new System.Drawing.Point(301, 91);
            this.projectBrowseButton.Name = "projectBrowseButton";
            this.projectBrowseButton.Size = new System.Drawing.Size(75, 23);
            this.projectBrowseButton.TabIndex = 8;
            this.projectBrowseButton.Text = "Browse...";
            this.projectBrowseButton.UseVisualStyleBackColor = true;
            this.projectBrowseButton.Click += new System.EventHandler(this.RMV_Options_ProjectBrowseButton_Click);
            // 
            // phrasesBrowseButton
            // 
            this.phrasesBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.phrasesBrowseButton.Enabled = false;
            this.phrasesBrowseButton.Location = new System.Drawing.Point(301, 27);
            this.phrasesBrowseButton.Name = "phrasesBrowseButton";
            this.phrasesBrowseButton.Size = new System.Drawing.Size(75, 23);
            this.phrasesBrowseButton.TabIndex = 7;
            this.phrasesBrowseButton.Text = "Browse...";
            this.phrasesBrowseButton.UseVisualStyleBackColor = true;
            this.phrasesBrowseButton.Click += new System.EventHandler(this.RMV_Options_PhrasesBrowseButton_Click);
            // 
            // patientBrowseButton
            // 
            this.patientBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.patientBrowseButton.Enabled = false;
            this.patientBrowseButton.Location = new System.Drawing.Point(301, 59);
            this.patientBrowseButton.Name = "patientBrowseButton";
            this.patientBrowseButton.Size = new System.Drawing.Size(75, 23);
            this.patientBrowseButton.TabIndex = 6;
            this.patientBrowseButton.Text = "Browse...";
            this.patientBrowseButton.UseVisualStyleBackColor = true;
            this.patientBrowseButton.Click += new System.EventHandler(this.RMV_Options_PatientBrowseButton_Click);
            // 
            // projectUrlTextBox
            // 
            this.projectUrlTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.projectUrlTextBox.Enabled = false;
            this.projectUrlTextBox.Location = new System.Drawing.Point(126, 93);
            this.projectUrlTextBox.Name = "projectUrlTextBox";
            this.projectUrlTextBox.ReadOnly = true;
            this.projectUrlTextBox.Size = new System.Drawing.Size(169, 20);
            this.projectUrlTextBox.TabIndex = 5;
            // 
            // phrasesUrlTextBox
            // 
            this.phrasesUrlTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.phrasesUrlTextBox.Enabled = false;
            this.phrasesUrlTextBox.Location = new System.Drawing.Point(126, 29);
            this.phrasesUrlTextBox.Name = "phrasesUrlTextBox";
            this.phrasesUrlTextBox.ReadOnly = true;
            this.phrasesUrlTextBox.Size = new System.Drawing.Size(169, 20);
            this.phrasesUrlTextBox.TabIndex = 4;
            // 
            // patientUrlTextBox
            // 
            this.patientUrlTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.patientUrlTextBox.Enabled = false;
            this.patientUrlTextBox.Location = new System.Drawing.Point(126, 61);
            this.patientUrlTextBox.Name = "patientUrlTextBox";
            this.patientUrlTextBox.ReadOnly = true;
            this.patientUrlTextBox.Size = new System.Drawing.Size(169, 20);
            this.patientUrlTextBox.TabIndex = 3;
            // 
            // patientNameLabel
            // 
            this.patientNameLabel.AutoSize = true;
            this.patientNameLabel.Enabled = false;
            this.patientNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.patientNameLabel.Location = new System.Drawing.Point(36, 64);
            this.patientNameLabel.Name = "patientNameLabel";
            this.patientNameLabel.Size = new System.Drawing.Size(67, 13);
            this.patientNameLabel.TabIndex = 2;
            this.patientNameLabel.Text = "Patient name";
            // 
            // phrasesNameLabel
            // 
            this.phrasesNameLabel.AutoSize = true;
            this.phrasesNameLabel.Enabled = false;
            this.phrasesNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.phrasesNameLabel.Location = new System.Drawing.Point(36, 32);
            this.phrasesNameLabel.Name = "phrasesNameLabel";
            this.phrasesNameLabel.Size = new System.Drawing.Size(53, 13);
            this.phrasesNameLabel.TabIndex = 1;
            this.phrasesNameLabel.Text = "Phrase stock";
            // 
            // projectNameLabel
            // 
            this.projectNameLabel.AutoSize = true;
            this.projectNameLabel.Enabled = false;
            this.projectNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.projectNameLabel.Location = new System.Drawing.Point(36, 96);
            this.projectNameLabel.Name = "projectNameLabel";
            this.projectNameLabel.Size = new System.Drawing.Size(84, 13);
            this.projectNameLabel.TabIndex = 0;
            this.projectNameLabel.Text = TH.NV(15327);
            // 
            // overrideCheckBox
            // 
            this.overrideCheckBox.AutoSize = true;
            this.overrideCheckBox.Location = new System.Drawing.Point(345, 19);
            this.overrideCheckBox.Name = "overrideCheckBox";
            this.overrideCheckBox.Size = new System.Drawing.Size(65, 17);
            this.overrideCheckBox.TabIndex = 0;
            this.overrideCheckBox.Text = "Override";
            this.overrideCheckBox.UseVisualStyleBackColor = true;
            this.overrideCheckBox.CheckedChanged += new System.EventHandler(this.UpdateCompanionStatus);
            // 
            // imgKeyIndicator
            // 
            this.imgKeyIndicator.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgKeyIndicator.ImageStream")));
            this.imgKeyIndicator.TransparentColor = System.Drawing.Color.Transparent;
            this.imgKeyIndicator.Images.SetKeyName(0, "No.gif");
            this.imgKeyIndicator.Images.SetKeyName(1, "Yes.gif");
            // 
            // m_refreshTimer
            // 
            this.m_refreshTimer.Interval = 1000;
            this.m_refreshTimer.Tick += new System.EventHandler(this.TMMV_Options_m_refreshTimer_Tick);
            // 
            // m_keyMenu
            // 
            this.m_keyMenu.Name = "m_keyMenu";
            this.m_keyMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // OptionsDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(459, 400);
            this.ControlBox = false;
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsDlg";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.Load += new System.EventHandler(this.RMV_Options_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OptionsDlg_Closing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.RMV_Options_HelpRequested);
            this.tabControl.ResumeLayout(false);
            this.playbackTabPage.ResumeLayout(false);
            this.playbackTabPage.PerformLayout();
            this.styleGroupBox.ResumeLayout(false);
            this.styleGroupBox.PerformLayout();
            this.recordingTabPage.ResumeLayout(false);
            this.recordingTabPage.PerformLayout();
            this.limitsGroupBox.ResumeLayout(false);
            this.limitsGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upperLimitUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lowerLimitUpDown)).EndInit();
            this.instantPaceTabPage.ResumeLayout(false);
            this.instantPaceTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.intnudPopFrequency)).EndInit();
            this.instantForwardLimitBox.ResumeLayout(false);
            this.instantForwardLimitBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.intnudScanDuration)).EndInit();
            this.shortcutKeysTabPage.ResumeLayout(false);
            this.shortcutKeysTabPage.PerformLayout();
            this.advancedTabPage.ResumeLayout(false);
            this.advancedTabPage.PerformLayout();
            this.updateGroupBox.ResumeLayout(false);
            this.updateGroupBox.PerformLayout();
            this.urlGroupBox.ResumeLayout(false);
            this.urlGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.projectLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.patientLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.phrasesLabel)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Container passed to the image list, timer and context menu constructors, and disposed in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage playbackTabPage;
        private System.Windows.Forms.TabPage recordingTabPage;
        private System.Windows.Forms.GroupBox styleGroupBox;
        private System.Windows.Forms.ComboBox colorComboBox;
        private System.Windows.Forms.CheckBox playWhileRecordingCheckBox;
        private System.Windows.Forms.CheckBox skipSilenceCheckBox;
        private System.Windows.Forms.Label previewLabel;
        private System.Windows.Forms.Label colorLabel;
        private System.Windows.Forms.CheckBox feedbackCheckBox;
        private System.Windows.Forms.Label directoryLabel;
        private System.Windows.Forms.Button browseDirectoryButton;
        private System.Windows.Forms.TextBox directoryTextBox;
        private System.Windows.Forms.CheckBox speedOverlayCheckBox;
        private System.Windows.Forms.Panel previewPanel;
        private System.Windows.Forms.TabPage shortcutKeysTabPage;
        private System.Windows.Forms.Button keymapButton;
        private System.Windows.Forms.ListView keymapListView;
        private System.Windows.Forms.ColumnHeader commandColumnHeader;
        private System.Windows.Forms.ColumnHeader keyColumnHeader;
        private System.Windows.Forms.TabPage advancedTabPage;
        private System.Windows.Forms.GroupBox urlGroupBox;
        private System.Windows.Forms.CheckBox overrideCheckBox;
        private System.Windows.Forms.Button resetDefaultsButton;
        private System.Windows.Forms.TextBox projectUrlTextBox;
        private System.Windows.Forms.TextBox phrasesUrlTextBox;
        private System.Windows.Forms.TextBox patientUrlTextBox;
        private System.Windows.Forms.Label patientNameLabel;
        private System.Windows.Forms.Label phrasesNameLabel;
        private System.Windows.Forms.Label projectNameLabel;
        private System.Windows.Forms.Button projectBrowseButton;
        private System.Windows.Forms.Button phrasesBrowseButton;
        private System.Windows.Forms.Button patientBrowseButton;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Label productLabel;
        private System.Windows.Forms.CheckBox keypadControlCheckBox;
        private System.Windows.Forms.Button resetKeymapButton;
        private System.Windows.Forms.Button removeKeyButton;
        private System.Windows.Forms.Button addKeyButton;
        private System.Windows.Forms.PictureBox projectLabel;
        private System.Windows.Forms.PictureBox patientLabel;
        private System.Windows.Forms.PictureBox phrasesLabel;
        /// <summary>
        /// Indicator images: index 0 is keyed "No.gif" and index 1 "Yes.gif". UpdateKeys and
        /// UpdateCompanionStatus pick between them.
        /// </summary>
        private System.Windows.Forms.ImageList imgKeyIndicator;
        /// <summary>
        /// One-second polling timer, started at the end of Load and stopped by OK, closing, or
        /// while a key dialog is open.
        /// </summary>
        private System.Windows.Forms.Timer m_refreshTimer;
        /// <summary>
        /// Add Key context menu, filled once in Load with one item per command template.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip m_keyMenu;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.GroupBox updateGroupBox;
        private System.Windows.Forms.CheckBox enableUpdateCheckBox;
        private System.Windows.Forms.Label remoteLabel;
        private System.Windows.Forms.Label connectionLabel;
        private System.Windows.Forms.CheckBox showToolbarCheckBox;
        private System.Windows.Forms.TabPage instantPaceTabPage;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.NumericUpDown intnudPopFrequency;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.GroupBox instantForwardLimitBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown intnudScanDuration;
        private System.Windows.Forms.RadioButton btnSpeedButton;
        private System.Windows.Forms.RadioButton btnTimeLimit;
        private System.Windows.Forms.CheckBox instantForwardCheckBox;
        private System.Windows.Forms.CheckBox skipLogoCheckBox;
        private System.Windows.Forms.GroupBox limitsGroupBox;
        /// <summary>
        /// Lower limit: 26 to 99, default 50.
        /// </summary>
        private System.Windows.Forms.NumericUpDown lowerLimitUpDown;
        /// <summary>
        /// Upper limit: 101 to 199, default 150.
        /// </summary>
        private System.Windows.Forms.NumericUpDown upperLimitUpDown;
        private System.Windows.Forms.Label upperLimitLabel;
        private System.Windows.Forms.Label lowerLimitLabel;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
    }
}
