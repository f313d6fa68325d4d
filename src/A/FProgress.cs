/*
 * A modal progress dialog for loading a project. The constructor subscribes to ProjectFile and
 * UpdateDispatcher events, FormLoad starts the load, and ProjectFile runs that load on its own
 * thread. Each handler reposts itself to the UI thread when needed. Every item gets an equal share
 * of the bar; when an item is noise-reduced, its load fills the first half of that share and noise
 * reduction fills the second. LoadFinished stores Error and Message and closes the form, which
 * removes all subscriptions.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace A
{
	public sealed partial class FProgress : Form
	{
		private int taskIndex;
		private Boolean statCalc;
		private int totalTasks;
		private float taskFraction;
		private string filePath;
		private IContainer components;
		private Button cancelButton;
		private Label messageLabel;
		private ProgressBar progressBar;
		private Label percentLabel;
		private Label titleLabel;
		private bool error;
		private String message;

		public bool Error
		{
			get { return this.error; }
			set { this.error = value; }
		}
		public String Message
		{
			get { return this.message; }
			set { this.message = value; }
		}

		/// <summary>
		/// These handlers attach to singletons, so they must be removed in ProgressFormClosed, or
		/// later loads would call into a closed form.
		/// </summary>
		public FProgress(string filePath)
		{
			this.InitializeComponent();
			this.filePath = filePath;
			ProjectFile.Instance.TotalTasksKnown += this.SetTotalTasks;
			ProjectFile.Instance.Progress += this.TaskStarted;
			ProjectFile.Instance.Finished += this.LoadFinished;
			VoiceAgain.UpdateDispatcher.Instance.LoadProgressChanged += this.UpdateProgress;
			VoiceAgain.UpdateDispatcher.Instance.NoiseReductionProgressChanged += this.UpdateSecondHalfProgress;
		}

		private void ProgressFormClosed(Object sender, FormClosedEventArgs e)
		{
			ProjectFile.Instance.TotalTasksKnown -= this.SetTotalTasks;
			ProjectFile.Instance.Progress -= this.TaskStarted;
			ProjectFile.Instance.Finished -= this.LoadFinished;
			VoiceAgain.UpdateDispatcher.Instance.LoadProgressChanged -= this.UpdateProgress;
			VoiceAgain.UpdateDispatcher.Instance.NoiseReductionProgressChanged -= this.UpdateSecondHalfProgress;
		}

		/// <summary>
		/// State is reset before starting because ProjectFile.Load returns at once and events may
		/// arrive soon after.
		/// </summary>
		private void FormLoad(Object sender, EventArgs e)
		{
			this.taskIndex = 0;
			this.statCalc = false;
			this.Error = false;
			this.Message = string.Empty;
			ProjectFile.Instance.Load(this.filePath);
		}

		/// <summary>
		/// Each task's share in percent points is taskFraction times 100; for example, a count of 4
		/// gives 0.25, or 25 points per task.
		/// </summary>
		private void SetTotalTasks(Int32 count)
		{
			this.totalTasks = count;
			this.taskFraction = 1.0F / this.totalTasks;
		}

		private void UpdateProgress(int percent, string task)
		{
			// BeginInvoke posts the call without blocking the load thread, and the return stops
			// the off-thread call from touching controls.
			if (this.InvokeRequired)
			{
				LoadProgressChangedHandler callback = new LoadProgressChangedHandler(this.UpdateProgress);
				this.BeginInvoke(callback, new object[]
				{
					percent,
					task
				});
				return;
			}
			float fraction = this.taskFraction;
			if (this.statCalc)
			{
				fraction = this.taskFraction / 2f;
			}
			// For example, with 4 tasks, taskIndex 1 and percent 50: without statCalc, 25 +
			// (int)(0.25*50) = 37; with statCalc, 25 + (int)(0.125*50) = 31.
			int value = this.taskIndex * 100 / this.totalTasks + ((int)(fraction * percent));
			// Clamping keeps the value in the bar's default 0 to 100 range, which its Value setter
			// requires.
			value = Math.Min(100, Math.Max(0, value));
			this.percentLabel.Text = value + TH.NV(9333);
			this.progressBar.Value = value;
		}

		private void UpdateSecondHalfProgress(int percent, string task)
		{
			if (this.InvokeRequired)
			{
				NoiseReductionProgressChangedHandler callback = new NoiseReductionProgressChangedHandler(this.UpdateSecondHalfProgress);
				this.BeginInvoke(callback, new object[]
				{
					percent,
					task
				});
				return;
			}
			float fraction = this.taskFraction / 2f;
			// Adding fraction*100 skips the half already filled by the load; with 4 tasks, index 1
			// and percent 50, this gives 25 + (int)(12.5 + 6.25) = 43.
			int value = this.taskIndex * 100 / this.totalTasks + (int)(fraction * 100f + fraction * percent);
			value = Math.Min(100, Math.Max(0, value));
			this.percentLabel.Text = value + TH.NV(9333);
			this.progressBar.Value = value;
		}

		/// <summary>
		/// taskIndex is the zero-based count of finished items, and both update methods read it
		/// together with statCalc.
		/// </summary>
		private void TaskStarted(Int32 progressIndex, String task, Boolean statCalc)
		{
			if (this.InvokeRequired)
			{
				ProjectFile.ProgressEventHandler callback = new ProjectFile.ProgressEventHandler(this.TaskStarted);
				this.BeginInvoke(callback, new Object[]
				{
					progressIndex,
					task,
					statCalc
				});
				return;
			}
			this.taskIndex = progressIndex;
			this.statCalc = statCalc;
			this.messageLabel.Text = TH.NV(6453) + task;
		}

		/// <summary>
		/// Closing here triggers ProgressFormClosed; the caller reads Error and Message afterwards.
		/// </summary>
		private void LoadFinished(Boolean error, String message)
		{
			if (this.InvokeRequired)
			{
				ProjectFile.FinishedEventHandler callback = new ProjectFile.FinishedEventHandler(this.LoadFinished);
				this.BeginInvoke(callback, new Object[]
				{
					error,
					message
				});
				return;
			}
			this.Error = error;
			this.Message = message;
			this.Close();
		}

		/// <summary>
		/// This only requests a stop; the form stays open until Finished arrives.
		/// </summary>
		private void CancelClick(Object sender, EventArgs e)
		{
			ProjectFile.Instance.Cancel();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.cancelButton = new System.Windows.Forms.Button();
			this.messageLabel = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.percentLabel = new System.Windows.Forms.Label();
			this.titleLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.Location = new System.Drawing.Point(249, 116);
			this.cancelButton.Name = TH.NV(9529);
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 0;
			this.cancelButton.Text = TH.NV(1687);
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.CancelClick);
			this.messageLabel.AutoSize = true;
			this.messageLabel.Font = new System.Drawing.Font(TH.NV(256), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.messageLabel.Location = new System.Drawing.Point(13, 44);
			this.messageLabel.Name = TH.NV(8772);
			this.messageLabel.Size = new System.Drawing.Size(34, 13);
			this.messageLabel.TabIndex = 1;
			this.messageLabel.Text = TH.NV(8791);
			this.progressBar.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.progressBar.Location = new System.Drawing.Point(15, 63);
			this.progressBar.Name = TH.NV(9504);
			this.progressBar.Size = new System.Drawing.Size(309, 23);
			this.progressBar.TabIndex = 2;
			this.percentLabel.AutoSize = true;
			this.percentLabel.Location = new System.Drawing.Point(13, 92);
			this.percentLabel.Name = TH.NV(9477);
			this.percentLabel.Size = new System.Drawing.Size(68, 13);
			this.percentLabel.TabIndex = 3;
			this.percentLabel.Text = TH.NV(8802);
			this.titleLabel.AutoSize = true;
			this.titleLabel.Font = new System.Drawing.Font(TH.NV(256), 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.titleLabel.Location = new System.Drawing.Point(13, 9);
			this.titleLabel.Name = TH.NV(9389);
			this.titleLabel.Size = new System.Drawing.Size(181, 16);
			this.titleLabel.TabIndex = 4;
			this.titleLabel.Text = TH.NV(17890);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(336, 151);
			this.ControlBox = false;
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.percentLabel);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = TH.NV(17951);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = TH.NV(2673);
			this.Load += new System.EventHandler(this.FormLoad);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ProgressFormClosed);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
