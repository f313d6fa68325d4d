/*
 * Runs a wizard page where the user picks one audio file, sets noise-reduction strength and volume
 * level, previews a few seconds with those settings, and then analyses the file on a background
 * thread. Preview goes PreProcess → (cached clip, or a worker that loads it and raises
 * PlaylistPostprocessFinished) → _PreFinishLoadingCallback, which processes the start of the temp
 * file with a NoiseReducer and hands a pinned buffer to UpdateDispatcher for playback. Setting
 * changes restart screenTimer so the preview is rebuilt once on its tick rather than on every
 * change. Analysis starts in analyzeButton_Click, runs AnalysisThreadStart, and ends through
 * PostAnalysisCompleted; progress comes in through UpdateDispatcher events. Every handler raised
 * off the UI thread re-posts itself with BeginInvoke before touching controls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalriDor.TimeMorph;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using A;

namespace VoiceAgain
{
    public sealed partial class Playlist : Form
    {
        /// <summary>
        /// Returns whatever is in the path box, typed or chosen in the dialog.
        /// </summary>
        public string Selected
        {
            get
            {
                return fileEdit.Text;
            }
        }


        #region EVENT STUFF

        internal delegate void PostprocessFinishedCallback(PlaylistHolder holder);
        /// <summary>
        /// Raised on the preload worker thread; PreLoadFinishedCallback moves it to the UI thread.
        /// </summary>
        internal event PostprocessFinishedCallback PlaylistPostprocessFinished;

        internal delegate void PostAnalysisCallback(bool error);
        /// <summary>
        /// Raised on the analysis thread, with true when a file failed to load or a step threw.
        /// </summary>
        internal event PostAnalysisCallback PostAnalysisCompleted;

        #endregion


        #region MEMBER DATA
        /// <summary>
        /// Filled by analyzeButton_Click with exactly one path.
        /// </summary>
        private List<string> _files = new List<string>();
        private Thread _analysisThread;
        /// <summary>
        /// Integer copies of the box values, so worker threads read fields instead of controls.
        /// </summary>
        private int _noiseReduction;
        private int _audiolevel;
        /// <summary>
        /// True when volume is applied before noise reduction, taken from nrVolumeProcessButton.
        /// </summary>
        private bool _enablePreNRVolume = false;
        /// <summary>
        /// Guards against the box and track bar updating each other in a loop.
        /// </summary>
        private bool _updatingNoiseReductionStrength = false;
        private bool _updatingVolume = false;
        private bool _bypassProcessing = false;

        /// <summary>
        /// Kept as fields so Playlist_FormClosing can set Cancel on them while the analysis thread
        /// runs.
        /// </summary>
        private NoiseReducer _volumeAnalysisData;
        private NoiseReducer _NRAnalysisData;
        private Thread _processThread;

        /// <summary>
        /// Holder being previewed; ReleasePreviewHolder removes it from the cache and deletes its
        /// temp file.
        /// </summary>
        private PlaylistHolder _playlistHolder;

        private bool _enableNR = false;
        private int _numAnalysis = 0;
        /// <summary>
        /// With noise reduction on, one file gives _numFiles 2; _numAnalysis grows once per load
        /// and once more per noise-reduction pass.
        /// </summary>
        private int _numFiles = 0;


        /// <summary>
        /// Keeps the preview buffer pinned so the address given to RaisePlayBufferRequested stays
        /// valid until the next preview frees it.
        /// </summary>
        private GCHandle _pin;
        /// <summary>
        /// Reused across previews of the same holder so its analysis runs only once.
        /// </summary>
        private NoiseReducer _previewAnalysisData;

        #endregion

        #region CONTROLS
        private System.ComponentModel.IContainer components;
        private Wizard wizardButtons;
        private HeaderPanel headerBar;
        private HeaderPanel fileBar;
        private Panel filePanel;
        private Label fileTitleLabel;
        private HeaderPanel noiseBar;
        private HeaderPanel volumeBar;
        private HeaderPanel statusBar;
        private Panel noisePanel;
        private Label noiseTitleLabel;
        private Label noiseDescriptionLabel;
        private PictureBox noiseIcon;
        private PictureBox fileIcon;
        private Label fileDescriptionLabel;
        private PictureBox volumeIcon;
        private Panel volumePanel;
        private Label volumeTitleLabel;
        private GroupBox grpFile;
        private Button fileSelectButton;
        private CheckBox noiseEnable;
        private GroupBox grpNoiseReductionOptions;
        private Label nrMinLabel;
        private Label nrMaxLabel;
        private TrackBar nrAmountTrack;
        private Panel statusPanel;
        private Label nrAmountLabel;
        private NumericUpDown nrAmountBox;
        private PictureBox statusIcon;
        private Label percentLabel;
        private ProgressBar overallProgression;
        private Label statusTitleLabel;
        private Panel footerPanel;
        private Label footerLabel;
        private PictureBox footerIcon;
        private Label footerDescriptionLabel;
        private OpenFileDialog fileOpen;
        private CheckBox bypassCheck;
        private CheckBox previewCheck;
        private TextBox fileEdit;
        private GroupBox grpVolumeOptions;
        private NumericUpDown volumeAmountBox;
        private TrackBar volumeAmountTrack;
        private Label volumeAmountLabel;
        private System.Windows.Forms.Timer screenTimer;
        private RadioButton nrNoiseProcessButton;
        private RadioButton nrVolumeProcessButton;
        private Label processOrderLabel;
        private Label statusLabel;
        #endregion

        private delegate void AnalysisCb(int Progress, string Status);
        private delegate void PrAnCb(int Progress, string Status);

        public Playlist()
        {
            InitializeComponent();
            PlaylistPostprocessFinished += PreLoadFinishedCallback;
            PostAnalysisCompleted += PostAnalysis;
            UpdateDispatcher.Instance.LoadProgressChanged += AnalysisCallback;
            UpdateDispatcher.Instance.NoiseReductionProgressChanged += PrePostAnalysisCallback;
            // UpdateDispatcher is a shared instance, so the handlers are removed on close to stop
            // it calling into a closed form.
            FormClosed += delegate
            {
                UpdateDispatcher.Instance.LoadProgressChanged -= AnalysisCallback;
                UpdateDispatcher.Instance.NoiseReductionProgressChanged -= PrePostAnalysisCallback;
            };
        }
        #region FORM HANDLERS
        private void Playlist_Load(object sender, EventArgs e)
        {
        }

        // analysis

        private void analyzeButton_Click(object sender, EventArgs e)
        {
            // Both wizard buttons stay off until PostAnalysis calls Finish.
            wizardButtons.BackEnabled = false;
            wizardButtons.NextEnabled = false;

            // Drops any preview clip so the analysis below loads the file afresh.
            ReleasePreviewHolder();

            // apply all current settings

            _enableNR = noiseEnable.Checked;

            _files.Clear();
            _files.Add(fileEdit.Text);
            _numFiles = _files.Count;
            if (_enableNR)
            {
                _numFiles *= 2;
            }

            // Playlist_FormClosing waits on this thread for up to 250 ms.
            _analysisThread = new Thread(this.AnalysisThreadStart);
            _analysisThread.Start();
        }

        private void AnalysisThreadStart()
        {
            try
            {
                bool anError = false;
                foreach (string file in _files)
                {
                    // An already cached clip is removed first so its earlier processing does not
                    // carry into this run.
                    PlaylistHolder holder = BufferedFile.GetBF.FindClipWithPath(file);

                    if (holder != null)
                    {
                        // jettison all preloaded holder data so we can make a fresh start.
                        BufferedFile.GetBF.RemoveAudioClip(holder);
                    }
                    holder = new PlaylistHolder(file);

                    _volumeAnalysisData = new NoiseReducer(holder);
                    _NRAnalysisData = new NoiseReducer(holder);

                    bool timedOut = false;
                    bool success = BufferedFile.GetBF.LoadPlaylistHolder(holder, -1, out timedOut);
                    // Counts the load attempt whether or not it succeeded.
                    _numAnalysis++;
                    // A file that does not load is not analysed and leaves the clip list as it was.
                    if (!success)
                    {
                        anError = true;
                        BufferedFile.GetBF.RemoveAudioClip(holder);
                        continue;
                    }


                    // set up the holder for analysis.
                    holder.NoiseReduction = false;

                    // The two NoiseReducers apply volume and noise reduction in the order chosen
                    // with the radio buttons.
                    if (_enableNR)
                    {
                        // process volume FIRST.
                        if (_enablePreNRVolume)
                        {
                            holder.AudioVolume = _audiolevel;
                            _volumeAnalysisData.Copy(_audiolevel);
                        }

                        // NR is enabled...
                        holder.NoiseReduction = true;
                        holder.NoiseReductionStrength = _noiseReduction;
                        holder.PreNRVolume = _enablePreNRVolume;
                        _NRAnalysisData.Process(_noiseReduction);

                        if (!_enablePreNRVolume)
                        {
                            // process volume LAST.
                            holder.AudioVolume = _audiolevel;
                            NoiseReducer analysis = new NoiseReducer(holder);
                            _volumeAnalysisData.Copy(_audiolevel);
                        }

                        _numAnalysis++;
                    }
                }
                // The constructor subscribes PostAnalysis, so the wizard is finished on both the
                // success and error paths.
                if (PostAnalysisCompleted != null)
                {
                    PostAnalysisCompleted(anError);
                }
            }
            catch
            {
                // A load or process step that throws ends the analysis as an error.
                if (PostAnalysisCompleted != null)
                {
                    PostAnalysisCompleted(true);
                }
            }
        }

        /// <summary>
        /// Load progress from UpdateDispatcher, moved to the UI thread before controls are touched.
        /// </summary>
        private void AnalysisCallback(int Progress, string Status)
        {
            if (this.InvokeRequired)
            {
                AnalysisCb cb = new AnalysisCb(AnalysisCallback);
                this.BeginInvoke(cb, new object[] { Progress, Status });
                return;
            }

            int scaledProgress = Progress;

            if (noiseEnable.Checked)
            {
                // With noise reduction on, loading fills only the first tenth of the bar, e.g. 50
                // becomes 5; PrePostAnalysisCallback uses 10 to 100.
                scaledProgress = Progress / 10;
            }


            statusLabel.Text = TH.NV(6412);
            // Clamped because ProgressBar.Value throws outside 0..100.
            overallProgression.Value = Math.Max(0, Math.Min(100, scaledProgress));
            percentLabel.Text = overallProgression.Value.ToString() + TH.NV(2815);



        }

        void PrePostAnalysisCallback(int Progress, string Status)
        {
            if (this.InvokeRequired)
            {
                PrAnCb cb = new PrAnCb(PrePostAnalysisCallback);
                System.IAsyncResult res = BeginInvoke(cb, new object[] { Progress, Status });

                return;
            }

            // Maps 0..100 onto 10..100, e.g. 50 gives 0.5 × 90 + 10 = 55.
            float f_scaledProgressFloat = (float)Progress / 100.0f;
            int i_scaledProgress = (int)(f_scaledProgressFloat * 90.0f) + 10;

            statusLabel.Text = TH.NV(6453) + Status;
            overallProgression.Value = Math.Max(0, Math.Min(100, i_scaledProgress));
            percentLabel.Text = overallProgression.Value.ToString() + TH.NV(2815);
        }

        /// <summary>
        /// Stops any playback and finishes the wizard whether or not error is true.
        /// </summary>
        void PostAnalysis(bool error)
        {
            if (this.InvokeRequired)
            {
                PostAnalysisCallback cb = new PostAnalysisCallback(PostAnalysis);
                System.IAsyncResult res = this.BeginInvoke(cb, new object[] { error });
                return;
            }

            UpdateDispatcher.Instance.RaiseEndPlayRequested();
            wizardButtons.Finish();
        }

        private void Playlist_Shown(object sender, EventArgs e)
        {
            // Next is allowed only once a path is present.
            wizardButtons.NextEnabled = fileEdit.Text.Length > 0;
            wizardButtons.BackEnabled = false;
        }

        private void previewPlayButton_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog keeps the previous path.
            if (fileOpen.ShowDialog(this) == DialogResult.OK)
            {
                fileEdit.Text = fileOpen.FileName;
            }

            if (fileEdit.Text.Length > 0)
            {
                wizardButtons.NextEnabled = true;
                return;
            }
            wizardButtons.NextEnabled = false;
        }

        private void nrAmountTrack_ValueChanged(object sender, EventArgs e)
        {
            // The box handler writes the value back to the track bar under a guard, which stops
            // the loop.
            nrAmountBox.Value = nrAmountTrack.Value;
        }

        private void nrAmountBox_ValueChanged(object sender, EventArgs e)
        {
            if (!_updatingNoiseReductionStrength)
            {
                _updatingNoiseReductionStrength = true;
                nrAmountTrack.Value = (int)nrAmountBox.Value;
                _noiseReduction = (int)nrAmountBox.Value;

                // Restarting the timer means rapid changes trigger one preview rebuild after they
                // stop.
                if (previewCheck.Checked)
                {
                    screenTimer.Stop();
                    // Toggling Enabled between Stop and Start restarts the countdown from zero.
                    screenTimer.Enabled = false;
                    screenTimer.Enabled = true;
                    screenTimer.Start();
                }

                _updatingNoiseReductionStrength = false;
            }
        }

        private void previewCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (previewCheck.Checked)
            {
                // Checking starts a preview at once; unchecking stops playback.
                previewCheck.Text = TH.NV(6466);
                PreProcess();
                return;
            }
            previewCheck.Text = TH.NV(6491);
            StopPreview();
        }

        private void fileSelectButton_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A cached clip is processed at once on the UI thread; otherwise a worker loads it and the
        /// event brings the holder back here.
        /// </summary>
        void PreProcess()
        {
            _enableNR = noiseEnable.Checked;

            if (fileEdit.Text.Length > 0)
            {
                string file = fileEdit.Text;
                // firstly, is our target in the cache...
                PlaylistHolder holder = BufferedFile.GetBF.FindClipWithPath(file);
                if (holder == null)
                {
                    holder = new PlaylistHolder(file);

                    ParameterizedThreadStart s = new ParameterizedThreadStart(_PreFetchThreadStart);
                    _processThread = new Thread(s);
                    _processThread.Start(holder);
                    return;
                }
                _PreFinishLoadingCallback(holder);
            }
        }

        private void _PreFetchThreadStart(object H)
        {
            // Any exception while loading is swallowed, so that preview simply does not play.
            try
            {
                PlaylistHolder holder = H as PlaylistHolder;

                bool timedOut = false;

                bool success = BufferedFile.GetBF.LoadPlaylistHolder(holder, 5, out timedOut);
                // Raised whether or not the load succeeded; the handler then reads the holder's
                // temp file.
                PlaylistPostprocessFinished(holder);
            }
            catch { }
        }

        private void PreLoadFinishedCallback(PlaylistHolder holder)
        {
            if (this.InvokeRequired)
            {
                PostprocessFinishedCallback cb = new PostprocessFinishedCallback(PreLoadFinishedCallback);
                BeginInvoke(cb, new object[] { holder });

                return;
            }

            _PreFinishLoadingCallback(holder);
        }

        /// <summary>
        /// Reads up to five seconds from the start of the clip's temp file, e.g. 44100 Hz 16-bit
        /// stereo has 176400 bytes per second, giving an 882000-byte buffer. The buffer keeps that
        /// length even when the file holds less, so the tail stays zero.
        /// </summary>
        private void _PreFinishLoadingCallback(PlaylistHolder holder)
        {
            int bitDepth = holder.BitDepth;
            int channels = holder.Channels;

            int maxBytes = holder.BytesPerSecond * 5;

            byte[] data = new byte[maxBytes];

            string tempfile = Path.Combine(ConfigSettings.Instance.TempFolder, holder.TempFile);
            // Recorded so ReleasePreviewHolder can later remove this clip and delete its temp
            // file.
            _playlistHolder = holder;
            using (FileStream stream = new FileStream(tempfile, FileMode.Open, FileAccess.Read))
            {
                stream.Read(data, 0, maxBytes);

                // now handle any processing...
                if (!_bypassProcessing)
                {
                    // The analysis object is made for the previewed holder and reused while that
                    // holder stays; later previews skip Analyze once Analyzed is set.
                    if (_previewAnalysisData == null)
                    {
                        _previewAnalysisData = new NoiseReducer(holder);
                    }

                    // Volume and noise reduction are both applied only when the noise checkbox is
                    // on.
                    if (noiseEnable.Checked)
                    {
                        // we do volume analysis and denoises 
                        if (!_previewAnalysisData.Analyzed)
                        {
                            // The first preview of a holder analyses it and copies the mean; later
                            // previews skip this while Analyzed is set.
                            _previewAnalysisData.Analyse(false, 5);
                            _previewAnalysisData.CopyMean();
                        }

                        if (_enablePreNRVolume)
                        {
                            data = _previewAnalysisData.Copy(_audiolevel, data);
                        }

                        data = _previewAnalysisData.Process(_noiseReduction, data);

                        if (!_enablePreNRVolume)
                        {
                            data = _previewAnalysisData.Copy(_audiolevel, data);
                        }

                        // Runs after every processed preview, not only the first.
                        _previewAnalysisData.Analyse(true, 5);
                    }
                }

                stream.Close();
            }

            // A zero BytesPerSecond gives an empty buffer and no playback request.
            if (data.Length > 0)
            {
                // The previous buffer is unpinned before the new one is pinned, so only one stays
                // pinned.
                if (_pin.IsAllocated)
                {
                    _pin.Free();
                }

                _pin = GCHandle.Alloc(data, GCHandleType.Pinned);
                // The format arguments come from the holder so the output plays the bytes at their
                // own bit depth, channel count and sample rate.
                UpdateDispatcher.Instance.RaisePlayBufferRequested(_pin.AddrOfPinnedObject(), data.Length, true, holder.BitDepth, holder.Channels, holder.SampleRate);
            }
        }

        private void StopPreview()
        {
            UpdateDispatcher.Instance.RaiseEndPlayRequested();
        }

        private void noiseEnable_CheckedChanged(object sender, EventArgs e)
        {
            // Both option groups follow the noise checkbox; a running preview is rebuilt at once
            // rather than through the timer.
            grpNoiseReductionOptions.Enabled = noiseEnable.Checked;
            grpVolumeOptions.Enabled = noiseEnable.Checked;

            if (previewCheck.Checked)
            {
                StopPreview();
                PreProcess();
            }
        }

        private float GetNoiseReductionAmount()
        {
            // Maps a box value v to (v / 20)² / 25, clamped to 0..1; e.g. 50 gives 6.25 / 25 =
            // 0.25 and 100 gives 1.
            double x = ((double)nrAmountBox.Value / 20.0);
            double y = x * x;
            float amt = (float)(Math.Max(0, Math.Min(1f, y / 25.0)));
            return amt;
        }

        private void volumeAmountTrack_ValueChanged(object sender, EventArgs e)
        {
            volumeAmountBox.Value = volumeAmountTrack.Value;
        }

        private void volumeAmountBox_ValueChanged(object sender, EventArgs e)
        {
            if (!_updatingVolume)
            {
                _updatingVolume = true;
                volumeAmountTrack.Value = (int)volumeAmountBox.Value;
                _audiolevel = (int)volumeAmountBox.Value;

                if (previewCheck.Checked)
                {
                    screenTimer.Stop();
                    screenTimer.Enabled = false;
                    screenTimer.Enabled = true;
                    screenTimer.Start();
                }

                _updatingVolume = false;
            }
        }

        private void noiseProcessButton_CheckedChanged(object sender, EventArgs e)
        {
            // Checked means volume is applied before noise reduction in both preview and analysis.
            _enablePreNRVolume = nrVolumeProcessButton.Checked;

            if (previewCheck.Checked)
            {
                screenTimer.Stop();
                screenTimer.Enabled = false;
                screenTimer.Enabled = true;
                screenTimer.Start();
            }
        }
        #endregion

        /// <summary>
        /// Cancel flags are set first so worker loops can exit, then each thread gets up to 250 ms
        /// to end; the references are cleared even if a thread is still running.
        /// </summary>
        private void Playlist_FormClosing(object sender, FormClosingEventArgs e)
        {
            // terminate threads...
            if (_NRAnalysisData != null)
            {
                _NRAnalysisData.Cancel = true;
            }

            if (_volumeAnalysisData != null)
            {
                _volumeAnalysisData.Cancel = true;
            }

            StopPreview();

            // wait for the threads to quit...
            if (_processThread != null)
            {
                if (_processThread.IsAlive)
                {
                    bool terminated = _processThread.Join(250);
                    _processThread = null;
                }
            }

            if (_analysisThread != null)
            {
                if (_analysisThread.IsAlive)
                {
                    bool terminated = _analysisThread.Join(250);
                    _analysisThread = null;
                }
            }

            ReleasePreviewHolder();
        }


        #region EVENT HANDLER FUNCTIONS
        /// <summary>
        /// Both playback callbacks just stop the preview.
        /// </summary>
        void OnPlaybackEnded(object sender, ChunkRequestArgs e)
        {
            StopPreview();
        }

        void OnPlaybackChunk(object sender, ChunkRequestArgs e)
        {
            StopPreview();
        }

        /// <summary>
        /// Applies the same rule as fileEdit_TextChanged: Next is enabled only while a path is
        /// present.
        /// </summary>
        private void requirePreNoiseBox_CheckedChanged(object sender, EventArgs e)
        {
            if (fileEdit.Text.Length > 0)
            {
                wizardButtons.NextEnabled = true;
                return;
            }
            wizardButtons.NextEnabled = false;
        }

        private void fileEdit_TextChanged(object sender, EventArgs e)
        {
            if (fileEdit.Text.Length > 0)
            {
                wizardButtons.NextEnabled = true;
            }
            else
            {
                wizardButtons.NextEnabled = false;
            }

            // A new path makes the old preview clip useless, so it is dropped along with its temp
            // file.
            ReleasePreviewHolder();
        }

        /// <summary>
        /// Removes the clip from the cache, deletes its temp file ignoring any failure, and clears
        /// the preview analysis so the next preview builds a new NoiseReducer.
        /// </summary>
        private void ReleasePreviewHolder()
        {
            if (_playlistHolder != null)
            {
                BufferedFile.GetBF.RemoveAudioClip(_playlistHolder);
                string tempfile = Path.Combine(ConfigSettings.Instance.TempFolder, _playlistHolder.TempFile);
                try
                {
                    File.Delete(tempfile);
                }
                catch { }
                _playlistHolder = null;
                _previewAnalysisData = null;
            }
        }
        #endregion


        #region SCREENING
        /// <summary>
        /// One-shot tick: the timer stops itself, then rebuilds the preview if it is still on.
        /// </summary>
        private void screenTimer_Tick(object sender, EventArgs e)
        {
            screenTimer.Stop();
            screenTimer.Enabled = false;

            if (previewCheck.Checked)
            {
                StopPreview();
                PreProcess();
            }
        }

        #endregion

        private void bypassCheck_CheckedChanged(object sender, EventArgs e)
        {
            // Bypass skips all processing in _PreFinishLoadingCallback, so the preview plays the
            // unprocessed bytes.
            _bypassProcessing = bypassCheck.Checked;

            if (previewCheck.Checked)
            {
                screenTimer.Stop();
                screenTimer.Enabled = false;
                screenTimer.Enabled = true;
                screenTimer.Start();
            }
        }

        private void nrNoiseProcessButton_CheckedChanged_1(object sender, EventArgs e)
        {

        }

        private void nrVolumeProcessButton_CheckedChanged(object sender, EventArgs e)
        {

        }
    }

    /// <summary>
    /// Arguments of the audio output's chunk requests.
    /// </summary>
    public sealed class ChunkRequestArgs : EventArgs
    {
    }
}
