using System;
using System.Drawing;
using System.Windows.Forms;
using VoiceAgain;
using ZalriDor.TimeMorph;
using ZalriDor.TimeMorph.Keymapping;
using ZalriDor.TMGlue;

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
		private ListBox playlistBox;
		private HijackingManager view;
		private PlaylistHolder current;
		private bool listing;
		/// <summary>
		/// The playback controller; it joins the hub for the life of the program.
		/// </summary>
		private static Player player;

		public MainForm()
		{
			ConfigSettings.Instance.Load();
			this.InitializeComponent();
			view.SetControlsEnabled(false);
			if (player == null)
			{
				player = new Player(this);
			}
			UpdateDispatcher hub = UpdateDispatcher.Instance;
			hub.CurrentRecordingRequested += GetCurrentRecording;
			hub.SetPlayingRequested += SetPlaying;
			hub.PlayRequested += Play;
			hub.TogglePlayingRequested += TogglePlaying;
			hub.RepeatChanged += StoreRepeat;
			hub.DirtyChanged += StoreDirty;
		}

		/// <summary>
		/// The transport's play (true) and pause (false): the player plays from the position or
		/// the selection and the view follows it.
		/// </summary>
		private void SetPlaying(bool playing)
		{
			if (playing)
			{
				UpdateDispatcher.Instance.RaiseStartPlayRequested(false);
				if (UpdateDispatcher.Instance.RaiseIsPlayingRequested())
				{
					UpdateDispatcher.Instance.RaiseStartPlaybackTimerRequested();
				}
			}
			else
			{
				// The paused position becomes the anchor, so the next play goes on from it.
				TimelineState.Instance.AnchorPosition = TimelineState.Instance.Position;
				UpdateDispatcher.Instance.RaiseEndPlayRequested();
			}
		}

		private void Play()
		{
			SetPlaying(true);
		}

		private void TogglePlaying()
		{
			SetPlaying(!UpdateDispatcher.Instance.RaiseIsPlayingRequested());
		}

		private void StoreRepeat(object sender, bool repeatOn)
		{
			ConfigSettings.Instance.RepeatToggleState = repeatOn;
		}

		private void StoreDirty(bool dirty)
		{
			ProjectFile.Instance.DirtyProject = dirty;
		}

		/// <summary>
		/// The recording shown in the view, the one the hub hands out as current.
		/// </summary>
		internal PlaylistHolder GetCurrentRecording()
		{
			return current;
		}

		/// <summary>
		/// Adds a recording to the playlist (loading its audio where needed) and makes it current.
		/// </summary>
		internal void AddRecording(PlaylistHolder holder)
		{
			LoadAudio(holder);
			ShowRecordings();
			playlistBox.SelectedItem = holder;
		}

		/// <summary>
		/// Decodes the recording's audio, with the load dialog, where it is not loaded yet.
		/// </summary>
		private void LoadAudio(PlaylistHolder holder)
		{
			if (!BufferedFile.GetBF.HasPlaylistHolder(holder))
			{
				using (LoadDialog dialog = new LoadDialog(holder))
				{
					dialog.ShowDialog(this);
				}
			}
		}

		/// <summary>
		/// Lists the project's recordings.
		/// </summary>
		private void ShowRecordings()
		{
			listing = true;
			playlistBox.BeginUpdate();
			playlistBox.Items.Clear();
			foreach (PlaylistHolder holder in BufferedFile.GetBF.PlayFiles)
			{
				playlistBox.Items.Add(holder);
			}
			playlistBox.SelectedItem = current;
			playlistBox.EndUpdate();
			listing = false;
		}

		private void OnPlaylistSelectionChanged(object sender, EventArgs e)
		{
			PlaylistHolder holder = playlistBox.SelectedItem as PlaylistHolder;
			if (!listing && holder != current)
			{
				SetCurrent(holder);
			}
		}

		/// <summary>
		/// Makes the recording current: its audio is loaded where it is not yet, and the view
		/// shows its duration, peaks and name.
		/// </summary>
		private void SetCurrent(PlaylistHolder holder)
		{
			current = holder;
			if (holder != null)
			{
				LoadAudio(holder);
				BufferedFile.GetBF.LoadPlayFile(holder);
				TimeSpan duration = BufferedFile.GetBF.FetchTimeSpan(holder);
				if (duration > TimeSpan.Zero)
				{
					TimelineState.Instance.Duration = duration;
				}
			}
			TimelineState.Instance.SelectionStart = TimeSpan.Zero;
			TimelineState.Instance.SelectionEnd = TimeSpan.Zero;
			TimelineState.Instance.Position = TimeSpan.Zero;
			TimelineState.Instance.AnchorPosition = TimeSpan.Zero;
			view.SetControlsEnabled(holder != null);
			view.Reset();
		}

		private void OnAddRecordingClick(object sender, EventArgs e)
		{
			using (Playlist wizard = new Playlist())
			{
				bool failed = true;
				wizard.PostAnalysisCompleted += delegate(bool error) { failed = error; };
				if (wizard.ShowDialog(this) == DialogResult.OK && !failed)
				{
					PlaylistHolder holder = BufferedFile.GetBF.FindClipWithPath(wizard.Selected);
					if (holder != null)
					{
						AddRecording(holder);
					}
				}
			}
			// The wizard's RemoveAudioClip clears the play file, so the current recording is handed back.
			if (current != null)
			{
				BufferedFile.GetBF.LoadPlayFile(current);
			}
		}

		private void OnNoiseReductionClick(object sender, EventArgs e)
		{
			if (current != null)
			{
				using (NoiseReductionDialog dialog = new NoiseReductionDialog(current))
				{
					dialog.ShowDialog(this);
				}
				view.Redraw(true);
			}
		}

		/// <summary>
		/// Opens a project: its recordings replace the playlist and the first becomes current.
		/// </summary>
		internal void OpenProject(string path)
		{
			using (FProgress dialog = new FProgress(path))
			{
				dialog.ShowDialog(this);
				current = null;
				ShowRecordings();
				if (playlistBox.Items.Count > 0)
				{
					playlistBox.SelectedIndex = 0;
				}
				if (dialog.Error)
				{
					MessageBox.Show(this, dialog.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void OnOpenProjectClick(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					OpenProject(dialog.FileName);
				}
			}
		}

		private void OnSaveProjectClick(object sender, EventArgs e)
		{
			string path = ProjectFile.Instance.FilePath;
			if (string.IsNullOrEmpty(path))
			{
				using (SaveFileDialog dialog = new SaveFileDialog())
				{
					if (dialog.ShowDialog(this) != DialogResult.OK)
					{
						return;
					}
					path = dialog.FileName;
				}
			}
			try
			{
				ProjectFile.Instance.Save(path, false);
				ProjectFile.Instance.DirtyProject = false;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void OnProjectPropertiesClick(object sender, EventArgs e)
		{
			using (FProjectProperties dialog = new FProjectProperties())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					ProjectFile.Instance.Title = dialog.ProjectTitle;
					ProjectFile.Instance.Details = dialog.ProjectDetails;
					ProjectFile.Instance.DirtyProject = true;
				}
			}
		}

		private void OnItemPropertiesClick(object sender, EventArgs e)
		{
			if (current == null)
			{
				return;
			}
			using (FItemProperties dialog = new FItemProperties(current))
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					current.Name = dialog.ItemName;
					current.Details = dialog.Details;
					current.Writer = dialog.Writer;
					current.Copyright = dialog.Copyright;
					current.Notes = dialog.Notes;
					ProjectFile.Instance.DirtyProject = true;
					ShowRecordings();
					view.UpdatePlaylistName();
				}
			}
		}

		private void OnExportClick(object sender, EventArgs e)
		{
			using (ExportWizard dialog = new ExportWizard())
			{
				dialog.ShowDialog(this);
			}
		}

		private void OnImportCdClick(object sender, EventArgs e)
		{
			using (CdTrackImportForm dialog = new CdTrackImportForm())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					foreach (PlaylistHolder holder in dialog.SelectedTracks)
					{
						AddRecording(holder);
					}
				}
			}
		}

		private void OnOptionsClick(object sender, EventArgs e)
		{
			using (OptionsDialog dialog = new OptionsDialog())
			{
				dialog.DeviceManager = new DeviceManager();
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					ConfigSettings.Instance.Save();
					UpdateDispatcher.Instance.RaiseColorSchemeChanged((ColorSchemeType)ConfigSettings.Instance.ColorScheme);
				}
			}
		}

		private void OnAboutClick(object sender, EventArgs e)
		{
			using (AboutForm dialog = new AboutForm())
			{
				dialog.Manager = new DeviceManager();
				dialog.ShowDialog(this);
			}
		}

		/// <summary>
		/// Shows what is new while the setting that its check box stores is on.
		/// </summary>
		internal bool ShowChangeLog()
		{
			if (!ConfigSettings.Instance.ShowTOD)
			{
				return false;
			}
			using (ChangeLogForm dialog = new ChangeLogForm())
			{
				dialog.ShowDialog(this);
			}
			return true;
		}

		/// <summary>
		/// A pressed key runs the shortcuts bound to it; 256 and 260 are WM_KEYDOWN and
		/// WM_SYSKEYDOWN, so key-up and character messages go on to the base handler.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if ((msg.Msg == 256 || msg.Msg == 260) && RunShortcuts(keyData, true))
			{
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// A released key ends the hold of the shortcuts bound to it (KeyPreview brings it here).
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			RunShortcuts(e.KeyData, false);
			base.OnKeyUp(e);
		}

		/// <summary>
		/// Runs each enabled shortcut whose key string, as the key capture dialog writes it,
		/// is the key's, while a recording is current; false when none is bound to the key.
		/// </summary>
		private bool RunShortcuts(Keys keyData, bool down)
		{
			string key = KeyMappingForm.KeyToken(keyData & Keys.KeyCode);
			if (current == null || key.Length == 0)
			{
				return false;
			}
			if ((keyData & Keys.Shift) != 0)
			{
				key += " " + KeyMappingForm.kShift;
			}
			if ((keyData & Keys.Control) != 0)
			{
				key += " " + KeyMappingForm.kCntrl;
			}
			bool found = false;
			foreach (KeymapInfo keymap in KeymapStore.Instance.Keymaps)
			{
				if (keymap.Enable && keymap.Key == key)
				{
					RunCommand(keymap.CommandID, down);
					found = true;
				}
			}
			return found;
		}

		/// <summary>
		/// A shortcut's command, done by the action the program has for it: stop, rewind and fast
		/// forward by the view's transport (the latter two held until the key's up), the others
		/// on the key's down. The speed, skip-silence, tone and volume commands have no action.
		/// </summary>
		private void RunCommand(KeyWatchID command, bool down)
		{
			if (command == KeyWatchID.kBBStopActionID || command == KeyWatchID.kBBRewindActionID || command == KeyWatchID.kBBFastForwardActionID)
			{
				view.PressTransport(command, down);
				return;
			}
			if (!down)
			{
				return;
			}
			switch (command)
			{
				case KeyWatchID.kBBPlayActionID:
					UpdateDispatcher.Instance.RaiseSetPlayingRequested(true);
					break;
				case KeyWatchID.kBBInstantReplayActionID:
					view.ShiftBackward();
					break;
				case KeyWatchID.kBBInstantForwardActionID:
					view.ShiftForward();
					break;
				case KeyWatchID.kBBGoToBeginningActionID:
					view.GoToStart();
					break;
				case KeyWatchID.kBBGoToEndActionID:
					view.GoToEnd();
					break;
				case KeyWatchID.kBBSetBookmarkActionID:
					UpdateDispatcher.Instance.RaiseAddAnnotationRequested(TimelineState.Instance.Position, TimelineState.Instance.Position);
					break;
				case KeyWatchID.kBBNextBookmarkActionID:
					view.GoToNextMarker();
					break;
				case KeyWatchID.kBBPreviousBookmarkActionID:
					view.GoToPreviousMarker();
					break;
				case KeyWatchID.kBBNextRecordingActionID:
					if (playlistBox.SelectedIndex < playlistBox.Items.Count - 1)
					{
						playlistBox.SelectedIndex++;
					}
					break;
				case KeyWatchID.kBBPreviousRecordingActionID:
					if (playlistBox.SelectedIndex > 0)
					{
						playlistBox.SelectedIndex--;
					}
					break;
				case KeyWatchID.kBBUIMiniModeActionID:
					WindowState = FormWindowState.Minimized;
					break;
				case KeyWatchID.kBBUIMaxModeActionID:
					WindowState = FormWindowState.Normal;
					break;
			}
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			ShowChangeLog();
		}

		private void OnViewSizeChanged(object sender, EventArgs e)
		{
			view.UpdateScrollRange();
			view.Redraw(true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				UpdateDispatcher hub = UpdateDispatcher.Instance;
				hub.CurrentRecordingRequested -= GetCurrentRecording;
				hub.SetPlayingRequested -= SetPlaying;
				hub.PlayRequested -= Play;
				hub.TogglePlayingRequested -= TogglePlaying;
				hub.RepeatChanged -= StoreRepeat;
				hub.DirtyChanged -= StoreDirty;
			}
			base.Dispose(disposing);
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
			this.addRecordingMenuItem = new ToolStripMenuItem("&Add recording...", null, new EventHandler(this.OnAddRecordingClick));
			this.importCdMenuItem = new ToolStripMenuItem("&Import CD tracks...", null, new EventHandler(this.OnImportCdClick));
			this.openProjectMenuItem = new ToolStripMenuItem("&Open project...", null, new EventHandler(this.OnOpenProjectClick));
			this.saveProjectMenuItem = new ToolStripMenuItem("&Save project", null, new EventHandler(this.OnSaveProjectClick));
			this.exportMenuItem = new ToolStripMenuItem("&Export...", null, new EventHandler(this.OnExportClick));
			this.exitMenuItem = new ToolStripMenuItem("E&xit", null, new EventHandler(this.OnExitClick));
			this.editMenu = new ToolStripMenuItem("&Edit");
			this.projectPropertiesMenuItem = new ToolStripMenuItem("&Project properties...", null, new EventHandler(this.OnProjectPropertiesClick));
			this.itemPropertiesMenuItem = new ToolStripMenuItem("&Item properties...", null, new EventHandler(this.OnItemPropertiesClick));
			this.noiseReductionMenuItem = new ToolStripMenuItem("&Noise reduction...", null, new EventHandler(this.OnNoiseReductionClick));
			this.optionsMenuItem = new ToolStripMenuItem("&Options...", null, new EventHandler(this.OnOptionsClick));
			this.helpMenu = new ToolStripMenuItem("&Help");
			this.aboutMenuItem = new ToolStripMenuItem("&About...", null, new EventHandler(this.OnAboutClick));
			this.playlistBox = new ListBox();
			this.view = new HijackingManager();
			this.SuspendLayout();
			this.playlistBox.Dock = DockStyle.Left;
			this.playlistBox.Width = 180;
			this.playlistBox.IntegralHeight = false;
			this.playlistBox.SelectedIndexChanged += new EventHandler(this.OnPlaylistSelectionChanged);
			this.view.Dock = DockStyle.Fill;
			this.view.SizeChanged += new EventHandler(this.OnViewSizeChanged);
			this.fileMenu.DropDownItems.AddRange(new ToolStripItem[] {
				this.addRecordingMenuItem, this.importCdMenuItem, new ToolStripSeparator(),
				this.openProjectMenuItem, this.saveProjectMenuItem, new ToolStripSeparator(),
				this.exportMenuItem, new ToolStripSeparator(), this.exitMenuItem});
			this.editMenu.DropDownItems.AddRange(new ToolStripItem[] {
				this.projectPropertiesMenuItem, this.itemPropertiesMenuItem, this.noiseReductionMenuItem,
				new ToolStripSeparator(), this.optionsMenuItem});
			this.helpMenu.DropDownItems.Add(this.aboutMenuItem);
			this.menuStrip.Items.AddRange(new ToolStripItem[] { this.fileMenu, this.editMenu, this.helpMenu });
			this.Controls.Add(this.view);
			this.Controls.Add(this.playlistBox);
			this.Controls.Add(this.menuStrip);
			this.MainMenuStrip = this.menuStrip;
			this.KeyPreview = true;
			this.ClientSize = new Size(800, 500);
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = Application.ProductName;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
