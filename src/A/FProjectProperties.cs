/*
 * A dialog for editing the project's title and details. It fills both boxes from
 * ProjectFile.Instance when the form loads and exposes the edited text through ProjectTitle and
 * ProjectDetails. It does not write the values back itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriDor.TimeMorph;

namespace A
{
	public sealed class FProjectProperties : Form
	{
		private IContainer components;
		private Button cancelButton;
		private Button okButton;
		private Label titleLabel;
		private Label detailsLabel;
		private TextBox titleText;
		private TextBox detailsText;

		public FProjectProperties()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Runs on the form's Load event, so the boxes show the project's values as they are when
		/// the dialog opens.
		/// </summary>
		private void FormLoad(object sender, EventArgs e)
		{
			this.titleText.Text = ProjectFile.Instance.Title;
			this.detailsText.Text = ProjectFile.Instance.Details;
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
			this.cancelButton = new Button();
			this.okButton = new Button();
			this.titleLabel = new Label();
			this.detailsLabel = new Label();
			this.titleText = new TextBox();
			this.detailsText = new TextBox();
			base.SuspendLayout();
			this.cancelButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(304, 221);
			this.cancelButton.Name = TH.NV(9529);
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = TH.NV(1687);
			this.cancelButton.UseVisualStyleBackColor = true;
			this.okButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new Point(223, 221);
			this.okButton.Name = TH.NV(9755);
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = TH.NV(966);
			this.okButton.UseVisualStyleBackColor = true;
			this.titleLabel.AutoSize = true;
			this.titleLabel.Location = new Point(12, 19);
			this.titleLabel.Name = TH.NV(9389);
			this.titleLabel.Size = new Size(30, 13);
			this.titleLabel.TabIndex = 2;
			this.titleLabel.Text = TH.NV(16921);
			this.detailsLabel.AutoSize = true;
			this.detailsLabel.Location = new Point(12, 51);
			this.detailsLabel.Name = TH.NV(16934);
			this.detailsLabel.Size = new Size(42, 13);
			this.detailsLabel.TabIndex = 3;
			this.detailsLabel.Text = TH.NV(16959);
			this.titleText.Location = new Point(77, 16);
			this.titleText.MaxLength = 500;
			this.titleText.Name = TH.NV(17069);
			this.titleText.Size = new Size(302, 20);
			this.titleText.TabIndex = 0;
			this.detailsText.Location = new Point(77, 48);
			this.detailsText.MaxLength = 5000;
			this.detailsText.Multiline = true;
			this.detailsText.Name = TH.NV(17094);
			this.detailsText.Size = new Size(302, 143);
			this.detailsText.TabIndex = 1;
			base.AcceptButton = this.okButton;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = this.cancelButton;
			base.ClientSize = new Size(391, 256);
			base.Controls.Add(this.detailsText);
			base.Controls.Add(this.titleText);
			base.Controls.Add(this.detailsLabel);
			base.Controls.Add(this.titleLabel);
			base.Controls.Add(this.okButton);
			base.Controls.Add(this.cancelButton);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = TH.NV(17434);
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.SizeGripStyle = SizeGripStyle.Hide;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = TH.NV(17469);
			base.Load += this.FormLoad;
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		public string ProjectTitle
		{
			get { return this.titleText.Text; }
		}

		public string ProjectDetails
		{
			get { return this.detailsText.Text; }
		}
	}
}
