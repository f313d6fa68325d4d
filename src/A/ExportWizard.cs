/*
 * Runs a four-page export wizard that renders the user's checked playlists to audio files. The
 * playlist page lists every playlist not marked offline, and the settings page picks an output
 * folder, file type and codec, storing each choice in ConfigSettings. Entering the process page
 * turns the checked playlists into ExportJob entries with unique destination paths, then starts a
 * worker thread that renders them one by one. Progress and completion arrive off the UI thread and
 * are posted back with BeginInvoke, while renderJobs, currentJob and abortRequested are shared
 * between the two threads. The report page then lists each job's outcome, and FileFormatHolder
 * supplies the file-type combo box entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Xml.Serialization;

using ZalriDor.TimeMorph;
using ZalriDor.TimeMorph.Audio;

namespace A
{
    public sealed partial class ExportWizard : System.Windows.Forms.Form
    {
        #region Private Members

        private IContainer components;
        /// <summary>
        /// Set true after the first LoadFileTypes; together with hasStereo it decides whether
        /// entering the settings page refills the file-type list.
        /// </summary>
        private bool fileTypesLoaded;
        /// <summary>
        /// Whether any checked playlist had exactly two channels when the settings page was last
        /// entered; it changes the codec names shown for two file types and picks the channel mode
        /// of a merged run.
        /// </summary>
        private bool hasStereo;

        /// <summary>
        /// Rebuilt as a new list on each entry to the process page, in the order of the checked
        /// playlists; the worker thread, progress updates and report page all read it, and
        /// currentJob indexes it.
        /// </summary>
        private List<ExportJob> renderJobs;
        private string outputFolder;
        private Renderer renderer;
        private Thread renderThread;
        /// <summary>
        /// Raised on the UI thread when the form closes or the process page is re-entered; the
        /// worker checks it before each job and before announcing completion, and it is cleared
        /// only after the old worker has been joined.
        /// </summary>
        private bool abortRequested;
        /// <summary>
        /// Index of the job now rendering: reset to 0 before each run, advanced by OnJobFinished
        /// and used by UpdateProgress to weight the total percentage.
        /// </summary>
        private int currentJob;

        /// <summary>
        /// Both flags are raised while a combo box is being refilled in code, so its
        /// selection-changed handler does not overwrite the stored setting with an intermediate
        /// choice.
        /// </summary>
        private bool loadingFileTypes;
        private bool loadingCodecs;
        
        /// <summary>
        /// Destination paths already handed out in the current run, so GetDestinationFile does not
        /// give two jobs the same name before either file exists on disk; cleared on each entry to
        /// the process page.
        /// </summary>
        private List<string> reservedFiles;

        private delegate void RenderFinishedHandler(bool error, string message);
        private RenderFinishedHandler renderFinished;

        private Wizard wizard;
        
        private WizardPage page1, page2, page3, page4;
        private Panel headerPanel1;
        private Label headerLabel1;
        private Panel headerPanel2;
        private Label headerLabel2;
        private Panel headerPanel3;
        private Label headerLabel3;
        private Panel headerPanel4;
        private Label headerLabel4;
        private PictureBox headerPicture1;
        private PictureBox headerPicture2;
        private PictureBox headerPicture3;
        private PictureBox headerPicture4;
        private Label infoLabel1;
        private Label infoLabel2;

        private Label infoLabel3;
        private Label infoLabel4;
        private GroupBox progressGroupBox;
        private Label totalProgressLabel;
        private ProgressBar totalProgressBar;
        private ListView playlistListView;
        private Button openFolderButton;
        private WizardPage settingsPage;
        private Panel settingsHeaderPanel;
        private Label settingsHeaderLabel;
        private PictureBox settingsHeaderPicture;
        private Label descriptionLabel;
        private GroupBox outputGroupBox;
        private Button browseButton;
        private TextBox outputFolderTextBox;
        private Label folderLabel;
        private Label fileTypeLabel;
        private Label codecLabel;
        private ComboBox codecComboBox;
        private ComboBox fileTypeComboBox;
        private CheckBox mergeCheckBox;
        private FolderBrowserDialog folderBrowserDialog;
        private CheckBox selectAllCheckBox;
        private ListView reportListView;
        private ListViewEx progressListView;
        private Label currentFileLabel;

        #endregion

        #region Event Handling

        /// <summary>
        /// Adds and removes handlers without a lock. Each pass combines with the value just read,
        /// and CompareExchange stores the result only if the field still holds that value,
        /// returning what it found. If another thread changed the field in between, the returned
        /// delegate differs from oldHandler and the loop retries with it, so a concurrent change is
        /// not lost.
        /// </summary>
        private event RenderFinishedHandler RenderFinished
        {
            add
            {
                RenderFinishedHandler oldHandler;
                RenderFinishedHandler newHandler = renderFinished;
                do
                {
                    oldHandler = newHandler;
                    RenderFinishedHandler combinedHandler = (RenderFinishedHandler)System.Delegate.Combine(oldHandler, value);
                    newHandler = System.Threading.Interlocked.CompareExchange<RenderFinishedHandler>(
                        ref renderFinished, combinedHandler, oldHandler);
                } while (newHandler != oldHandler);
            }
            remove
            {
                RenderFinishedHandler oldHandler;
                RenderFinishedHandler newHandler = renderFinished;
                do
                {
                    oldHandler = newHandler;
                    RenderFinishedHandler removedHandler = (RenderFinishedHandler)System.Delegate.Remove(oldHandler, value);
                    newHandler = System.Threading.Interlocked.CompareExchange<RenderFinishedHandler>(
                        ref renderFinished, removedHandler, oldHandler);
                } while (newHandler != oldHandler);
            }
        }

        /// <summary>
        /// Invokes every subscriber on the calling thread, which is the worker when called from
        /// RenderThreadProc, so handlers that touch controls must marshal themselves as
        /// OnAllFinished does.
        /// </summary>
        private void OnRenderFinished(bool error, string message)
        {
            if (renderFinished != null)
                renderFinished.Invoke(error, message);
        }

        #endregion

        #region Form Loading

        /// <summary>
        /// Columns are added before the rows that fill them. An empty stored render folder falls
        /// back to the user's Personal folder and is saved back, so the text box starts with a
        /// folder on first use.
        /// </summary>
        private void HQ_Load(object sender, EventArgs e)
        {
            SetupPlaylistColumns();
            LoadPlaylists();

            if (string.IsNullOrEmpty(ConfigSettings.Instance.RenderFolder))
            {
                ConfigSettings.Instance.RenderFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            outputFolderTextBox.Text = ConfigSettings.Instance.RenderFolder;
        }

        /// <summary>
        /// Adds two columns, 200 and 100 pixels wide, which LoadPlaylists fills with each
        /// playlist's name and file name.
        /// </summary>
        private void SetupPlaylistColumns()
        {
            ColumnHeader column0 = new ColumnHeader();
            
            column0.Name = TH.NV(2325);
            column0.Text = TH.NV(2338); 
            column0.Width = 200;
 
            int nameIndex = playlistListView.Columns.Add(column0);

            ColumnHeader column1 = new ColumnHeader();

            column1.Name = TH.NV(2325);
            column1.Text = TH.NV(2347); 
            column1.Width = 100;

            int fileIndex = playlistListView.Columns.Add(column1);
        }

        /// <summary>
        /// Offline playlists are left out, so they cannot be chosen for export. Each row keeps its
        /// PlaylistHolder in Tag, which HasStereoPlaylist and ProcessPage_Enter read back, and
        /// every row starts checked.
        /// </summary>
        private void LoadPlaylists()
        {
            foreach (PlaylistHolder ph in BufferedFile.GetBF.PlayFiles)
            {
                if (!ph.Offline)
                {
                    ListViewItem item = new ListViewItem(ph.Name);

                    ListViewItem.ListViewSubItem fileItem = new ListViewItem.ListViewSubItem();

                    fileItem.Text = ph.Filename;

                    ListViewItem.ListViewSubItem itemFile = item.SubItems.Add(fileItem);

                    item.Tag = ph;

                    item.Checked = true;

                    ListViewItem addedItem = playlistListView.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Copies the box's state onto every row; each change raises playlistListView_ItemChecked,
        /// which re-evaluates the Next button.
        /// </summary>
        private void selectAllCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            foreach (ListViewItem item in playlistListView.Items)
            {
                item.Checked = selectAllCheckBox.Checked;
            }
        }

        #endregion

        #region Form Closing Event

        /// <summary>
        /// While a render is running the user must confirm. No cancels the close; Yes asks the
        /// renderer to stop through AbortThread, sets abortRequested so the worker starts no
        /// further job and raises no finished event, then blocks until the worker exits. The
        /// progress and finish handlers post with BeginInvoke, which returns without waiting, so
        /// they do not wait on this blocked thread.
        /// </summary>
        private void HQ_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (renderThread != null && renderThread.IsAlive)
            {
                if (DialogResult.No == MessageBox.Show(Resources.ABORT_RENDER_MESSAGE, Resources.ABORT_RENDER_CAPTION, MessageBoxButtons.YesNo))
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    renderer.AbortThread = true;
                    abortRequested = true;
                    renderThread.Join();
                }
            }
        }

        #endregion

        #region Settings - Audio

        /// <summary>
        /// File types are refilled on the first visit and whenever the stereo state of the checked
        /// playlists has changed since the last visit, because LoadCodecs, reached through the
        /// selection change, names codecs differently for stereo. Example: the page is first seen
        /// with only mono playlists checked, then a two-channel one is checked; hasStereo goes from
        /// false to true and both lists are rebuilt.
        /// </summary>
        private void SettingsPage_Enter(object sender, WizardPageEventArgs e)
        {
            if (!fileTypesLoaded || hasStereo != HasStereoPlaylist())
            {
                hasStereo = HasStereoPlaylist();
                LoadFileTypes();
            }
        }

        private void AudioSettings_Changed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Stops at the first checked playlist with exactly two channels; rows whose Tag is not a
        /// PlaylistHolder are skipped, and with nothing checked the result is false.
        /// </summary>
        private bool HasStereoPlaylist()
        {
            bool stereo = false;

            foreach (ListViewItem item in playlistListView.CheckedItems)
            {
                PlaylistHolder p = item.Tag as PlaylistHolder;
                if (p != null)
                {
                    if (p.Channels == 2)
                    {
                        stereo = true;
                        break;
                    }
                }
            }

            return stereo;
        }

        /// <summary>
        /// Offers three file types and reselects the one stored in RenderFormatType, or the first
        /// when the stored value is none of the three. The flag is raised before any selection is
        /// made because setting the selection raises fileTypeComboBox_SelectedIndexChanged; that
        /// handler still reloads codecs but leaves the stored type untouched while the flag is up.
        /// </summary>
        private void LoadFileTypes()
        {
            loadingFileTypes = true;
            fileTypeComboBox.Items.Clear();

            int firstIndex = fileTypeComboBox.Items.Add(new FileFormatHolder(RenderFileType.YV, TH.NV(2356))); 
            int secondIndex = fileTypeComboBox.Items.Add(new FileFormatHolder(RenderFileType.ZV, TH.NV(2377)));
            int thirdIndex = fileTypeComboBox.Items.Add(new FileFormatHolder(RenderFileType.VV, TH.NV(2416))); 
            RenderFileType fileType = (RenderFileType)ConfigSettings.Instance.RenderFormatType;
            foreach (FileFormatHolder holder in fileTypeComboBox.Items)
            {
                if (holder.FileType == fileType)
                {
                    fileTypeComboBox.SelectedItem = holder;
                    break;
                }
            }

            if (fileTypeComboBox.SelectedIndex < 0)
            {
                fileTypeComboBox.SelectedIndex = 0;
            }

            loadingFileTypes = false;
            fileTypesLoaded = true;
        }

        /// <summary>
        /// Codecs are reloaded for every change, including those made while LoadFileTypes runs, but
        /// only a change made outside that load is stored as the new RenderFormatType.
        /// </summary>
        private void fileTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadCodecs();

            if (!loadingFileTypes)
            {
                FileFormatHolder holder = fileTypeComboBox.SelectedItem as FileFormatHolder;
                ConfigSettings.Instance.RenderFormatType = (int)(holder.FileType);
            }
        }

        /// <summary>
        /// Lists the encoder's codecs for the selected type, passing the type's integer value as
        /// the filter. For two of the types, when a stereo playlist is checked, each name gets two
        /// text substitutions before display. The stored RenderFormatString is compared with the
        /// displayed name, which is also what codecComboBox_SelectedIndexChanged stores, so a
        /// choice made in stereo mode matches only while stereo mode holds; if several names match,
        /// the last one stays selected.
        /// </summary>
        private void LoadCodecs()
        {
            loadingCodecs = true;
            codecComboBox.Items.Clear();

            FileFormatHolder holder = fileTypeComboBox.SelectedItem as FileFormatHolder;
            if (holder != null)
            {
                int filter = (int)(holder.FileType);
                List<Codec> codec = AudioEncoder.GetCodecs(filter);
                string codecName = ConfigSettings.Instance.RenderFormatString;
                foreach (Codec netCodec in codec)
                {
                    Codec codecInfo = netCodec;
                    string name = codecInfo.Name;
                    if (holder.FileType == RenderFileType.YV || holder.FileType == RenderFileType.VV)
                    {
                        if (hasStereo)
                        {
                            name = name.Replace(TH.NV(2437), TH.NV(2446));
                            name = name.Replace(TH.NV(2459), TH.NV(2468));
                        }
                    }
                    int codecIndex = codecComboBox.Items.Add(name);
                    if (name == codecName)
                    {
                        codecComboBox.SelectedIndex = codecComboBox.Items.Count - 1;
                    }
                }

                // When no name matches the stored codec, the first codec is chosen; an empty codec
                // list leaves nothing selected.
                if (codecComboBox.SelectedIndex < 0 && codecComboBox.Items.Count > 0)
                {
                    codecComboBox.SelectedIndex = 0;
                }
            }

            loadingCodecs = false;
        }

        /// <summary>
        /// Stores the displayed codec name, in the form LoadCodecs later compares against, but only
        /// for a user's choice, not for selections LoadCodecs makes while filling the list.
        /// </summary>
        private void codecComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loadingCodecs)
            {
                ConfigSettings.Instance.RenderFormatString = (string)codecComboBox.SelectedItem;
            }
        }

        #endregion

        #region Settings - Output

        private void OutputSettings_Changed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Next stays enabled only while at least one playlist is checked, which keeps an empty job
        /// list from being started from this page.
        /// </summary>
        private void playlistListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            wizard.NextEnabled = false;

            if (playlistListView.CheckedItems.Count > 0)
            {
                wizard.NextEnabled = true;
            }
        }

        /// <summary>
        /// The dialog opens at the stored render folder when there is one; only an OK result
        /// updates the text box and the stored folder, and Cancel leaves both as they were.
        /// </summary>
        private void browseButton_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ConfigSettings.Instance.RenderFolder))
            {
                folderBrowserDialog.SelectedPath = ConfigSettings.Instance.RenderFolder;
            }

            if (DialogResult.OK == folderBrowserDialog.ShowDialog(this))
            {
                outputFolderTextBox.Text = folderBrowserDialog.SelectedPath;
                ConfigSettings.Instance.RenderFolder = outputFolderTextBox.Text;
            }
        }

        private void OutputPage_Enter(object sender, WizardPageEventArgs e)
        {
        }

        #endregion

        #region Process Tab

        /// <summary>
        /// reservedFiles is cleared on every entry, so paths reserved by an earlier run are free
        /// again unless their files now exist on disk. outputFolder is read from the text box here,
        /// so a typed path is used for the run even though only browseButton_Click stores a folder
        /// in settings.
        /// </summary>
        private void ProcessPage_Enter(object sender, EventArgs e)
        {
            reservedFiles.Clear();
            if (outputFolderTextBox.Text == string.Empty)
            {
                wizard.GoToPage(settingsPage);
                DialogResult res = MessageBox.Show(Resources.CHOOSE_EXPORT_DIR);
                return;
            }

            wizard.BackEnabled = false;
            wizard.NextEnabled = false;
            outputFolder = outputFolderTextBox.Text;
            // A render still running from an earlier entry is asked to stop and waited on until it
            // ends, before the job list and counter are set anew, so its last job finishes in its
            // own list.
            if (renderThread != null)
            {
                if (renderThread.IsAlive)
                {
                    abortRequested = true;
                    renderer.AbortThread = true;

                    renderThread.Join();
                    renderThread = null;
                } 
            }

            renderJobs = new List<ExportJob>();

            // Defaults for separate files; a merged run overrides the flag and picks one of two
            // channel modes from hasStereo.
            renderer.MergeFile = false;
            renderer.ChannelMode = ChannelMode.NV;

            FileFormatHolder type = fileTypeComboBox.SelectedItem as FileFormatHolder;
            string codec = (string)codecComboBox.SelectedItem;
            string mergeFile = string.Empty;

            if (mergeCheckBox.Checked)
            {
                renderer.MergeFile = true;

                // All jobs of a merged run share one destination, named from a fixed base through
                // GetDestinationFile and reserved like any per-playlist path.
                string mergefileStr = TH.NV(2481); 
                mergeFile = GetDestinationFile(mergefileStr, type.FileType);
                reservedFiles.Add(mergeFile);

                if (hasStereo)
                {
                    renderer.ChannelMode = ChannelMode.YV;
                }
                else
                {
                    renderer.ChannelMode = ChannelMode.VV;
                }
            }

            // Jobs follow the order of CheckedItems, which is also the order RenderThreadProc
            // renders them in, SetupProgressList shows them in and OnJobFinished counts them in.
            foreach (ListViewItem item in playlistListView.CheckedItems)
            {
                ExportJob job = new ExportJob();
                job.Holder = (PlaylistHolder)item.Tag;
                job.RenderType = type.FileType;
                job.RenderString = codec;

                if (!mergeCheckBox.Checked)
                {
                    // Reserving each path at once makes GetDestinationFile skip it for the next
                    // playlist. Example: two checked playlists whose files are both named take.x
                    // in different folders get counters 1 and 2 when neither output exists yet.
                    job.DestinationFile = GetDestinationFile(job.Holder.Filepath, type.FileType);
                    reservedFiles.Add(job.DestinationFile);
                }
                else
                {
                    job.DestinationFile = mergeFile;
                }

                job.Completed = false;
                renderJobs.Add(job);
            }

            // Must follow the job list, since it builds one row per job.
            SetupProgressList();

            currentJob = 0;

            // Both abort flags are cleared only after any earlier worker has been joined and just
            // before the new one starts; left set, the new worker would stop before its first job.
            abortRequested = false;
            renderer.AbortThread = false;
            renderThread = new Thread(RenderThreadProc);
            renderThread.Start();
        }

        /// <summary>
        /// Rebuilds the three columns and adds one row per job with the playlist file name, the
        /// destination file name and a progress bar placed in the third column of that row. Each
        /// bar is named with a fixed prefix plus the destination file name, or, in a merged run
        /// where every job shares one destination, the source file name; UpdateProgress derives the
        /// same key from its arguments to find the bar in progressListView.Controls.
        /// </summary>
        private void SetupProgressList()
        {
            progressListView.Items.Clear();
            progressListView.Columns.Clear();

            ColumnHeader column0 = new ColumnHeader();

            column0.Name = TH.NV(2524);
            column0.Text = TH.NV(2565);
            column0.Width = 144;

            int sourceIndex = progressListView.Columns.Add(column0);

            ColumnHeader column1 = new ColumnHeader();

            column1.Name = TH.NV(2588);
            column1.Text = TH.NV(2617);
            column1.Width = 144;

            int destinationIndex = progressListView.Columns.Add(column1);

            ColumnHeader column2 = new ColumnHeader();

            column2.Name = TH.NV(2640);
            column2.Text = TH.NV(2673);
            column2.Width = 100;

            int progressIndex = progressListView.Columns.Add(column2);

            int row = 0;
            foreach (ExportJob item in renderJobs)
            {
                ListViewItem litem = new ListViewItem();
                litem.Text = item.Holder.Filename;

                FileInfo fileOri = new FileInfo(item.Holder.Filepath);

                ListViewItem.ListViewSubItem fileItem = new ListViewItem.ListViewSubItem();

                FileInfo fileDest = new FileInfo(item.DestinationFile);
                fileItem.Text = fileDest.Name;

                litem.SubItems.Add(fileItem);

                ListViewItem addedItem = progressListView.Items.Add(litem);

                ProgressBar proObj = new ProgressBar();

                if (mergeCheckBox.Checked)
                {
                    proObj.Name = TH.NV(2690) + fileOri.Name; 
                }
                else
                {
                    proObj.Name = TH.NV(2690) + fileDest.Name;  
                }
                proObj.Maximum = 100;
                proObj.Minimum = 0;
                proObj.Value = 0;
                proObj.Width = 100;
                proObj.Height = 14;
                proObj.Top = 5;
                proObj.Left = 0;

                progressListView.AddControlToSubItem(proObj, 2, row, DockStyle.None);

                row++;
            }
        }

        /// <summary>
        /// Returns a path in outputFolder that neither exists on disk nor is in reservedFiles,
        /// built from the source file name without its extension, a fixed suffix, a counter from 1
        /// and the extension for the file type. Example: for source take.x, if the name with
        /// counter 1 already exists on disk, the one with counter 2 is returned. The path is only
        /// chosen, not created or reserved; callers add it to reservedFiles.
        /// </summary>
        private string GetDestinationFile(string sourceFile, RenderFileType fileType)
        {
            string destination = outputFolder;

            FileInfo finfo = new FileInfo(sourceFile);

            string initialName = finfo.Name;
            string extension = finfo.Extension;
            // A name without an extension is used whole.
            string fileName = extension.Length == 0 ? initialName : initialName.Replace(extension, string.Empty);

            string baseName = fileName + TH.NV(2695); 

            string result = string.Empty;
            bool found = false;

            string newExtension = GetExtension(fileType);

            int counter = 1;

            while (!found)
            {
                string candidateName = baseName + counter + newExtension;
                string candidatePath = Path.Combine(outputFolder, candidateName);
                if (!File.Exists(candidatePath) && !reservedFiles.Contains(candidatePath))
                {
                    result = candidatePath;
                    found = true;
                }
                else
                {
                    counter++;
                }
            }

            destination = result;

            return destination;
        }

        /// <summary>
        /// Maps each of the five file types to its extension; any other value returns an empty
        /// string, giving a destination name with no extension.
        /// </summary>
        private string GetExtension(RenderFileType fileType)
        {
            string extension = string.Empty;

            switch (fileType)
            {
                case RenderFileType.YV:
                    extension = TH.NV(2712); 
                    break;
                case RenderFileType.VV:
                    extension = TH.NV(2721);
                    break;
                case RenderFileType.NV:
                    extension = TH.NV(2730);
                    break;
                case RenderFileType.ZV:
                    extension = TH.NV(2739);
                    break;
                case RenderFileType.IV:
                    extension = TH.NV(2748);
                    break;
            }

            return extension;
        }

        /// <summary>
        /// Runs on the worker thread. Before each save the shared renderer gets that playlist's
        /// time, pitch and formant shifts and its smart-time envelope, so one playlist's settings
        /// replace the previous one's. The abort flag is checked only between jobs, so a stop
        /// request ends the loop once the current Save returns.
        /// </summary>
        private void RenderThreadProc()
        {
            foreach (ExportJob job in renderJobs)
            {
                if (abortRequested)
                {
                    break;
                }

                PlaylistHolder ph = job.Holder;
                renderer.SetShifts(ph.TimeShift, ph.PitchShift, ph.FormantCorrection);
                renderer.SetEnvelope(ph.SmartTime, ph.SmartTimeStrength);
                renderer.Save(ph, job.DestinationFile, job.RenderType, job.RenderString);
            }

            // Reached whether the loop ran to the end or stopped early.
            renderer.Release();

            // A stopped render moves the wizard on no more: the form is closing, or a new render
            // has taken the page.
            if (!abortRequested)
                OnRenderFinished(false, string.Empty);
        }

        /// <summary>
        /// Called with the current file's percentage; off the UI thread it re-posts itself with
        /// BeginInvoke, so the caller does not wait for the UI.
        /// </summary>
        private void UpdateProgress(int progress, string sourceFile, string destinationFile)
        {
            if (this.InvokeRequired)
            {
                FileProgressHandler handler = new FileProgressHandler(UpdateProgress);
                System.IAsyncResult asyncResult = this.BeginInvoke(handler, new object[] { progress, sourceFile, destinationFile });
                return;
            }

            // In a merged run the bar is keyed by the source file name, matching
            // SetupProgressList.
            string mergeFile = destinationFile;
            if (mergeCheckBox.Checked)
            {
                mergeFile = sourceFile;
            }

            FileInfo finfo = new FileInfo(mergeFile);

            string proName = TH.NV(2690) + finfo.Name; 

            ProgressBar bar = progressListView.Controls[proName] as ProgressBar;
            // Values outside 0 to 100 are clamped, since ProgressBar rejects a Value outside its
            // range.
            if (bar != null) bar.Value = Math.Min(100, Math.Max(0, progress));

            // Finished jobs count 100/n each and the current one progress/n. Example: 4 jobs,
            // currentJob 1, progress 50 gives 12.5 + 25 = 37.5, truncated to 37 and clamped to 0
            // to 100.
            float base0 = 1.0f / renderJobs.Count * progress;
            float base1 = currentJob * 100.0f / renderJobs.Count;
            int totalPercent = Math.Min(100, Math.Max(0, (int)(base0 + base1)));

            totalProgressBar.Value = totalPercent;
            
            currentFileLabel.Text = TH.NV(2757) + finfo.Name; 
            totalProgressLabel.Text = TH.NV(2790) + totalPercent + TH.NV(2815); 
        }

        /// <summary>
        /// Records the outcome of the job at currentJob, then moves to the next, so it must be
        /// called once per job in render order; a call after the last job indexes past the list and
        /// throws.
        /// </summary>
        private void OnJobFinished(bool error, string message)
        {
            ExportJob job = renderJobs[currentJob];

            if (!error)
            {
                job.Completed = true;
            }
            else
            {
                job.ErrorMessage = message;
            }

            currentJob++;
        }

        /// <summary>
        /// Re-posts itself to the UI thread when needed, then moves the wizard on from the process
        /// page.
        /// </summary>
        private void OnAllFinished(bool error, string message)
        {
            if (this.InvokeRequired)
            {
                RenderFinishedHandler handler = new RenderFinishedHandler(OnAllFinished);
                System.IAsyncResult asyncResult = this.BeginInvoke(handler, new object[] { error, message });
                return;
            }

            wizard.Next();
        }

        #endregion

        #region Report Tab

        /// <summary>
        /// Back is disabled because stepping back into the process page would start a new run.
        /// Columns are rebuilt on each entry, with one row per job showing playlist name, full
        /// destination path and status. A completed job shows a fixed text, any other its
        /// ErrorMessage, which is unset for a job that recorded no error, such as one skipped after
        /// an abort. In a merged run every row shows the same path.
        /// </summary>
        private void ReportPage_Enter(object sender, EventArgs e)
        {
            wizard.BackEnabled = false;
            wizard.NextEnabled = true;

            reportListView.Columns.Clear();
            reportListView.Items.Clear();

            ColumnHeader column0 = new ColumnHeader();

            column0.Name = TH.NV(2836);
            column0.Text = TH.NV(2338); 
            column0.Width = 100;

            int nameIndex = reportListView.Columns.Add(column0);

            ColumnHeader column1 = new ColumnHeader();

            column1.Name = TH.NV(2861);
            column1.Text = TH.NV(2886);
            column1.Width = 210;

            int fileIndex = reportListView.Columns.Add(column1);

            ColumnHeader column2 = new ColumnHeader();

            column2.Name = TH.NV(2917);
            column2.Text = TH.NV(2946);
            column2.Width = 80;

            int statusIndex = reportListView.Columns.Add(column2);

            foreach (ExportJob item in renderJobs)
            {
                ListViewItem litem = new ListViewItem();

                litem.Text = item.Holder.Name;

                ListViewItem.ListViewSubItem fileItem = new ListViewItem.ListViewSubItem();
                fileItem.Text = item.DestinationFile;

                ListViewItem.ListViewSubItem addedFileItem = litem.SubItems.Add(fileItem);

                ListViewItem.ListViewSubItem statusItem = new ListViewItem.ListViewSubItem();
                if (item.Completed)
                {
                    statusItem.Text = TH.NV(2959); 
                }
                else
                {
                    statusItem.Text = item.ErrorMessage;
                }

                ListViewItem.ListViewSubItem addedStatusItem = litem.SubItems.Add(statusItem);

                ListViewItem addedItem = reportListView.Items.Add(litem);
            }
        }

        /// <summary>
        /// outputFolder is set only on entering the process page, from the text box; Process.Start
        /// with a folder path opens it through the shell.
        /// </summary>
        private void openFolderButton_Click(object sender, EventArgs e)
        {
            Process process = Process.Start(outputFolder);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Disposes the designer container only when disposing is true, then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}

namespace ZalriDor.TimeMorph.Audio
{
    /// <summary>
    /// Pairs a render file type with the text shown for it; the combo box displays items through
    /// ToString, so FileTypeDisplay is what the user sees while FileType is what gets stored.
    /// </summary>
    [Serializable()]
    public class FileFormatHolder
    {
        #region Constructors

        public FileFormatHolder(A.RenderFileType fileType, string fileTypeDisplay)
        {
            FileType = fileType;
            FileTypeDisplay = fileTypeDisplay;
        }

        #endregion

        #region Public methods

        public A.RenderFileType FileType
        {
            get; set;
        }

        public string FileTypeDisplay
        {
            get; set;
        }

        public override string ToString()
        {
            return FileTypeDisplay;
        }

        #endregion
    }
}
