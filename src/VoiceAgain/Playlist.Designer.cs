using System.Drawing;
using System.Windows.Forms;
using A;

namespace VoiceAgain
{
    public sealed partial class Playlist
    {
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
            this.components = new System.ComponentModel.Container();
            this.wizardButtons = new Wizard();
            this.headerBar = new HeaderPanel();
            this.fileBar = new HeaderPanel();
            this.noiseBar = new HeaderPanel();
            this.volumeBar = new HeaderPanel();
            this.statusBar = new HeaderPanel();
            this.filePanel = new Panel();
            this.noisePanel = new Panel();
            this.volumePanel = new Panel();
            this.statusPanel = new Panel();
            this.footerPanel = new Panel();
            this.fileTitleLabel = new Label();
            this.fileDescriptionLabel = new Label();
            this.noiseTitleLabel = new Label();
            this.noiseDescriptionLabel = new Label();
            this.volumeTitleLabel = new Label();
            this.statusTitleLabel = new Label();
            this.statusLabel = new Label();
            this.percentLabel = new Label();
            this.footerLabel = new Label();
            this.footerDescriptionLabel = new Label();
            this.fileIcon = new PictureBox();
            this.noiseIcon = new PictureBox();
            this.volumeIcon = new PictureBox();
            this.statusIcon = new PictureBox();
            this.footerIcon = new PictureBox();
            this.grpFile = new GroupBox();
            this.fileEdit = new TextBox();
            this.fileSelectButton = new Button();
            this.noiseEnable = new CheckBox();
            this.grpNoiseReductionOptions = new GroupBox();
            this.nrMinLabel = new Label();
            this.nrMaxLabel = new Label();
            this.nrAmountTrack = new TrackBar();
            this.nrAmountLabel = new Label();
            this.nrAmountBox = new NumericUpDown();
            this.processOrderLabel = new Label();
            this.nrNoiseProcessButton = new RadioButton();
            this.nrVolumeProcessButton = new RadioButton();
            this.grpVolumeOptions = new GroupBox();
            this.volumeAmountLabel = new Label();
            this.volumeAmountTrack = new TrackBar();
            this.volumeAmountBox = new NumericUpDown();
            this.previewCheck = new CheckBox();
            this.bypassCheck = new CheckBox();
            this.overallProgression = new ProgressBar();
            this.fileOpen = new OpenFileDialog();
            this.screenTimer = new Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.nrAmountTrack)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nrAmountBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.volumeAmountTrack)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.volumeAmountBox)).BeginInit();
            this.SuspendLayout();
            // 
            // headerBar
            // 
            this.headerBar.Location = new Point(0, 0);
            this.headerBar.Size = new Size(480, 8);
            // 
            // file section
            // 
            this.fileBar.Location = new Point(0, 8);
            this.fileBar.Size = new Size(480, 4);
            this.filePanel.Location = new Point(0, 12);
            this.filePanel.Size = new Size(480, 70);
            this.fileIcon.Location = new Point(8, 8);
            this.fileIcon.Size = new Size(32, 32);
            this.fileTitleLabel.Location = new Point(48, 4);
            this.fileTitleLabel.Size = new Size(120, 16);
            this.fileTitleLabel.Text = "Audio file";
            this.fileDescriptionLabel.Location = new Point(48, 20);
            this.fileDescriptionLabel.Size = new Size(120, 40);
            this.grpFile.Location = new Point(176, 4);
            this.grpFile.Size = new Size(296, 56);
            this.fileEdit.Location = new Point(8, 22);
            this.fileEdit.Size = new Size(240, 20);
            this.fileEdit.TextChanged += new System.EventHandler(this.fileEdit_TextChanged);
            this.fileSelectButton.Location = new Point(254, 20);
            this.fileSelectButton.Size = new Size(34, 23);
            this.fileSelectButton.Text = "...";
            this.fileSelectButton.Click += new System.EventHandler(this.previewPlayButton_Click);
            this.grpFile.Controls.Add(this.fileEdit);
            this.grpFile.Controls.Add(this.fileSelectButton);
            this.filePanel.Controls.Add(this.fileIcon);
            this.filePanel.Controls.Add(this.fileTitleLabel);
            this.filePanel.Controls.Add(this.fileDescriptionLabel);
            this.filePanel.Controls.Add(this.grpFile);
            // 
            // noise section
            // 
            this.noiseBar.Location = new Point(0, 82);
            this.noiseBar.Size = new Size(480, 4);
            this.noisePanel.Location = new Point(0, 86);
            this.noisePanel.Size = new Size(480, 130);
            this.noiseIcon.Location = new Point(8, 8);
            this.noiseIcon.Size = new Size(32, 32);
            this.noiseTitleLabel.Location = new Point(48, 4);
            this.noiseTitleLabel.Size = new Size(120, 16);
            this.noiseTitleLabel.Text = "Noise reduction";
            this.noiseDescriptionLabel.Location = new Point(48, 20);
            this.noiseDescriptionLabel.Size = new Size(120, 40);
            this.noiseEnable.Location = new Point(48, 64);
            this.noiseEnable.Size = new Size(120, 20);
            this.noiseEnable.Text = "Enable";
            this.noiseEnable.CheckedChanged += new System.EventHandler(this.noiseEnable_CheckedChanged);
            this.grpNoiseReductionOptions.Enabled = false;
            this.grpNoiseReductionOptions.Location = new Point(176, 4);
            this.grpNoiseReductionOptions.Size = new Size(296, 120);
            this.nrAmountLabel.Location = new Point(8, 20);
            this.nrAmountLabel.Size = new Size(60, 16);
            this.nrAmountLabel.Text = "Amount";
            this.nrAmountTrack.Location = new Point(70, 16);
            this.nrAmountTrack.Size = new Size(160, 45);
            this.nrAmountTrack.Maximum = 100;
            this.nrAmountTrack.TickFrequency = 10;
            this.nrAmountTrack.ValueChanged += new System.EventHandler(this.nrAmountTrack_ValueChanged);
            this.nrAmountBox.Location = new Point(236, 18);
            this.nrAmountBox.Size = new Size(52, 20);
            this.nrAmountBox.ValueChanged += new System.EventHandler(this.nrAmountBox_ValueChanged);
            this.nrMinLabel.Location = new Point(70, 52);
            this.nrMinLabel.Size = new Size(30, 14);
            this.nrMinLabel.Text = "0";
            this.nrMaxLabel.Location = new Point(200, 52);
            this.nrMaxLabel.Size = new Size(30, 14);
            this.nrMaxLabel.Text = "100";
            this.processOrderLabel.Location = new Point(8, 74);
            this.processOrderLabel.Size = new Size(100, 16);
            this.processOrderLabel.Text = "Volume";
            this.nrNoiseProcessButton.Location = new Point(110, 72);
            this.nrNoiseProcessButton.Size = new Size(80, 20);
            this.nrNoiseProcessButton.Text = "After";
            this.nrNoiseProcessButton.Checked = true;
            this.nrNoiseProcessButton.CheckedChanged += new System.EventHandler(this.noiseProcessButton_CheckedChanged);
            this.nrVolumeProcessButton.Location = new Point(196, 72);
            this.nrVolumeProcessButton.Size = new Size(80, 20);
            this.nrVolumeProcessButton.Text = "Before";
            this.nrVolumeProcessButton.CheckedChanged += new System.EventHandler(this.noiseProcessButton_CheckedChanged);
            this.nrAmountBox.Value = 50;
            this.grpNoiseReductionOptions.Controls.Add(this.nrAmountLabel);
            this.grpNoiseReductionOptions.Controls.Add(this.nrAmountTrack);
            this.grpNoiseReductionOptions.Controls.Add(this.nrAmountBox);
            this.grpNoiseReductionOptions.Controls.Add(this.nrMinLabel);
            this.grpNoiseReductionOptions.Controls.Add(this.nrMaxLabel);
            this.grpNoiseReductionOptions.Controls.Add(this.processOrderLabel);
            this.grpNoiseReductionOptions.Controls.Add(this.nrNoiseProcessButton);
            this.grpNoiseReductionOptions.Controls.Add(this.nrVolumeProcessButton);
            this.noisePanel.Controls.Add(this.noiseIcon);
            this.noisePanel.Controls.Add(this.noiseTitleLabel);
            this.noisePanel.Controls.Add(this.noiseDescriptionLabel);
            this.noisePanel.Controls.Add(this.noiseEnable);
            this.noisePanel.Controls.Add(this.grpNoiseReductionOptions);
            // 
            // volume section
            // 
            this.volumeBar.Location = new Point(0, 216);
            this.volumeBar.Size = new Size(480, 4);
            this.volumePanel.Location = new Point(0, 220);
            this.volumePanel.Size = new Size(480, 70);
            this.volumeIcon.Location = new Point(8, 8);
            this.volumeIcon.Size = new Size(32, 32);
            this.volumeTitleLabel.Location = new Point(48, 4);
            this.volumeTitleLabel.Size = new Size(120, 16);
            this.volumeTitleLabel.Text = "Volume";
            this.grpVolumeOptions.Enabled = false;
            this.grpVolumeOptions.Location = new Point(176, 4);
            this.grpVolumeOptions.Size = new Size(296, 60);
            this.volumeAmountLabel.Location = new Point(8, 20);
            this.volumeAmountLabel.Size = new Size(60, 16);
            this.volumeAmountLabel.Text = "Level %";
            this.volumeAmountTrack.Location = new Point(70, 16);
            this.volumeAmountTrack.Size = new Size(160, 45);
            this.volumeAmountTrack.Maximum = 200;
            this.volumeAmountTrack.TickFrequency = 20;
            this.volumeAmountTrack.ValueChanged += new System.EventHandler(this.volumeAmountTrack_ValueChanged);
            this.volumeAmountBox.Location = new Point(236, 18);
            this.volumeAmountBox.Size = new Size(52, 20);
            this.volumeAmountBox.Maximum = 200;
            this.volumeAmountBox.ValueChanged += new System.EventHandler(this.volumeAmountBox_ValueChanged);
            this.volumeAmountBox.Value = 100;
            this.grpVolumeOptions.Controls.Add(this.volumeAmountLabel);
            this.grpVolumeOptions.Controls.Add(this.volumeAmountTrack);
            this.grpVolumeOptions.Controls.Add(this.volumeAmountBox);
            this.volumePanel.Controls.Add(this.volumeIcon);
            this.volumePanel.Controls.Add(this.volumeTitleLabel);
            this.volumePanel.Controls.Add(this.grpVolumeOptions);
            // 
            // status section
            // 
            this.statusBar.Location = new Point(0, 290);
            this.statusBar.Size = new Size(480, 4);
            this.statusPanel.Location = new Point(0, 294);
            this.statusPanel.Size = new Size(480, 70);
            this.statusIcon.Location = new Point(8, 8);
            this.statusIcon.Size = new Size(32, 32);
            this.statusTitleLabel.Location = new Point(48, 4);
            this.statusTitleLabel.Size = new Size(120, 16);
            this.statusTitleLabel.Text = "Status";
            this.previewCheck.Appearance = Appearance.Button;
            this.previewCheck.Location = new Point(48, 24);
            this.previewCheck.Size = new Size(80, 23);
            this.previewCheck.Text = "Preview";
            this.previewCheck.CheckedChanged += new System.EventHandler(this.previewCheck_CheckedChanged);
            this.bypassCheck.Location = new Point(48, 48);
            this.bypassCheck.Size = new Size(120, 20);
            this.bypassCheck.Text = "Bypass";
            this.bypassCheck.CheckedChanged += new System.EventHandler(this.bypassCheck_CheckedChanged);
            this.statusLabel.Location = new Point(176, 8);
            this.statusLabel.Size = new Size(296, 16);
            this.overallProgression.Location = new Point(176, 28);
            this.overallProgression.Size = new Size(250, 18);
            this.percentLabel.Location = new Point(432, 30);
            this.percentLabel.Size = new Size(44, 16);
            this.statusPanel.Controls.Add(this.statusIcon);
            this.statusPanel.Controls.Add(this.statusTitleLabel);
            this.statusPanel.Controls.Add(this.previewCheck);
            this.statusPanel.Controls.Add(this.bypassCheck);
            this.statusPanel.Controls.Add(this.statusLabel);
            this.statusPanel.Controls.Add(this.overallProgression);
            this.statusPanel.Controls.Add(this.percentLabel);
            // 
            // footer
            // 
            this.footerPanel.Location = new Point(0, 364);
            this.footerPanel.Size = new Size(480, 30);
            this.footerIcon.Location = new Point(8, 4);
            this.footerIcon.Size = new Size(16, 16);
            this.footerLabel.Location = new Point(28, 4);
            this.footerLabel.Size = new Size(120, 16);
            this.footerDescriptionLabel.Location = new Point(150, 4);
            this.footerDescriptionLabel.Size = new Size(320, 16);
            this.footerPanel.Controls.Add(this.footerIcon);
            this.footerPanel.Controls.Add(this.footerLabel);
            this.footerPanel.Controls.Add(this.footerDescriptionLabel);
            // 
            // wizardButtons
            // 
            this.wizardButtons.Dock = DockStyle.Bottom;
            this.wizardButtons.Height = 40;
            this.wizardButtons.NextClick += new System.EventHandler(this.analyzeButton_Click);
            // 
            // screenTimer
            // 
            this.screenTimer.Interval = 500;
            this.screenTimer.Tick += new System.EventHandler(this.screenTimer_Tick);
            // 
            // Playlist
            // 
            this.ClientSize = new Size(480, 434);
            this.Controls.Add(this.headerBar);
            this.Controls.Add(this.fileBar);
            this.Controls.Add(this.filePanel);
            this.Controls.Add(this.noiseBar);
            this.Controls.Add(this.noisePanel);
            this.Controls.Add(this.volumeBar);
            this.Controls.Add(this.volumePanel);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.statusPanel);
            this.Controls.Add(this.footerPanel);
            this.Controls.Add(this.wizardButtons);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add recording";
            this.Load += new System.EventHandler(this.Playlist_Load);
            this.Shown += new System.EventHandler(this.Playlist_Shown);
            this.FormClosing += new FormClosingEventHandler(this.Playlist_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.nrAmountTrack)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nrAmountBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.volumeAmountTrack)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.volumeAmountBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
