/*
 * A dialog that shows one playlist item's metadata for editing. It also shows the item's file path
 * and duration, which cannot be edited. The constructor fills the boxes from the item, and the
 * duration comes from BufferedFile and is formatted by the shared timeline state. The getters
 * return whatever text is in the boxes when read, so the caller reads them after the dialog closes
 * with OK; the form never writes back to the item itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriDor.TimeMorph;

namespace A
{
	public sealed class FItemProperties : Form
	{
		private IContainer components;
		private Button okButton;
		private Button cancelButton;
		private Label nameLabel;
		private Label detailsLabel;
		private Label writerLabel;
		private Label notesLabel;
		private Label copyrightLabel;
		private TextBox nameText;
		private TextBox detailsText;
		private TextBox writerText;
		private TextBox copyrightText;
		private TextBox notesText;
		private Label filepathLabel;
		private TextBox filepathText;
		private Label durationLabel;
		private TextBox durationText;

		/// <summary>
		/// InitializeComponent must run first because it creates the text boxes that the following
		/// lines fill.
		/// </summary>
		public FItemProperties(PlaylistHolder item)
		{
			this.InitializeComponent();
			this.nameText.Text = item.Name;
			this.detailsText.Text = item.Details;
			this.writerText.Text = item.Writer;
			this.copyrightText.Text = item.Copyright;
			this.notesText.Text = item.Notes;
			this.filepathText.Text = item.Filepath;
			TimeSpan duration = BufferedFile.GetBF.FetchTimeSpan(item);
			this.durationText.Text = VoiceAgain.TimelineState.Instance.GetPeriodDisplay(duration);
		}

		/// <summary>
		/// The text is re-read on every call, so the value reflects edits only until the form is
		/// disposed.
		/// </summary>
		public string ItemName
		{
			get { return this.nameText.Text; }
		}

		public string Details
		{
			get { return this.detailsText.Text; }
		}

		public string Writer
		{
			get { return this.writerText.Text; }
		}

		public string Copyright
		{
			get { return this.copyrightText.Text; }
		}

		public string Notes
		{
			get { return this.notesText.Text; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.nameLabel = new Label();
			this.detailsLabel = new Label();
			this.writerLabel = new Label();
			this.notesLabel = new Label();
			this.copyrightLabel = new Label();
			this.nameText = new TextBox();
			this.detailsText = new TextBox();
			this.writerText = new TextBox();
			this.copyrightText = new TextBox();
			this.notesText = new TextBox();
			this.filepathLabel = new Label();
			this.filepathText = new TextBox();
			this.durationLabel = new Label();
			this.durationText = new TextBox();
			base.SuspendLayout();
			this.okButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new Point(242, 292);
			this.okButton.Name = TH.NV(9755);
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 5;
			this.okButton.Text = TH.NV(966);
			this.okButton.UseVisualStyleBackColor = true;
			this.cancelButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(323, 292);
			this.cancelButton.Name = TH.NV(9529);
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 6;
			this.cancelButton.Text = TH.NV(1687);
			this.cancelButton.UseVisualStyleBackColor = true;
			this.nameLabel.AutoSize = true;
			this.nameLabel.Location = new Point(12, 18);
			this.nameLabel.Name = TH.NV(9389);
			this.nameLabel.Size = new Size(30, 13);
			this.nameLabel.TabIndex = 4;
			this.nameLabel.Text = TH.NV(16921);
			this.detailsLabel.AutoSize = true;
			this.detailsLabel.Location = new Point(12, 47);
			this.detailsLabel.Name = TH.NV(16934);
			this.detailsLabel.Size = new Size(42, 13);
			this.detailsLabel.TabIndex = 5;
			this.detailsLabel.Text = TH.NV(16959);
			this.writerLabel.AutoSize = true;
			this.writerLabel.Location = new Point(12, 94);
			this.writerLabel.Name = TH.NV(16976);
			this.writerLabel.Size = new Size(41, 13);
			this.writerLabel.TabIndex = 6;
			this.writerLabel.Text = TH.NV(16999);
			this.notesLabel.AutoSize = true;
			this.notesLabel.Location = new Point(12, 148);
			this.notesLabel.Name = TH.NV(17014);
			this.notesLabel.Size = new Size(38, 13);
			this.notesLabel.TabIndex = 7;
			this.notesLabel.Text = TH.NV(17035);
			this.copyrightLabel.AutoSize = true;
			this.copyrightLabel.Location = new Point(12, 122);
			this.copyrightLabel.Name = TH.NV(1053);
			this.copyrightLabel.Size = new Size(54, 13);
			this.copyrightLabel.TabIndex = 8;
			this.copyrightLabel.Text = TH.NV(17048);
			this.nameText.Location = new Point(92, 15);
			this.nameText.MaxLength = 500;
			this.nameText.Name = TH.NV(17069);
			this.nameText.Size = new Size(306, 20);
			this.nameText.TabIndex = 0;
			this.detailsText.Location = new Point(92, 44);
			this.detailsText.MaxLength = 2000;
			this.detailsText.Multiline = true;
			this.detailsText.Name = TH.NV(17094);
			this.detailsText.Size = new Size(306, 41);
			this.detailsText.TabIndex = 1;
			this.writerText.Location = new Point(92, 91);
			this.writerText.MaxLength = 500;
			this.writerText.Name = TH.NV(17123);
			this.writerText.Size = new Size(306, 20);
			this.writerText.TabIndex = 2;
			this.copyrightText.Location = new Point(92, 119);
			this.copyrightText.MaxLength = 500;
			this.copyrightText.Name = TH.NV(17150);
			this.copyrightText.Size = new Size(306, 20);
			this.copyrightText.TabIndex = 3;
			this.notesText.Location = new Point(92, 145);
			this.notesText.MaxLength = 5000;
			this.notesText.Multiline = true;
			this.notesText.Name = TH.NV(17183);
			this.notesText.Size = new Size(306, 69);
			this.notesText.TabIndex = 4;
			this.filepathLabel.AutoSize = true;
			this.filepathLabel.Location = new Point(12, 225);
			this.filepathLabel.Name = TH.NV(17208);
			this.filepathLabel.Size = new Size(51, 13);
			this.filepathLabel.TabIndex = 9;
			this.filepathLabel.Text = TH.NV(17235);
			this.filepathText.Location = new Point(92, 222);
			this.filepathText.MaxLength = 2000;
			this.filepathText.Name = TH.NV(17254);
			this.filepathText.ReadOnly = true;
			this.filepathText.Size = new Size(306, 20);
			this.filepathText.TabIndex = 10;
			this.durationLabel.AutoSize = true;
			this.durationLabel.Location = new Point(12, 254);
			this.durationLabel.Name = TH.NV(17285);
			this.durationLabel.Size = new Size(50, 13);
			this.durationLabel.TabIndex = 11;
			this.durationLabel.Text = TH.NV(17312);
			this.durationText.Location = new Point(92, 251);
			this.durationText.MaxLength = 2000;
			this.durationText.Name = TH.NV(17331);
			this.durationText.ReadOnly = true;
			this.durationText.Size = new Size(306, 20);
			this.durationText.TabIndex = 12;
			base.AcceptButton = this.okButton;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = this.cancelButton;
			base.ClientSize = new Size(410, 327);
			base.Controls.Add(this.durationText);
			base.Controls.Add(this.durationLabel);
			base.Controls.Add(this.filepathText);
			base.Controls.Add(this.filepathLabel);
			base.Controls.Add(this.notesText);
			base.Controls.Add(this.copyrightText);
			base.Controls.Add(this.writerText);
			base.Controls.Add(this.detailsText);
			base.Controls.Add(this.nameText);
			base.Controls.Add(this.copyrightLabel);
			base.Controls.Add(this.notesLabel);
			base.Controls.Add(this.writerLabel);
			base.Controls.Add(this.detailsLabel);
			base.Controls.Add(this.nameLabel);
			base.Controls.Add(this.okButton);
			base.Controls.Add(this.cancelButton);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = TH.NV(17362);
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = TH.NV(17399);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
