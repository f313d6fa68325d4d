/*
 * Shows an exception's message and, on request, its full text, returning Abort or Ignore as the
 * dialog result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace A
{
	/// <summary>
	/// Shows an exception that reached the program. Abort ends the program; Continue goes on.
	/// </summary>
	public sealed class ExceptionDialog : Form
	{
		private Label messageLabel;
		private TextBox detailsBox;
		private Button abortButton;
		private Button continueButton;

		public ExceptionDialog(Exception exception)
		{
			// Creates the controls, so it must run before the lines that fill them.
			this.InitializeComponent();
			messageLabel.Text = exception.Message;
			detailsBox.Text = exception.ToString();
			ShowDetails = false;
		}

		/// <summary>
		/// Whether the full exception text is shown under the message.
		/// </summary>
		public bool ShowDetails
		{
			get { return detailsBox.Visible; }
			set
			{
				detailsBox.Visible = value;
				// The details box starts at y 110, so a height of 110 leaves it just below view
				// and 300 shows it down to 290.
				this.ClientSize = new Size(460, value ? 300 : 110);
			}
		}

		private void InitializeComponent()
		{
			this.messageLabel = new Label();
			this.detailsBox = new TextBox();
			this.abortButton = new Button();
			this.continueButton = new Button();
			this.SuspendLayout();
			this.messageLabel.Location = new Point(12, 12);
			this.messageLabel.Size = new Size(436, 50);
			this.messageLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.detailsBox.Location = new Point(12, 110);
			this.detailsBox.Size = new Size(436, 180);
			this.detailsBox.Multiline = true;
			this.detailsBox.ReadOnly = true;
			this.detailsBox.ScrollBars = ScrollBars.Both;
			this.abortButton.Location = new Point(292, 72);
			this.abortButton.Size = new Size(75, 23);
			this.abortButton.Text = "Abort";
			this.abortButton.DialogResult = DialogResult.Abort;
			this.continueButton.Location = new Point(373, 72);
			this.continueButton.Size = new Size(75, 23);
			this.continueButton.Text = "Continue";
			this.continueButton.DialogResult = DialogResult.Ignore;
			this.AcceptButton = this.continueButton;
			this.CancelButton = this.continueButton;
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.detailsBox);
			this.Controls.Add(this.abortButton);
			this.Controls.Add(this.continueButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = Application.ProductName;
			this.ResumeLayout(false);
		}
	}
}
