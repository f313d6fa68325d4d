using System;
using System.Drawing;
using System.Windows.Forms;

namespace A
{
	/// <summary>
	/// The program's main window: one command for each screen, the project's recordings and the
	/// view of the current one.
	/// </summary>
	public sealed class MainForm : Form
	{
		private MenuStrip menuStrip;
		private ToolStripMenuItem fileMenu;
		private ToolStripMenuItem addRecordingMenuItem;
		private ToolStripMenuItem importCdMenuItem;
		private ToolStripMenuItem openProjectMenuItem;
		private ToolStripMenuItem saveProjectMenuItem;
		private ToolStripMenuItem exitMenuItem;
		private ToolStripMenuItem editMenu;
		private ToolStripMenuItem projectPropertiesMenuItem;
		private ToolStripMenuItem itemPropertiesMenuItem;
		private ToolStripMenuItem noiseReductionMenuItem;
		private ToolStripMenuItem exportMenuItem;
		private ToolStripMenuItem optionsMenuItem;
		private ToolStripMenuItem helpMenu;
		private ToolStripMenuItem aboutMenuItem;

		public MainForm()
		{
			ConfigSettings.Instance.Load();
			this.InitializeComponent();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			ConfigSettings.Instance.Save();
		}

		private void OnExitClick(object sender, EventArgs e)
		{
			Close();
		}

		private void InitializeComponent()
		{
			this.menuStrip = new MenuStrip();
			this.fileMenu = new ToolStripMenuItem("&File");
			this.addRecordingMenuItem = new ToolStripMenuItem("&Add recording...");
			this.importCdMenuItem = new ToolStripMenuItem("&Import CD tracks...");
			this.openProjectMenuItem = new ToolStripMenuItem("&Open project...");
			this.saveProjectMenuItem = new ToolStripMenuItem("&Save project");
			this.exportMenuItem = new ToolStripMenuItem("&Export...");
			this.exitMenuItem = new ToolStripMenuItem("E&xit", null, new EventHandler(this.OnExitClick));
			this.editMenu = new ToolStripMenuItem("&Edit");
			this.projectPropertiesMenuItem = new ToolStripMenuItem("&Project properties...");
			this.itemPropertiesMenuItem = new ToolStripMenuItem("&Item properties...");
			this.noiseReductionMenuItem = new ToolStripMenuItem("&Noise reduction...");
			this.optionsMenuItem = new ToolStripMenuItem("&Options...");
			this.helpMenu = new ToolStripMenuItem("&Help");
			this.aboutMenuItem = new ToolStripMenuItem("&About...");
			this.SuspendLayout();
			this.fileMenu.DropDownItems.AddRange(new ToolStripItem[] {
				this.addRecordingMenuItem, this.importCdMenuItem, new ToolStripSeparator(),
				this.openProjectMenuItem, this.saveProjectMenuItem, new ToolStripSeparator(),
				this.exportMenuItem, new ToolStripSeparator(), this.exitMenuItem});
			this.editMenu.DropDownItems.AddRange(new ToolStripItem[] {
				this.projectPropertiesMenuItem, this.itemPropertiesMenuItem, this.noiseReductionMenuItem,
				new ToolStripSeparator(), this.optionsMenuItem});
			this.helpMenu.DropDownItems.Add(this.aboutMenuItem);
			this.menuStrip.Items.AddRange(new ToolStripItem[] { this.fileMenu, this.editMenu, this.helpMenu });
			this.Controls.Add(this.menuStrip);
			this.MainMenuStrip = this.menuStrip;
			this.ClientSize = new Size(800, 500);
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = Application.ProductName;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
