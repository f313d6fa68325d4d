/*
 * Presents a picture, two labels and two buttons, filled in through three write-only properties.
 * ItemName fills or clears the labels, and ImageUrl loads a new picture over the designer image.
 * LinkUrl stores the address that OpenLink passes on when the picture or the visit button is
 * clicked.
 */
namespace A
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog showing a picture and a link; clicking the picture or the visit button opens the
    /// stored link through Browser.Open.
    /// </summary>
    public sealed class PictureLinkDialog : Form
    {
        private IContainer components;
        /// <summary>
        /// Starts empty, so clicks open nothing until LinkUrl has been set.
        /// </summary>
        private string linkUrl = string.Empty;
        private Label messageLabel;
        private Label titleLabel;
        private PictureBox pictureBox;
        private Button visitButton;
        private Button okButton;

        public PictureLinkDialog()
        {
            this.InitializeComponent();
        }

        public string ItemName
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.titleLabel.Text = string.Empty;
                    this.messageLabel.Text = string.Empty;
                }
                else
                {
                    // The label's current text serves as the format string, so a second set
                    // formats text that was already filled in.
                    this.messageLabel.Text = string.Format(this.messageLabel.Text, value);
                }
            }
        }

        public string ImageUrl
        {
            set
            {
                // Any exception from Load, including the one a null value causes, is swallowed, so
                // a bad address raises nothing.
                try
                {
                    if (value.Length > 0)
                    {
                        this.pictureBox.Load(value);
                    }
                }
                catch
                {
                }
            }
        }

        public string LinkUrl
        {
            set
            {
                // An empty value falls back to the TH.NV(0x9075) string, so linkUrl is non-empty
                // after any set; null throws NullReferenceException.
                if (value.Length > 0)
                {
                    this.linkUrl = value;
                }
                else
                {
                    this.linkUrl = TH.NV(0x9075);
                }
            }
        }

        private void OnPictureClick(object sender, EventArgs e)
        {
            this.OpenLink();
        }

        private void OpenLink()
        {
            if (this.linkUrl.Length > 0)
            {
                Browser.Open(this, this.linkUrl);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OnVisitClick(object sender, EventArgs e)
        {
            this.OpenLink();
        }

        /// <summary>
        /// When the dialog is shown modally, visitButton's DialogResult.Yes makes a click both open
        /// the link and close the dialog with Yes. okButton closes it with OK and is the accept
        /// button.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(PictureLinkDialog));
            this.messageLabel = new Label();
            this.titleLabel = new Label();
            this.pictureBox = new PictureBox();
            this.visitButton = new Button();
            this.okButton = new Button();
            ((ISupportInitialize) this.pictureBox).BeginInit();
            base.SuspendLayout();
            this.messageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.messageLabel.ImeMode = ImeMode.NoControl;
            this.messageLabel.Location = new Point(0x10, 0x12a);
            this.messageLabel.Name = TH.NV(0x90ac);
            this.messageLabel.Size = new Size(0x129, 0x17);
            this.messageLabel.TabIndex = 9;
            this.messageLabel.Text = TH.NV(0x90c1);
            this.messageLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.titleLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.titleLabel.Font = new Font(TH.NV(0x100), 10f, FontStyle.Bold);
            this.titleLabel.ImeMode = ImeMode.NoControl;
            this.titleLabel.Location = new Point(13, 0x114);
            this.titleLabel.Name = TH.NV(0x90e8);
            this.titleLabel.Size = new Size(300, 0x18);
            this.titleLabel.TabIndex = 8;
            this.titleLabel.Text = TH.NV(0x9107);
            this.titleLabel.TextAlign = ContentAlignment.TopCenter;
            this.pictureBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
            this.pictureBox.Cursor = Cursors.Hand;
            this.pictureBox.Image = (Image) manager.GetObject(TH.NV(0x9138));
            this.pictureBox.ImeMode = ImeMode.NoControl;
            this.pictureBox.Location = new Point(13, 12);
            this.pictureBox.Name = TH.NV(0x9157);
            this.pictureBox.Size = new Size(300, 250);
            this.pictureBox.TabIndex = 7;
            this.pictureBox.TabStop = false;
            this.pictureBox.Click += new EventHandler(this.OnPictureClick);
            this.visitButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.visitButton.AutoSize = true;
            this.visitButton.DialogResult = DialogResult.Yes;
            this.visitButton.FlatStyle = FlatStyle.System;
            this.visitButton.ImeMode = ImeMode.NoControl;
            this.visitButton.Location = new Point(12, 0x14d);
            this.visitButton.Name = TH.NV(0x916a);
            this.visitButton.Size = new Size(0x79, 0x17);
            this.visitButton.TabIndex = 6;
            this.visitButton.Text = TH.NV(0x917d);
            this.visitButton.UseVisualStyleBackColor = true;
            this.visitButton.Click += new EventHandler(this.OnVisitClick);
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.AutoSize = true;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.FlatStyle = FlatStyle.System;
            this.okButton.ImeMode = ImeMode.NoControl;
            this.okButton.Location = new Point(0xee, 0x14d);
            this.okButton.Name = TH.NV(0x3bb);
            this.okButton.Size = new Size(0x4b, 0x17);
            this.okButton.TabIndex = 5;
            this.okButton.Text = TH.NV(0x3c6);
            this.okButton.UseVisualStyleBackColor = true;
            base.AcceptButton = this.okButton;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x145, 0x171);
            base.Controls.Add(this.messageLabel);
            base.Controls.Add(this.titleLabel);
            base.Controls.Add(this.pictureBox);
            base.Controls.Add(this.visitButton);
            base.Controls.Add(this.okButton);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = TH.NV(0x919c);
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            this.Text = TH.NV(0x91af);
            ((ISupportInitialize) this.pictureBox).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
