/*
 * Builds a fixed-size about dialog whose controls are laid out in InitializeComponent. The
 * constructor then fills the version label from Application.ProductVersion and fills the license
 * caption and text from WW.NV. A DeviceManager set through Manager is handed on to a DetailsForm
 * when the details button is clicked. The link handlers open a web address built from linkBase and
 * PK.VV output, open mail to the email link's text, or call WW.NV.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using A;
using ZalriDor.TMGlue;

namespace VoiceAgain
{
    public sealed class AboutForm : Form
    {
        private DeviceManager manager;
        private System.ComponentModel.IContainer components;
        private LinkLabel emailLink;
        private Label emailLabel;
        private LinkLabel websiteLink;
        private Label websiteLabel;
        private Label editionLabel;
        private Label descriptionLabel;
        private LinkLabel licenseLink;
        private TextBox licenseTextBox;
        private Label versionLabel;
        private Label legalLabel;
        private Button detailsButton;
        private Button okButton;
        private Label licenseLabel;
        private Label summaryLabel;
        private GroupBox separatorGroupBox;
        private PictureBox logoPictureBox;
        private string linkBase = TH.NV(1350);

        public AboutForm()
        {
            InitializeComponent();
            string productVersion = Application.ProductVersion;
            string[] versionParts;
            char[] separators = new char[1];
            separators[0] = '.';
            versionParts = productVersion.Split(separators);
            Label label = this.versionLabel;
            // Ten pieces alternate between the product name or a version number and a TH.NV
            // separator, and string.Concat joins them in this order.
            string[] parts = new string[10];
            parts[0] = Application.ProductName;
            parts[1] = TH.NV(1397);
            parts[2] = versionParts[0];
            parts[3] = TH.NV(1400);
            parts[4] = versionParts[1];
            parts[5] = TH.NV(1400);
            parts[6] = versionParts[2];
            parts[7] = TH.NV(1403);
            parts[8] = versionParts[3];
            parts[9] = TH.NV(1420);
            label.Text = string.Concat(parts);
            string licenseCaption = this.licenseLabel.Text;
            string licenseText = string.Empty;
            // WW.NV receives the caption by ref, so it can replace it; its return value becomes
            // the text box contents.
            licenseText = WW.NV(8705, ref licenseCaption);
            this.licenseLabel.Text = licenseCaption;
            this.licenseTextBox.Text = licenseText;
        }

        /// <summary>
        /// Write-only; whatever was last assigned, null included, is passed to each DetailsForm
        /// that is opened.
        /// </summary>
        public DeviceManager Manager
        {
            set
            {
                manager = value;
            }
        }

        private void OnDetailsButtonClick(object sender, EventArgs e)
        {
            // The using block disposes the dialog after ShowDialog returns, because a modal form
            // is not disposed when it closes.
            using (DetailsForm dialog = new DetailsForm())
            {
                dialog.Manager = manager;

                dialog.ShowDialog(this);
            }
        }

        private void OnWebsiteLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            int id;
            string code;
            // PK.VV fills id and code; they become format arguments 2 and 1 after linkBase, which
            // is argument 0, in the TH.NV(1) pattern.
            PK.VV(8705, out id, out code);
            string address = string.Format(TH.NV(1), linkBase, code, id);
            Browser.Open(this, address);
        }

        private void OnEmailLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Browser.OpenMail(this, TH.NV(48));
        }

        private void OnLicenseLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            WW.NV(8705);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            emailLink = new LinkLabel();
            emailLabel = new Label();
            websiteLink = new LinkLabel();
            websiteLabel = new Label();
            editionLabel = new Label();
            descriptionLabel = new Label();
            licenseLink = new LinkLabel();
            licenseTextBox = new TextBox();
            versionLabel = new Label();
            legalLabel = new Label();
            detailsButton = new Button();
            okButton = new Button();
            licenseLabel = new Label();
            summaryLabel = new Label();
            separatorGroupBox = new GroupBox();
            logoPictureBox = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(logoPictureBox)).BeginInit();
            SuspendLayout();
            emailLink.ImeMode = ImeMode.NoControl;
            emailLink.Location = new Point(246, 137);
            emailLink.Name = TH.NV(97);
            emailLink.Size = new Size(152, 16);
            emailLink.TabIndex = 48;
            emailLink.TabStop = true;
            emailLink.Text = TH.NV(48);
            emailLink.LinkClicked += new LinkLabelLinkClickedEventHandler(OnEmailLinkClicked);
            emailLabel.ImeMode = ImeMode.NoControl;
            emailLabel.Location = new Point(180, 137);
            emailLabel.Name = TH.NV(120);
            emailLabel.Size = new Size(64, 16);
            emailLabel.TabIndex = 47;
            emailLabel.Text = TH.NV(145);
            websiteLink.AutoSize = true;
            websiteLink.ImeMode = ImeMode.NoControl;
            websiteLink.Location = new Point(246, 113);
            websiteLink.Name = TH.NV(162);
            websiteLink.Size = new Size(123, 13);
            websiteLink.TabIndex = 42;
            websiteLink.TabStop = true;
            websiteLink.Text = TH.NV(177);
            websiteLink.LinkClicked += new LinkLabelLinkClickedEventHandler(OnWebsiteLinkClicked);
            websiteLabel.ImeMode = ImeMode.NoControl;
            websiteLabel.Location = new Point(180, 113);
            websiteLabel.Name = TH.NV(218);
            websiteLabel.Size = new Size(64, 16);
            websiteLabel.TabIndex = 46;
            websiteLabel.Text = TH.NV(237);
            editionLabel.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            editionLabel.Font = new Font(TH.NV(256), 8.25f, FontStyle.Bold);
            editionLabel.ImeMode = ImeMode.NoControl;
            editionLabel.Location = new Point(388, 7);
            editionLabel.Name = TH.NV(297);
            editionLabel.Size = new Size(139, 23);
            editionLabel.TabIndex = 45;
            editionLabel.Text = TH.NV(322);
            editionLabel.TextAlign = ContentAlignment.MiddleRight;
            editionLabel.Visible = false;
            descriptionLabel.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            descriptionLabel.ImeMode = ImeMode.NoControl;
            descriptionLabel.Location = new Point(180, 66);
            descriptionLabel.Name = TH.NV(331);
            descriptionLabel.Size = new Size(335, 48);
            descriptionLabel.TabIndex = 44;
            descriptionLabel.Text = TH.NV(344);
            licenseLink.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            licenseLink.AutoSize = true;
            licenseLink.FlatStyle = FlatStyle.System;
            licenseLink.Font = new Font(TH.NV(256), 6.75f);
            licenseLink.ImeMode = ImeMode.NoControl;
            licenseLink.LinkBehavior = LinkBehavior.HoverUnderline;
            licenseLink.LinkColor = SystemColors.HotTrack;
            licenseLink.Location = new Point(438, 325);
            licenseLink.Name = TH.NV(692);
            licenseLink.Size = new Size(77, 12);
            licenseLink.TabIndex = 43;
            licenseLink.TabStop = true;
            licenseLink.Text = TH.NV(721);
            licenseLink.TextAlign = ContentAlignment.TopCenter;
            licenseLink.LinkClicked += new LinkLabelLinkClickedEventHandler(OnLicenseLinkClicked);
            licenseTextBox.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            licenseTextBox.Location = new Point(180, 185);
            licenseTextBox.Multiline = true;
            licenseTextBox.Name = TH.NV(760);
            licenseTextBox.ReadOnly = true;
            licenseTextBox.Size = new Size(347, 64);
            licenseTextBox.TabIndex = 38;
            licenseTextBox.TabStop = false;
            versionLabel.AutoSize = true;
            versionLabel.Font = new Font(TH.NV(256), 8.25f, FontStyle.Bold);
            versionLabel.ImeMode = ImeMode.NoControl;
            versionLabel.Location = new Point(180, 12);
            versionLabel.Name = TH.NV(781);
            versionLabel.Size = new Size(107, 13);
            versionLabel.TabIndex = 35;
            versionLabel.Text = TH.NV(814);
            legalLabel.Font = new Font(TH.NV(256), 8.25f);
            legalLabel.ImeMode = ImeMode.NoControl;
            legalLabel.Location = new Point(12, 265);
            legalLabel.Name = TH.NV(847);
            legalLabel.Size = new Size(392, 72);
            legalLabel.TabIndex = 41;
            legalLabel.Text = resources.GetString(TH.NV(872));
            detailsButton.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            detailsButton.FlatStyle = FlatStyle.System;
            detailsButton.ImeMode = ImeMode.NoControl;
            detailsButton.Location = new Point(429, 294);
            detailsButton.Name = TH.NV(907);
            detailsButton.Size = new Size(98, 24);
            detailsButton.TabIndex = 40;
            detailsButton.Text = TH.NV(926);
            detailsButton.Click += new EventHandler(OnDetailsButtonClick);
            okButton.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            okButton.DialogResult = DialogResult.OK;
            okButton.FlatStyle = FlatStyle.System;
            okButton.ImeMode = ImeMode.NoControl;
            okButton.Location = new Point(429, 265);
            okButton.Name = TH.NV(955);
            okButton.Size = new Size(98, 23);
            okButton.TabIndex = 39;
            okButton.Text = TH.NV(966);
            licenseLabel.ImeMode = ImeMode.NoControl;
            licenseLabel.Location = new Point(180, 169);
            licenseLabel.Name = TH.NV(971);
            licenseLabel.Size = new Size(152, 16);
            licenseLabel.TabIndex = 37;
            licenseLabel.Text = TH.NV(996);
            summaryLabel.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            summaryLabel.ImeMode = ImeMode.NoControl;
            summaryLabel.Location = new Point(180, 31);
            summaryLabel.Name = TH.NV(1053);
            summaryLabel.Size = new Size(323, 32);
            summaryLabel.TabIndex = 36;
            summaryLabel.Text = TH.NV(1082);
            separatorGroupBox.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            separatorGroupBox.Location = new Point(12, 249);
            separatorGroupBox.Name = TH.NV(1205);
            separatorGroupBox.Size = new Size(515, 8);
            separatorGroupBox.TabIndex = 34;
            separatorGroupBox.TabStop = false;
            logoPictureBox.BackColor = Color.Black;
            logoPictureBox.Image = (Image)resources.GetObject(TH.NV(1234));
            logoPictureBox.ImeMode = ImeMode.NoControl;
            logoPictureBox.Location = new Point(12, 12);
            logoPictureBox.Name = TH.NV(1271);
            logoPictureBox.Size = new Size(152, 237);
            logoPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            logoPictureBox.TabIndex = 33;
            logoPictureBox.TabStop = false;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(539, 345);
            ControlBox = false;
            Controls.Add(emailLink);
            Controls.Add(emailLabel);
            Controls.Add(websiteLink);
            Controls.Add(websiteLabel);
            Controls.Add(editionLabel);
            Controls.Add(descriptionLabel);
            Controls.Add(licenseLink);
            Controls.Add(licenseTextBox);
            Controls.Add(versionLabel);
            Controls.Add(legalLabel);
            Controls.Add(detailsButton);
            Controls.Add(okButton);
            Controls.Add(licenseLabel);
            Controls.Add(summaryLabel);
            Controls.Add(separatorGroupBox);
            Controls.Add(logoPictureBox);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = TH.NV(1296);
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = TH.NV(1313);
            ((System.ComponentModel.ISupportInitialize)(logoPictureBox)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
