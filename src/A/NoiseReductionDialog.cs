/*
 * Loads one playlist holder and, when its NoiseReduction flag is set, runs noise reduction on a
 * worker thread while a dialog shows progress. OnFormLoad subscribes three handlers to the shared
 * UpdateDispatcher and starts DoWork, and OnFormClosing removes them again. DoWork loads the
 * holder, applies volume before or after processing as PreNRVolume says, analyses the result, and
 * always raises ProcessCompleted. OnProcessComplete handles that event by showing any error and
 * closing the form. The progress bar is shared: load progress fills 0..10 when noise reduction
 * runs, and render progress fills 10..100.
 */
using System;
using System.Windows.Forms;
using VoiceAgain;

namespace A
{
    public sealed partial class NoiseReductionDialog : Form
    {
        /// <summary>
        /// Both reducers wrap the same holder. The "before" one does the processing and analysis;
        /// the "after" one only receives a volume copy. They are built here so Cancel can flag them
        /// even before the thread starts.
        /// </summary>
        public NoiseReductionDialog(ZalriDor.TimeMorph.PlaylistHolder holder)
        {
            InitializeComponent();
            m_Holder = holder;
            m_BeforeProcessor = new NoiseReducer(holder);
            m_AfterProcessor = new NoiseReducer(holder);
        }

        /// <summary>
        /// This runs on the worker thread. Both branches load the holder first. With noise
        /// reduction on, PreNRVolume decides whether Copy runs before or after Process on the
        /// volume.
        /// </summary>
        private void DoWork()
        {
            bool error = false;
            string errorMessage = string.Empty;
            
            try
            {
                #region If

                if (!m_Holder.NoiseReduction)
                {
                    ZalriDor.TimeMorph.BufferedFile.GetBF.LoadSpecificPlaylistHolder(m_Holder);
                }
                else
                {
                    ZalriDor.TimeMorph.BufferedFile.GetBF.LoadSpecificPlaylistHolder(m_Holder);

                    if (m_Holder.PreNRVolume)
                    {
                        // Volume before NR.
                        m_BeforeProcessor.Copy(m_Holder.AudioVolume);
                    }
                    m_BeforeProcessor.Process(m_Holder.NoiseReductionStrength);
                    if (!m_Holder.PreNRVolume)
                    {
                        new NoiseReducer(m_Holder);
                        // Volume after NR.
                        m_AfterProcessor.Copy(m_Holder.AudioVolume);
                    }

                    m_BeforeProcessor.Analyse(true, -1);
                }

                #endregion
            }
            catch (Exception exc)
            {
                error = true;
                errorMessage = exc.Message;
            }
            finally
            {
                // ProcessCompleted goes through the shared dispatcher and is raised in finally, so
                // the dialog closes even when loading throws. Every other subscriber receives it
                // as well.
                UpdateDispatcher.Instance.RaiseProcessCompleted(error, errorMessage);
            }
        }

        #region Delegate event
        
        /// <summary>
        /// This is subscribed to LoadProgressChanged. With noise reduction on, load progress is
        /// scaled into the first tenth of the bar: 50 becomes 5 and 100 becomes 10. Without it, the
        /// value is clamped to 0..100 unscaled.
        /// </summary>
        private void OnNoiseReductionProgress(int value, string name)
        {
            if (InvokeRequired)
            {
                LoadProgressChangedHandler callback = new LoadProgressChangedHandler(OnNoiseReductionProgress);
                BeginInvoke(callback, new object[] { value, name });
                return;
            }

            int val = 0;
            if (m_Holder.NoiseReduction)
            {
                val = Math.Min(100, Math.Max(0, value / 10));
            }
            else
            {
                val = Math.Min(100, Math.Max(0, value));
            }
            // Labels are rewritten only when the bar position changes, which avoids repainting on
            // every repeated value.
            if (m_ProgressBar.Value != val)
            {
                m_ProgressBar.Value = val;
                m_ProgressLabel.Text = m_ProgressBar.Value + TH.NV(2815);
                m_FileNameLabel.Text = TH.NV(9915) + m_Holder.Filename;
            }
        }

        /// <summary>
        /// This is subscribed to NoiseReductionProgressChanged. It maps 0..100 onto 10..100 after
        /// the load stage: 0 gives 10, 50 gives 10 + 45 = 55, and 100 gives 100.
        /// </summary>
        private void OnRenderProgress(int value, string name)
        {
            if (InvokeRequired)
            {
                NoiseReductionProgressChangedHandler callback = new NoiseReductionProgressChangedHandler(OnRenderProgress);
                BeginInvoke(callback, new object[] { value, name });
                return;
            }

            int val = Math.Min(100, Math.Max(0, 10 + ((value * 90) / 100)));
            if (m_ProgressBar.Value != val)
            {
                m_ProgressBar.Value = val;
                m_ProgressLabel.Text = m_ProgressBar.Value + TH.NV(2815);
                m_FileNameLabel.Text = TH.NV(6453) + name;
            }
        }

        /// <summary>
        /// This is the only path that closes the form. Errors are shown with this form as owner,
        /// before Close.
        /// </summary>
        private void OnProcessComplete(bool error, string errorMessage)
        {
            if (InvokeRequired)
            {
                ProcessCompletedHandler callback = new ProcessCompletedHandler(OnProcessComplete);
                BeginInvoke(callback, new object[] { error, errorMessage });
                return;
            }

            if (error)
            {
                MessageBox.Show(this, errorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Close();
        }

        #endregion

        #region Form events

        /// <summary>
        /// The handlers are attached before the thread starts, so no early event is missed.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            UpdateDispatcher hub = UpdateDispatcher.Instance;
            hub.LoadProgressChanged += OnNoiseReductionProgress;
            hub.NoiseReductionProgressChanged += OnRenderProgress;
            hub.ProcessCompleted += OnProcessComplete;
            m_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(DoWork));
            m_Thread.Start();
        }

        /// <summary>
        /// The dispatcher is a shared instance, so the handlers must be removed, or later events
        /// would reach a closed form.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            UpdateDispatcher hub = UpdateDispatcher.Instance;
            hub.LoadProgressChanged -= OnNoiseReductionProgress;
            hub.NoiseReductionProgressChanged -= OnRenderProgress;
            hub.ProcessCompleted -= OnProcessComplete;
        }

        /// <summary>
        /// The Cancel flags are set on both reducers for them to act on. The thread gets at most
        /// 250 ms to end. Clearing NoiseReduction and raising NoiseReductionFinished tell other
        /// listeners the holder is now without noise reduction. The form still closes only when
        /// DoWork raises ProcessCompleted.
        /// </summary>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            m_BeforeProcessor.Cancel = true;
            m_AfterProcessor.Cancel = true;
            if (m_Thread != null)
            {
                if (m_Thread.IsAlive)
                {
                    m_Thread.Join(250);
                    m_Thread = null;
                }
            }
            m_Holder.NoiseReduction = false;
            UpdateDispatcher.Instance.RaiseNoiseReductionFinished(m_Holder);
        }

        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            m_PleaseWaitLabel = new Label();
            m_ProgressLabel = new Label();
            m_ProgressBar = new ProgressBar();
            m_FileNameLabel = new Label();
            m_CancelButton = new Button();
            SuspendLayout();
            // 
            // m_PleaseWaitLabel
            // 
            m_PleaseWaitLabel.AutoSize = true;
            m_PleaseWaitLabel.Font = new System.Drawing.Font(TH.NV(256), 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_PleaseWaitLabel.Location = new System.Drawing.Point(8, 5);
            m_PleaseWaitLabel.Name = TH.NV(9389);
            m_PleaseWaitLabel.Size = new System.Drawing.Size(213, 16);
            m_PleaseWaitLabel.TabIndex = 9;
            m_PleaseWaitLabel.Text = TH.NV(9948);
            // 
            // m_ProgressLabel
            // 
            m_ProgressLabel.AutoSize = true;
            m_ProgressLabel.Location = new System.Drawing.Point(8, 88);
            m_ProgressLabel.Name = TH.NV(9477);
            m_ProgressLabel.Size = new System.Drawing.Size(68, 13);
            m_ProgressLabel.TabIndex = 8;
            m_ProgressLabel.Text = TH.NV(8802);
            // 
            // m_ProgressBar
            // 
            m_ProgressBar.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right));
            m_ProgressBar.Location = new System.Drawing.Point(10, 59);
            m_ProgressBar.Name = TH.NV(9504);
            m_ProgressBar.Size = new System.Drawing.Size(309, 23);
            m_ProgressBar.TabIndex = 7;
            // 
            // m_FileNameLabel
            // 
            m_FileNameLabel.AutoSize = true;
            m_FileNameLabel.Font = new System.Drawing.Font(TH.NV(256), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_FileNameLabel.Location = new System.Drawing.Point(8, 40);
            m_FileNameLabel.Name = TH.NV(8772);
            m_FileNameLabel.Size = new System.Drawing.Size(34, 13);
            m_FileNameLabel.TabIndex = 6;
            m_FileNameLabel.Text = TH.NV(8791);
            // 
            // m_CancelButton
            // 
            m_CancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            m_CancelButton.Location = new System.Drawing.Point(244, 112);
            m_CancelButton.Name = TH.NV(9529);
            m_CancelButton.Size = new System.Drawing.Size(75, 23);
            m_CancelButton.TabIndex = 5;
            m_CancelButton.Text = TH.NV(1687);
            m_CancelButton.UseVisualStyleBackColor = true;
            m_CancelButton.Click += new EventHandler(m_CancelButton_Click);
            // 
            // NoiseReductionDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(326, 141);
            ControlBox = false;
            Controls.Add(m_PleaseWaitLabel);
            Controls.Add(m_ProgressLabel);
            Controls.Add(m_ProgressBar);
            Controls.Add(m_FileNameLabel);
            Controls.Add(m_CancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = TH.NV(10021);
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = TH.NV(10054);
            Load += new EventHandler(OnFormLoad);
            FormClosing += new FormClosingEventHandler(OnFormClosing);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Members

        private ZalriDor.TimeMorph.PlaylistHolder m_Holder;
        private System.Threading.Thread m_Thread;
        private NoiseReducer m_BeforeProcessor;
        private NoiseReducer m_AfterProcessor;

        private System.ComponentModel.IContainer components = null;
        private Label m_PleaseWaitLabel;
        private Label m_ProgressLabel;
        private ProgressBar m_ProgressBar;
        private Label m_FileNameLabel;
        private Button m_CancelButton;

        #endregion
    }
}
