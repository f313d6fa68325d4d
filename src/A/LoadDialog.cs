/*
 * Shows a progress dialog while one playlist holder is loaded on a worker thread. When the form
 * loads, it subscribes OnProgress to the dispatcher's LoadProgressChanged and starts DoWork on a
 * new thread. DoWork calls LoadPlaylistHolder and raises UnrenderComplete from its finally block,
 * whether the load succeeded, failed or threw. The constructor attaches HandleUnrender to that
 * event, so the dialog closes itself on completion. Cancel asks BufferedFile to abort and waits
 * briefly for the thread.
 */
using System;
using System.Windows.Forms;

using ZalriDor.TimeMorph;

namespace A
{
	public sealed class LoadDialog : Form
	{
        /// <summary>
        /// The dialog subscribes to its own completion event here. Any handlers the caller adds
        /// receive the same call, on the worker thread.
        /// </summary>
        public LoadDialog(ZalriDor.TimeMorph.PlaylistHolder holder)
		{
			InitializeComponent();
			m_Holder = holder;
			UnrenderComplete += HandleUnrender;
		}

		/// <summary>
		/// This runs on the worker thread. A false return builds the message from a TH.NV text and
		/// the file name. An exception supplies its own message instead.
		/// </summary>
		private void DoWork()
		{
			bool error = false;
			string errorMessage = string.Empty;
			
			try
			{
                bool bPCM = false;
                if (false == BufferedFile.GetBF.LoadPlaylistHolder(m_Holder, -1, out bPCM))
				{
                    error = true;
                    errorMessage = TH.NV(9290) + m_Holder.Filename;
				}
			}
			catch (Exception exc)
			{
				error = true;
				errorMessage = exc.Message;
			}
			finally
			{
                FireUnrenderComplete(m_Holder, error, errorMessage);
			}
		}

		#region Delegate Event

		/// <summary>
		/// Progress can arrive from the worker, so BeginInvoke queues the update on the UI thread
		/// without blocking the sender. The value is clamped to the bar's default 0..100 range: 130
		/// shows as 100 and -5 as 0.
		/// </summary>
		private void OnProgress(int value, string name)
		{
			if (InvokeRequired)
			{
				LoadProgressChangedHandler callback = new LoadProgressChangedHandler(OnProgress);
				BeginInvoke(callback, new object[] { value, name });
				return;
			}

			m_ProgressBar.Value = Math.Max(0, Math.Min(100, value));
			m_ProgressLabel.Text = m_ProgressBar.Value + TH.NV(9333);
		}

        /// <summary>
        /// Close must run on the UI thread. BeginInvoke lets the worker finish its finally block
        /// without waiting for the form.
        /// </summary>
        private void HandleUnrender(ZalriDor.TimeMorph.PlaylistHolder holder, bool error, string message)
        {
			if (InvokeRequired)
			{
				UnrenderCompleteHandler callback = new UnrenderCompleteHandler(HandleUnrender);
				BeginInvoke(callback, new object[] { holder, error, message });
				return;
			}

			Close();
        }
		#endregion

		#region Form events

		private void LoadDialog_Load(object sender, EventArgs e)
		{
            m_FileNameLabel.Text = TH.NV(6453) + m_Holder.Filename;
			// The handler is attached before the thread starts, so early progress is not lost. It
			// is removed on FormClosed because the dispatcher is a shared instance and would
			// otherwise keep calling this form.
			VoiceAgain.UpdateDispatcher.Instance.LoadProgressChanged += OnProgress;
			FormClosed += delegate { VoiceAgain.UpdateDispatcher.Instance.LoadProgressChanged -= OnProgress; };
			m_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(DoWork));
			m_Thread.Start();
		}

		/// <summary>
		/// The join waits at most 250 ms, and the reference is dropped either way. The dialog
		/// itself closes only when DoWork raises completion.
		/// </summary>
		private void m_CancelButton_Click(object sender, EventArgs e)
		{
            BufferedFile.GetBF.AbortSave();
			if (m_Thread != null)
			{
				if (m_Thread.IsAlive)
				{
					bool success = m_Thread.Join(250);
					m_Thread = null;
				}
			}
		}

		#endregion

		#region Windows Form Designer generated code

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
            m_FileNameLabel = new System.Windows.Forms.Label();
            m_PleaseWaitLabel = new System.Windows.Forms.Label();
            m_ProgressLabel = new System.Windows.Forms.Label();
            m_ProgressBar = new System.Windows.Forms.ProgressBar();
            m_CancelButton = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // m_FileNameLabel
            // 
            m_FileNameLabel.AutoSize = true;
            m_FileNameLabel.Location = new System.Drawing.Point(9, 43);
            m_FileNameLabel.Name = TH.NV(8772);
            m_FileNameLabel.Size = new System.Drawing.Size(37, 13);
            m_FileNameLabel.TabIndex = 20;
            m_FileNameLabel.Text = TH.NV(6453);
            // 
            // m_PleaseWaitLabel
            // 
            m_PleaseWaitLabel.AutoSize = true;
            m_PleaseWaitLabel.Font = new System.Drawing.Font(TH.NV(256), 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_PleaseWaitLabel.Location = new System.Drawing.Point(8, 5);
            m_PleaseWaitLabel.Name = TH.NV(9389);
            m_PleaseWaitLabel.Size = new System.Drawing.Size(194, 16);
            m_PleaseWaitLabel.TabIndex = 19;
            m_PleaseWaitLabel.Text = TH.NV(9410);
            // 
            // m_ProgressLabel
            // 
            m_ProgressLabel.AutoSize = true;
            m_ProgressLabel.Location = new System.Drawing.Point(8, 88);
            m_ProgressLabel.Name = TH.NV(9477);
            m_ProgressLabel.Size = new System.Drawing.Size(68, 13);
            m_ProgressLabel.TabIndex = 18;
            m_ProgressLabel.Text = TH.NV(8802);
            // 
            // m_ProgressBar
            // 
            m_ProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            m_ProgressBar.Location = new System.Drawing.Point(10, 59);
            m_ProgressBar.Name = TH.NV(9504);
            m_ProgressBar.Size = new System.Drawing.Size(309, 23);
            m_ProgressBar.TabIndex = 17;
            // 
            // m_CancelButton
            // 
            m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            m_CancelButton.Location = new System.Drawing.Point(244, 112);
            m_CancelButton.Name = TH.NV(9529);
            m_CancelButton.Size = new System.Drawing.Size(75, 23);
            m_CancelButton.TabIndex = 16;
            m_CancelButton.Text = TH.NV(1687);
            m_CancelButton.UseVisualStyleBackColor = true;
            m_CancelButton.Click += new System.EventHandler(m_CancelButton_Click);
            // 
            // LoadDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(326, 141);
            ControlBox = false;
            Controls.Add(m_FileNameLabel);
            Controls.Add(m_PleaseWaitLabel);
            Controls.Add(m_ProgressLabel);
            Controls.Add(m_ProgressBar);
            Controls.Add(m_CancelButton);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = TH.NV(10118);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = TH.NV(9599);
            Load += new System.EventHandler(LoadDialog_Load);
            ResumeLayout(false);
            PerformLayout();
		}

		#endregion

        #region Members

        private System.Threading.Thread m_Thread;
        private ZalriDor.TimeMorph.PlaylistHolder m_Holder;

        public delegate void UnrenderCompleteHandler(ZalriDor.TimeMorph.PlaylistHolder holder, bool error, string message);
        
        #region Events

        public event UnrenderCompleteHandler UnrenderComplete;

        /// <summary>
        /// Handlers run on the caller's thread, which here is the worker.
        /// </summary>
        private void FireUnrenderComplete(ZalriDor.TimeMorph.PlaylistHolder holder, bool error, string message)
        {
            if (UnrenderComplete != null)
            {
                UnrenderComplete(holder, error, message);
            }
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label m_FileNameLabel;
        private System.Windows.Forms.Label m_PleaseWaitLabel;
        private System.Windows.Forms.Label m_ProgressLabel;
        private System.Windows.Forms.ProgressBar m_ProgressBar;
        private System.Windows.Forms.Button m_CancelButton;
		#endregion
	}
}
