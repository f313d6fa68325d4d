/*
 * Lets the user pick a CD drive, scan the disc on a background thread, and check which entries on
 * the drive to import as PlaylistHolder objects. Loading the form fills the drive list, and
 * selecting a drive raises SelectedIndexChanged, which calls StartScan. StartScan calls OpenDrive
 * and then runs ScanDisc on scanThread. ScanDisc raises ScanCompleted, and ShowTracks marshals
 * back to the UI thread to fill the list and the info pane. discInfo is the state shared between
 * the threads: the scan writes it and ShowTracks reads it. OK copies the checked items into
 * SelectedTracks, which the caller reads after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using A;
using ZalriDor.CDAudio.Freedb;
using ZalriDor.TimeMorph;

namespace VoiceAgain
{
    public sealed class CdTrackImportForm : Form
    {
        /// <summary>
        /// ShowTracks matches this signature, so it can post itself to the UI thread through
        /// BeginInvoke.
        /// </summary>
        internal delegate void ScanCompletedHandler();

        private CdDrive cdDrive;
        private DiscLookup discLookup;
        /// <summary>
        /// StartScan aborts any live thread held here before it starts a new one, so at most one
        /// scan runs at a time.
        /// </summary>
        private Thread scanThread;
        /// <summary>
        /// Stays null unless a lookup reads an entry; while it is null, tracks are titled by file
        /// name.
        /// </summary>
        private DiscInfo discInfo;
        /// <summary>
        /// The same list instance is reused: OK refills it and Cancel empties it.
        /// </summary>
        private List<PlaylistHolder> selectedTracks;
        private System.ComponentModel.IContainer components;
        private ListView trackListView;
        private Button cancelButton;
        private Button okButton;
        private ComboBox driveComboBox;
        private Label driveLabel;
        private RichTextBox infoTextBox;
        private Panel infoPanel;
        private SplitContainer splitContainer;

        public CdTrackImportForm()
        {
            discLookup = new DiscLookup();
            selectedTracks = new List<PlaylistHolder>();
            InitializeComponent();
            InitializeColumns();
            // The lookup is configured once, before any scan can start. Subscribing ShowTracks
            // here makes every completed scan refresh the list.
            discLookup.ZV = TH.NV(1907);
            discLookup.YV = TH.NV(1916);
            discLookup.VV = TH.NV(1957);
            discLookup.ClientVersion = TH.NV(1982);
            discLookup.SetProtocol(TH.NV(1989));
            this.ScanCompleted += ShowTracks;
        }

        /// <summary>
        /// Raised from the scan thread and invoked without a null check, so it relies on the
        /// constructor's subscription.
        /// </summary>
        internal event ScanCompletedHandler ScanCompleted;

        public List<PlaylistHolder> SelectedTracks
        {
            get
            {
                return selectedTracks;
            }
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            this.FillDriveList();
        }

        /// <summary>
        /// When drives exist and none is selected, selecting index 0 raises SelectedIndexChanged,
        /// which starts the first scan; when there are no drives, no scan starts.
        /// </summary>
        private void FillDriveList()
        {
            driveComboBox.Items.Clear();
            char[] driveLetters = CdDrive.GetDriveLetters();
            CdDriveItem drive;
            foreach (char driveLetter in driveLetters)
            {
                drive = new CdDriveItem(driveLetter);
                driveComboBox.Items.Add(drive);
            }
            if (driveComboBox.Items.Count > 0)
            {
                if (driveComboBox.SelectedIndex < 0)
                {
                    driveComboBox.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Returns true only when the drive opened and a scan thread was started; otherwise
        /// ShowTracks runs at once with no disc info.
        /// </summary>
        private bool StartScan()
        {
            bool started = false;
            // Cleared first so that a failed or cancelled scan never shows the previous disc's
            // details.
            discInfo = null;
            if (OpenDrive())
            {
                if (scanThread != null)
                {
                    if (scanThread.IsAlive)
                    {
                        // Waits up to 250 ms for the old thread. On .NET Framework the abort
                        // exception is raised again after its empty catch block, so an aborted
                        // scan does not reach ScanCompleted.
                        scanThread.Abort();
                        scanThread.Join(250);
                    }
                }
                scanThread = new Thread(new ThreadStart(this.ScanDisc));
                scanThread.Start();
                started = true;
            }
            else
            {
                ShowTracks();
            }
            return started;
        }

        /// <summary>
        /// Each stage runs only if the one before it succeeded, and errors appear as message boxes
        /// raised from this worker thread. Every run that is not aborted raises ScanCompleted, even
        /// after a failure, so the list is refreshed with file names at least.
        /// </summary>
        private void ScanDisc()
        {
            bool succeeded = true;
            string discId;
            DiscEntry discEntry;
            string result;
            QueryResultCollection queryResults = null;
            try
            {
                discId = string.Empty;
                try
                {
                    // If this throws, discId stays empty and the lookup is skipped.
                    discId = cdDrive.GetDiscId();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format(Resources.CD_DRIVE_NOT_READY + TH.NV(1423), ex.Message));
                    succeeded = false;
                }
                discEntry = null;
                result = string.Empty;
                if (succeeded)
                {
                    try
                    {
                        // Query fills discEntry and queryResults by ref. A null discEntry with no
                        // exception skips the read, so discInfo stays null.
                        result = discLookup.Query(discId, ref discEntry, ref queryResults);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(string.Format(Resources.CD_UNABLE_TO_GET_INFO + TH.NV(1423), ex.Message));
                        succeeded = false;
                    }
                }
                if (succeeded && discEntry != null)
                {
                    // Read fills discInfo by ref. Any result other than TH.NV(1432) is shown to
                    // the user after the TH.NV(1439) prefix.
                    result = discLookup.Read(discEntry, ref discInfo);
                    if (result != TH.NV(1432))
                    {
                        MessageBox.Show(TH.NV(1439) + result);
                        succeeded = false;
                    }
                    else
                    {
                        succeeded = true;
                    }
                }
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (ThreadAbortException)
            {
            }
            ScanCompleted.Invoke();
        }

        /// <summary>
        /// When called off the UI thread, this method posts itself with BeginInvoke and returns, so
        /// the controls are only touched on the UI thread and the scan thread does not block.
        /// </summary>
        private void ShowTracks()
        {
            ScanCompletedHandler handler;
            if (this.InvokeRequired)
            {
                handler = new ScanCompletedHandler(ShowTracks);
                this.BeginInvoke(handler);
                return;
            }
            trackListView.Items.Clear();
            CdDriveItem drive = driveComboBox.SelectedItem as CdDriveItem;
            // The folder listed is the drive letter followed by TH.NV(1510).
            AddTracks(drive.DriveLetter + TH.NV(1510), discInfo);
            ShowDiscInfo(discInfo);
        }

        /// <summary>
        /// Lists nothing when the path is missing or holds no entry.
        /// </summary>
        private void AddTracks(string path, DiscInfo disc)
        {
            if (System.IO.Directory.Exists(path))
            {
                string[] entries = System.IO.Directory.GetFileSystemEntries(path);
                if (entries.GetLength(0) > 0)
                {
                    // index counts only the items actually added, so an entry without an extension
                    // does not shift the numbering. For example, if a skipped entry comes first,
                    // the next file still gets index 0 and track number 1.
                    int index = 0;
                    ListViewItem item;
                    foreach (string entry in entries)
                    {
                        item = this.CreateTrackItem(entry, index, disc);
                        if (item != null)
                        {
                            trackListView.Items.Add(item);
                            index++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for entries without an extension, and AddTracks skips them. The title falls
        /// back to the file name when there is no disc info, when the index is past the disc's
        /// track count, or when the track is null.
        /// </summary>
        private ListViewItem CreateTrackItem(string path, int index, DiscInfo disc)
        {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(path);
            string fileName = System.IO.Path.GetFileName(path);
            // One-based for display and for CDTrackIndex; for example, index 2 gives track 3.
            int trackNumber = index + 1;
            ListViewItem item = null;
            if (fileInfo.Extension.Length > 0)
            {
                string title = fileName;
                TrackInfo track;
                if (null != disc)
                {
                    if (index < disc.Tracks.Count)
                    {
                        track = disc.Tracks[index];
                        if (null != track)
                        {
                            title = track.Title;
                        }
                    }
                }
                item = new ListViewItem(title);
                item.SubItems.Add(trackNumber.ToString());
                item.SubItems.Add(fileName);
                PlaylistHolder holder = new PlaylistHolder(path);
                holder.Name = title;
                if (null != disc && !string.IsNullOrEmpty(disc.Title))
                {
                    holder.Details = TH.NV(1515) + disc.Title;
                }
                if (disc != null)
                {
                    holder.Writer = disc.Artist;
                    holder.Copyright = disc.ZV;
                }
                holder.IsCDTrack = true;
                holder.CDTrackIndex = trackNumber;

                // Reads the selected drive again for each item; if nothing is selected, CDDrive is
                // left unset.
                CdDriveItem drive = driveComboBox.SelectedItem as CdDriveItem;
                if (drive != null)
                {
                    holder.CDDrive = drive.DriveLetter;
                }
                item.Tag = holder;
            }
            return item;
        }

        /// <summary>
        /// The -2 width is replaced straight away with fixed widths. The column order (title, track
        /// number, file name) matches the subitems that CreateTrackItem adds.
        /// </summary>
        private void InitializeColumns()
        {
            trackListView.Columns.Add(TH.NV(1526), -2, HorizontalAlignment.Left);
            trackListView.Columns.Add(TH.NV(1543), -2, HorizontalAlignment.Left);
            trackListView.Columns.Add(TH.NV(1554), -2, HorizontalAlignment.Left);
            trackListView.Columns[0].Width = 200;
            trackListView.Columns[1].Width = 50;
            trackListView.Columns[2].Width = 100;
        }

        /// <summary>
        /// Returns true only after Open and IsReady both succeed and the three setup calls have
        /// run. If the combo box is empty or the drive's Info reports it is not ready, it returns
        /// false without a message. A new CdDrive is created on each successful check.
        /// </summary>
        private bool OpenDrive()
        {
            if (driveComboBox.Items.Count > 0)
            {
                CdDriveItem drive = driveComboBox.SelectedItem as CdDriveItem;
                if (drive.Info.IsReady)
                {
                    cdDrive = new CdDrive();
                    if (!cdDrive.Open(drive.DriveLetter))
                    {
                        MessageBox.Show(string.Format(Resources.CD_CANNOT_ACCESS_DRIVE + TH.NV(1423), drive.DriveLetter));
                        return false;
                    }
                    if (!cdDrive.IsReady())
                    {
                        MessageBox.Show(string.Format(Resources.CD_DRIVE_NOT_READY_CHECKIT + TH.NV(1423), drive.DriveLetter));
                        return false;
                    }
                    cdDrive.YV();
                    cdDrive.OV();
                    cdDrive.ZV();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prints four captioned lines for a disc; with no disc info, only the TH.NV(1617) text
        /// appears.
        /// </summary>
        private void ShowDiscInfo(DiscInfo disc)
        {
            infoTextBox.Clear();
            if (null != disc)
            {
                this.AppendCaption(TH.NV(1571));
                this.AppendLine(disc.Title);
                this.AppendCaption(TH.NV(1582));
                this.AppendLine(disc.Artist);
                this.AppendCaption(TH.NV(1595));
                this.AppendLine(disc.ZV);
                this.AppendCaption(TH.NV(1604));
                this.AppendLine(disc.Tracks.Count.ToString().Trim());
                return;
            }
            infoTextBox.AppendText(TH.NV(1617));
        }

        private void AppendCaption(string caption)
        {
            // Pads to at least 8 characters so that the values line up, and never cuts longer
            // captions; a 4-character string gets 4 trailing spaces.
            string text = caption + TH.NV(1644);
            string padded = text.PadRight(8, ' ');
            infoTextBox.AppendText(padded);
        }

        private void AppendLine(string text)
        {
            infoTextBox.AppendText(text + System.Environment.NewLine);
        }

        /// <summary>
        /// Every change of drive selection starts a fresh scan.
        /// </summary>
        private void OnDriveSelected(object sender, EventArgs e)
        {
            StartScan();
        }

        /// <summary>
        /// Rebuilds the list from the checked items; the button's DialogResult then closes the
        /// form.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            selectedTracks.Clear();
            foreach (ListViewItem item in trackListView.CheckedItems)
            {
                PlaylistHolder holder = item.Tag as PlaylistHolder;
                selectedTracks.Add(holder);
            }
        }

        /// <summary>
        /// Also reached through Esc, because this button is the form's CancelButton, so the caller
        /// sees an empty list.
        /// </summary>
        private void OnCancelClick(object sender, EventArgs e)
        {
            selectedTracks.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            trackListView = new ListView();
            cancelButton = new Button();
            okButton = new Button();
            driveComboBox = new ComboBox();
            driveLabel = new Label();
            infoTextBox = new RichTextBox();
            infoPanel = new Panel();
            splitContainer = new SplitContainer();
            infoPanel.SuspendLayout();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            SuspendLayout();
            trackListView.CheckBoxes = true;
            trackListView.Dock = DockStyle.Fill;
            trackListView.Location = new System.Drawing.Point(0, 0);
            trackListView.Name = TH.NV(1647);
            trackListView.Size = new System.Drawing.Size(380, 260);
            trackListView.TabIndex = 0;
            trackListView.UseCompatibleStateImageBehavior = false;
            trackListView.View = View.Details;
            cancelButton.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(526, 303);
            cancelButton.Name = TH.NV(1668);
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 2;
            cancelButton.Text = TH.NV(1687);
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new EventHandler(OnCancelClick);
            okButton.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new System.Drawing.Point(445, 303);
            okButton.Name = TH.NV(955);
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 1;
            okButton.Text = TH.NV(966);
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new EventHandler(OnOkClick);
            driveComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            driveComboBox.FormattingEnabled = true;
            driveComboBox.Location = new System.Drawing.Point(72, 10);
            driveComboBox.Name = TH.NV(1700);
            driveComboBox.Size = new System.Drawing.Size(151, 21);
            driveComboBox.TabIndex = 0;
            driveComboBox.SelectedIndexChanged += new EventHandler(OnDriveSelected);
            driveLabel.AutoSize = true;
            driveLabel.Location = new System.Drawing.Point(13, 14);
            driveLabel.Name = TH.NV(1731);
            driveLabel.Size = new System.Drawing.Size(53, 13);
            driveLabel.TabIndex = 4;
            driveLabel.Text = TH.NV(1756);
            infoTextBox.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            infoTextBox.BackColor = System.Drawing.Color.LemonChiffon;
            infoTextBox.BorderStyle = BorderStyle.None;
            infoTextBox.Font = new System.Drawing.Font(TH.NV(1775), 7.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            infoTextBox.Location = new System.Drawing.Point(9, 9);
            infoTextBox.Name = TH.NV(1798);
            infoTextBox.ReadOnly = true;
            infoTextBox.Size = new System.Drawing.Size(178, 238);
            infoTextBox.TabIndex = 0;
            infoTextBox.Text = "";
            infoPanel.BackColor = System.Drawing.Color.LemonChiffon;
            infoPanel.BorderStyle = BorderStyle.FixedSingle;
            infoPanel.Controls.Add(infoTextBox);
            infoPanel.Dock = DockStyle.Fill;
            infoPanel.Location = new System.Drawing.Point(0, 0);
            infoPanel.Name = TH.NV(1813);
            infoPanel.Size = new System.Drawing.Size(199, 260);
            infoPanel.TabIndex = 6;
            splitContainer.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            splitContainer.IsSplitterFixed = true;
            splitContainer.Location = new System.Drawing.Point(16, 37);
            splitContainer.Name = TH.NV(1832);
            splitContainer.Panel1.Controls.Add(trackListView);
            splitContainer.Panel2.Controls.Add(infoPanel);
            splitContainer.Size = new System.Drawing.Size(585, 260);
            splitContainer.SplitterDistance = 380;
            splitContainer.SplitterWidth = 6;
            splitContainer.TabIndex = 7;
            AcceptButton = okButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(613, 338);
            Controls.Add(splitContainer);
            Controls.Add(driveLabel);
            Controls.Add(driveComboBox);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(500, 320);
            Name = TH.NV(1863);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = TH.NV(1888);
            Load += new EventHandler(OnFormLoad);
            infoPanel.ResumeLayout(false);
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            splitContainer.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
