using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace A
{
    public sealed partial class ExportWizard
    {
        public ExportWizard()
        {
            InitializeComponent();
            renderJobs = new List<ExportJob>();
            reservedFiles = new List<string>();
            renderer = new Renderer();
            renderer.FilenameChanged += UpdateProgress;
            renderer.ProcessComplete += OnJobFinished;
            RenderFinished += OnAllFinished;
        }

        /// <summary>
        /// Lays out one page: its header (panel, picture, title) and its description.
        /// </summary>
        private static void SetupPage(WizardPage page, Panel header, PictureBox picture, Label title, Label info, string text)
        {
            header.Dock = DockStyle.Top;
            header.Height = 48;
            header.BackColor = SystemColors.Window;
            picture.Location = new Point(8, 8);
            picture.Size = new Size(32, 32);
            title.Location = new Point(48, 8);
            title.Size = new Size(400, 20);
            title.Font = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold);
            title.Text = text;
            header.Controls.Add(picture);
            header.Controls.Add(title);
            info.Location = new Point(12, 56);
            info.Size = new Size(440, 20);
            page.Controls.Add(info);
            page.Controls.Add(header);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.wizard = new Wizard();
            this.page1 = new WizardPage();
            this.page2 = new WizardPage();
            this.settingsPage = new WizardPage();
            this.page3 = new WizardPage();
            this.page4 = new WizardPage();
            this.headerPanel1 = new Panel();
            this.headerPanel2 = new Panel();
            this.headerPanel3 = new Panel();
            this.headerPanel4 = new Panel();
            this.settingsHeaderPanel = new Panel();
            this.headerLabel1 = new Label();
            this.headerLabel2 = new Label();
            this.headerLabel3 = new Label();
            this.headerLabel4 = new Label();
            this.settingsHeaderLabel = new Label();
            this.headerPicture1 = new PictureBox();
            this.headerPicture2 = new PictureBox();
            this.headerPicture3 = new PictureBox();
            this.headerPicture4 = new PictureBox();
            this.settingsHeaderPicture = new PictureBox();
            this.infoLabel1 = new Label();
            this.infoLabel2 = new Label();
            this.infoLabel3 = new Label();
            this.infoLabel4 = new Label();
            this.descriptionLabel = new Label();
            this.playlistListView = new ListView();
            this.selectAllCheckBox = new CheckBox();
            this.outputGroupBox = new GroupBox();
            this.fileTypeLabel = new Label();
            this.fileTypeComboBox = new ComboBox();
            this.codecLabel = new Label();
            this.codecComboBox = new ComboBox();
            this.folderLabel = new Label();
            this.outputFolderTextBox = new TextBox();
            this.browseButton = new Button();
            this.mergeCheckBox = new CheckBox();
            this.folderBrowserDialog = new FolderBrowserDialog();
            this.progressListView = new ListViewEx();
            this.progressGroupBox = new GroupBox();
            this.currentFileLabel = new Label();
            this.totalProgressBar = new ProgressBar();
            this.totalProgressLabel = new Label();
            this.reportListView = new ListView();
            this.openFolderButton = new Button();
            this.SuspendLayout();
            SetupPage(this.page1, this.headerPanel1, this.headerPicture1, this.headerLabel1, this.infoLabel1, "Export");
            SetupPage(this.page2, this.headerPanel2, this.headerPicture2, this.headerLabel2, this.infoLabel2, "Recordings");
            SetupPage(this.settingsPage, this.settingsHeaderPanel, this.settingsHeaderPicture, this.settingsHeaderLabel, this.descriptionLabel, "Settings");
            SetupPage(this.page3, this.headerPanel3, this.headerPicture3, this.headerLabel3, this.infoLabel3, "Progress");
            SetupPage(this.page4, this.headerPanel4, this.headerPicture4, this.headerLabel4, this.infoLabel4, "Report");
            // 
            // page2: the recordings to export
            // 
            this.playlistListView.CheckBoxes = true;
            this.playlistListView.View = View.Details;
            this.playlistListView.Location = new Point(12, 80);
            this.playlistListView.Size = new Size(440, 180);
            this.playlistListView.ItemChecked += new ItemCheckedEventHandler(this.playlistListView_ItemChecked);
            this.selectAllCheckBox.Location = new Point(12, 266);
            this.selectAllCheckBox.Size = new Size(200, 20);
            this.selectAllCheckBox.Text = "All";
            this.selectAllCheckBox.Checked = true;
            this.selectAllCheckBox.CheckedChanged += new System.EventHandler(this.selectAllCheckBox_CheckedChanged);
            this.page2.Controls.Add(this.playlistListView);
            this.page2.Controls.Add(this.selectAllCheckBox);
            // 
            // settingsPage: file type, codec, output folder, merge
            // 
            this.outputGroupBox.Location = new Point(12, 80);
            this.outputGroupBox.Size = new Size(440, 190);
            this.fileTypeLabel.Location = new Point(10, 26);
            this.fileTypeLabel.Size = new Size(90, 20);
            this.fileTypeLabel.Text = "File type";
            this.fileTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.fileTypeComboBox.Location = new Point(110, 22);
            this.fileTypeComboBox.Size = new Size(310, 21);
            this.fileTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.fileTypeComboBox_SelectedIndexChanged);
            this.codecLabel.Location = new Point(10, 60);
            this.codecLabel.Size = new Size(90, 20);
            this.codecLabel.Text = "Codec";
            this.codecComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.codecComboBox.Location = new Point(110, 56);
            this.codecComboBox.Size = new Size(310, 21);
            this.codecComboBox.SelectedIndexChanged += new System.EventHandler(this.codecComboBox_SelectedIndexChanged);
            this.folderLabel.Location = new Point(10, 96);
            this.folderLabel.Size = new Size(90, 20);
            this.folderLabel.Text = "Folder";
            this.outputFolderTextBox.Location = new Point(110, 92);
            this.outputFolderTextBox.Size = new Size(270, 20);
            this.outputFolderTextBox.TextChanged += new System.EventHandler(this.OutputSettings_Changed);
            this.browseButton.Location = new Point(386, 90);
            this.browseButton.Size = new Size(34, 23);
            this.browseButton.Text = "...";
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            this.mergeCheckBox.Location = new Point(110, 128);
            this.mergeCheckBox.Size = new Size(300, 20);
            this.mergeCheckBox.Text = "Merge into one file";
            this.mergeCheckBox.CheckedChanged += new System.EventHandler(this.AudioSettings_Changed);
            this.outputGroupBox.Controls.Add(this.fileTypeLabel);
            this.outputGroupBox.Controls.Add(this.fileTypeComboBox);
            this.outputGroupBox.Controls.Add(this.codecLabel);
            this.outputGroupBox.Controls.Add(this.codecComboBox);
            this.outputGroupBox.Controls.Add(this.folderLabel);
            this.outputGroupBox.Controls.Add(this.outputFolderTextBox);
            this.outputGroupBox.Controls.Add(this.browseButton);
            this.outputGroupBox.Controls.Add(this.mergeCheckBox);
            this.settingsPage.Controls.Add(this.outputGroupBox);
            this.settingsPage.PageEnter += new System.EventHandler<WizardPageEventArgs>(this.SettingsPage_Enter);
            // 
            // page3: rendering with per-file and overall progress
            // 
            this.progressListView.View = View.Details;
            this.progressListView.Location = new Point(12, 80);
            this.progressListView.Size = new Size(440, 150);
            this.progressGroupBox.Location = new Point(12, 236);
            this.progressGroupBox.Size = new Size(440, 60);
            this.currentFileLabel.Location = new Point(10, 16);
            this.currentFileLabel.Size = new Size(420, 16);
            this.totalProgressBar.Location = new Point(10, 34);
            this.totalProgressBar.Size = new Size(360, 18);
            this.totalProgressLabel.Location = new Point(376, 36);
            this.totalProgressLabel.Size = new Size(60, 16);
            this.progressGroupBox.Controls.Add(this.currentFileLabel);
            this.progressGroupBox.Controls.Add(this.totalProgressBar);
            this.progressGroupBox.Controls.Add(this.totalProgressLabel);
            this.page3.Controls.Add(this.progressListView);
            this.page3.Controls.Add(this.progressGroupBox);
            this.page3.PageEnter += new System.EventHandler<WizardPageEventArgs>(this.ProcessPage_Enter);
            // 
            // page4: the report
            // 
            this.reportListView.View = View.Details;
            this.reportListView.Location = new Point(12, 80);
            this.reportListView.Size = new Size(440, 180);
            this.openFolderButton.Location = new Point(12, 266);
            this.openFolderButton.Size = new Size(120, 23);
            this.openFolderButton.Text = "Open folder";
            this.openFolderButton.Click += new System.EventHandler(this.openFolderButton_Click);
            this.page4.Controls.Add(this.reportListView);
            this.page4.Controls.Add(this.openFolderButton);
            this.page4.PageEnter += new System.EventHandler<WizardPageEventArgs>(this.ReportPage_Enter);
            // 
            // wizard
            // 
            this.wizard.Dock = DockStyle.Fill;
            this.wizard.AddPage(this.page1);
            this.wizard.AddPage(this.page2);
            this.wizard.AddPage(this.settingsPage);
            this.wizard.AddPage(this.page3);
            this.wizard.AddPage(this.page4);
            // 
            // ExportWizard
            // 
            this.ClientSize = new Size(464, 360);
            this.Controls.Add(this.wizard);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Export";
            this.Load += new System.EventHandler(this.HQ_Load);
            this.FormClosing += new FormClosingEventHandler(this.HQ_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
