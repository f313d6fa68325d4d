using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using ZalriDor.TimeMorph;
using ZalriDor.TimeMorph.Audio;

namespace A
{
	public sealed partial class UH : Form
	{
		//	Indicates the first time through the page
		private bool initialized;
		//	Indicates running as stereo
		private bool isStereo;
		//	The actual queue to run over
		List<RenderJob> renderQueue;
		string outputDirectory;
		//	Our audio manipulator.
		Renderer audioManipulator;
		//	The manipulation thread
		Thread renderThread;
		bool abortRender;
		int currentIndex;
		bool loadingFileFormats;
		bool loadingRenderStrings;
		List<String> destinationFiles;

		private delegate void RenderComplete(bool error, string message);
		private event RenderComplete RenderCompleted;

		private IContainer components;
		private Wizard wizard;
		private WizardPage wizardPage1;
		private WizardPage wizardPage2;
		private WizardPage wizardPage3;
		private WizardPage wizardPage4;
		private Panel headerPanel1;
		private Label headerLabel1;
		private Panel headerPanel2;
		private Label headerLabel2;
		private Panel headerPanel3;
		private Label headerLabel3;
		private Panel headerPanel4;
		private Label headerLabel4;
		private PictureBox headerPictureBox1;
		private PictureBox headerPictureBox2;
		private PictureBox headerPictureBox3;
		private PictureBox headerPictureBox4;
		private Label descriptionLabel1;
		private Label descriptionLabel2;
		private Label descriptionLabel3;
		private Label descriptionLabel4;
		private GroupBox progressGroupBox;
		private Label progressLabel;
		private ProgressBar overallProgressBar;
		private ListView playlistListView;
		private Button openFolderButton;
		private WizardPage outputPage;
		private Panel outputHeaderPanel;
		private Label outputHeaderLabel;
		private PictureBox outputHeaderPictureBox;
		private Label outputDescriptionLabel;
		private GroupBox outputGroupBox;
		private Button browseButton;
		private TextBox outputDirectoryTextBox;
		private Label outputDirectoryLabel;
		private Label renderStringLabel;
		private Label fileFormatLabel;
		private ComboBox renderStringComboBox;
		private ComboBox fileFormatComboBox;
		private CheckBox mergeCheckBox;
		private FolderBrowserDialog folderBrowserDialog;
		private CheckBox selectAllCheckBox;
		private ListView resultsListView;
		private ListViewEx progressListView;
		private Label currentFileLabel;

		//Called by the render thread when it completes
		private void OnRenderCompleted(bool error, string message)
		{
			//If I have a call back registered, call it.
			if (RenderCompleted != null)
			{
				RenderCompleted.Invoke(error, message);
			}
		}

		//Called when the form loads
		void UH_Load(object sender, EventArgs e)
		{
			this.AddPlaylistColumns();
			this.AddPlaylists();
			// Falls back to the user's Documents folder when no output folder is saved.
			if (string.IsNullOrEmpty(ConfigSettings.Instance.RenderFolder))
			{
				ConfigSettings.Instance.RenderFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			}

			outputDirectoryTextBox.Text = ConfigSettings.Instance.RenderFolder;
		}

		//Adds the columns to the list box.
		private void AddPlaylistColumns()
		{
			ColumnHeader nameColumn = new ColumnHeader();
			nameColumn.Name = TH.NV(30189);
			nameColumn.Text = TH.NV(2490);
			nameColumn.Width = 200;
			int nameIndex = playlistListView.Columns.Add(nameColumn);

			ColumnHeader fileColumn = new ColumnHeader();
			fileColumn.Name = TH.NV(30189);
			fileColumn.Text = TH.NV(4973);
			fileColumn.Width = 100;
			int fileIndex = playlistListView.Columns.Add(fileColumn);
		}

		//Adds the playlist holders from settings manager.
		private void AddPlaylists()
		{
			foreach (PlaylistHolder holder in BufferedFile.GetBF.PlayFiles)
			{
				//Only add if it is not a temporary file
				if (!holder.Offline)
				{
					string name = holder.Name;
					ListViewItem item = new ListViewItem(name);

					string filename = holder.Filename;
					ListViewItem.ListViewSubItem fileSubItem = new ListViewItem.ListViewSubItem();
					fileSubItem.Text = filename;
					ListViewItem.ListViewSubItem addedSubItem = item.SubItems.Add(fileSubItem);

					//I keep a reference in tag to my playlist
					item.Tag = holder;

					item.Checked = true;

					ListViewItem addedItem = playlistListView.Items.Add(item);
				}
			}
		}

		//select all items.
		void selectAllCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			foreach (ListViewItem item in playlistListView.Items)
			{
				// Each change raises playlistListView_ItemChecked for that item.
				item.Checked = selectAllCheckBox.Checked;
			}
		}

		//Called when the form closes - ensures the render thread has finished.
		void UH_FormClosing(object sender, FormClosingEventArgs e)
		{
			//If no thread, all safe.
			if (renderThread != null)
			{
				//If the thread is still active
				if (renderThread.IsAlive)
				{
					//Ask the user if they want to abort the render.
					if (DialogResult.Yes == MessageBox.Show(Resources.ABORT_RENDER_MESSAGE, Resources.ABORT_RENDER_CAPTION, MessageBoxButtons.YesNo))
					{
						//Ask nicely the thread to stop
						audioManipulator.AbortThread = true;
						abortRender = true;
						// Join has no timeout, so the UI waits until the render thread exits
						// before the form closes.
						renderThread.Join();
					}
					else
					{
						// Choosing No keeps the form open and the render running.
						e.Cancel = true;
					}
				}
			}
		}

		//Called when the user changes the selections 
		void FormatPage_Initialize(object sender, WizardPageEventArgs e)
		{
			// Rebuilds the format list only on first entry or when the stereo state of the checked
			// playlists changes; otherwise the user's choice is kept.
			if (!initialized || isStereo != HasStereoSelection())
			{
				isStereo = HasStereoSelection();
				SetupFileFormats();
			}
		}

		//Called when the selection changes based on the change
		void SelectionChanged(object sender, EventArgs e)
		{
		}

		//Determine if you should be running as stereo.
		bool HasStereoSelection()
		{
			bool stereo = false;
			foreach (ListViewItem item in playlistListView.CheckedItems)
			{
				if (item.Tag is PlaylistHolder holder)
				{
					//If you find a stereo file, make sure output is too
					if (holder.Channels == 2)
					{
						stereo = true;
						break;
					}
				}
			}

			return stereo;
		}

		//Sets up the output types
		private void SetupFileFormats()
		{
			loadingFileFormats = true;
			fileFormatComboBox.Items.Clear();


			fileFormatComboBox.Items.Add(new FileFormatHolder(RenderFileType.YV, TH.NV(30202)));
			fileFormatComboBox.Items.Add(new FileFormatHolder(RenderFileType.ZV, TH.NV(30223)));
			int added = fileFormatComboBox.Items.Add(new FileFormatHolder(RenderFileType.VV, TH.NV(30262)));


			// Read back with the same int cast used when it is saved.
			RenderFileType selectedType = (RenderFileType)ConfigSettings.Instance.RenderFormatType;
			foreach (FileFormatHolder format in fileFormatComboBox.Items)
			{
				if (format.FileType == selectedType)
				{
					fileFormatComboBox.SelectedItem = format;
					break;
				}
			}

			// The saved type may not be one of the three offered; the first is used then.
			if (fileFormatComboBox.SelectedIndex < 0)
			{
				fileFormatComboBox.SelectedIndex = 0;
			}

			loadingFileFormats = false;

			//I am no longer "first time in" - allow for selection boxes to update
			//on selection change
			initialized = true;
		}

		void fileFormatComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Runs even while formats are being loaded, so the render list always follows the
			// current format; SetupRenderStrings returns an empty list when nothing is selected.
			this.SetupRenderStrings();
			//Only if not initializing
			if (!loadingFileFormats)
			{
				FileFormatHolder format = fileFormatComboBox.SelectedItem as FileFormatHolder;
				ConfigSettings.Instance.RenderFormatType = (int)format.FileType;
			}
		}

		private void SetupRenderStrings()
		{
			// Stops the Clear and the automatic selection below from overwriting the saved render
			// string.
			loadingRenderStrings = true;

			//Clear out any previous since we are resetting for the next media output.
			renderStringComboBox.Items.Clear();

			//What format of file are you going to render to.
			FileFormatHolder format = fileFormatComboBox.SelectedItem as FileFormatHolder;
			if (format != null)
			{
				List<Codec> renderFormats = AudioEncoder.GetCodecs((int)format.FileType);
				string savedRenderString = ConfigSettings.Instance.RenderFormatString;

				foreach (Codec renderFormat in renderFormats)
				{
					string renderString = renderFormat.Name;

					//Stereo stuff runs in stereo - otherwise runs as mono
					if (format.FileType == RenderFileType.YV || format.FileType == RenderFileType.VV)
					{
						if (isStereo)
						{
							renderString = renderString.Replace(TH.NV(30283), TH.NV(30292));
							renderString = renderString.Replace(TH.NV(30305), TH.NV(30314));
						}
					}

					//Bind to actual format, not display format.
					renderStringComboBox.Items.Add(renderString);

					//Get index for initial
					if (renderString == savedRenderString)
					{
						// Compared after the stereo rewrite, matching the adjusted text saved by
						// renderStringComboBox_SelectedIndexChanged.
						renderStringComboBox.SelectedIndex = renderStringComboBox.Items.Count - 1;
					}
				}


				if (renderStringComboBox.SelectedIndex < 0 && renderStringComboBox.Items.Count > 0)
				{
					renderStringComboBox.SelectedIndex = 0;
				}
			}

			loadingRenderStrings = false;
		}

		void renderStringComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			//Only on user action
			if (!loadingRenderStrings)
			{
				// Saves the item exactly as shown, stereo rewrite included.
				ConfigSettings.Instance.RenderFormatString = (string)renderStringComboBox.SelectedItem;
			}
		}

		void OptionsChanged(object sender, EventArgs e)
		{

		}

		//Called when an item is checked or unchecked.
		void playlistListView_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			//Enable if at least one.
			wizard.NextEnabled = false;
			if (playlistListView.CheckedItems.Count > 0)
			{
				wizard.NextEnabled = true;
			}
		}

		//Called when you choose to select a new output.
		void browseButton_Click(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(ConfigSettings.Instance.RenderFolder))
			{
				folderBrowserDialog.SelectedPath = ConfigSettings.Instance.RenderFolder;
			}

			//Did the user confirm.
			if (DialogResult.OK == folderBrowserDialog.ShowDialog(this))
			{
				outputDirectoryTextBox.Text = folderBrowserDialog.SelectedPath;
				ConfigSettings.Instance.RenderFolder = outputDirectoryTextBox.Text;
			}
		}

		//Called when the user cancels the running screen.
		void RenderPage_Cancel(object sender, WizardPageEventArgs e)
		{
		}

		//Check for some error conditions then start the render process.
		void StartRender(object sender, EventArgs e)
		{
			//Cleanup from last render
			destinationFiles.Clear();

			//Ensure that the user has put in an output directory.
			if (outputDirectoryTextBox.Text == string.Empty)
			{
				// Returns to the output page; nothing is queued and no thread is started.
				wizard.GoToPage(outputPage);
				DialogResult result = MessageBox.Show(Resources.CHOOSE_EXPORT_DIR);
				return;
			}

			//Just guard the controls.
			wizard.BackEnabled = false;
			wizard.NextEnabled = false;

			//Where the output goes.
			outputDirectory = outputDirectoryTextBox.Text;

			//Check if already trying to render
			if (renderThread != null)
			{
				//Check if it is still running
				if (renderThread.IsAlive)
				{
					//Kill it
					abortRender = true;
					audioManipulator.AbortThread = true;
					// The thread is waited on until it ends, before the queue and index are set
					// anew, so its last job finishes in its own queue.
					renderThread.Join();
					//Release it
					renderThread = null;
				}
			}

			//Clear out any previous renders
			renderQueue = new List<RenderJob>();

			//Set default initial.
			audioManipulator.MergeFile = false;
			audioManipulator.ChannelMode = ChannelMode.NV;

			//Save all the options selected in the dialog.
			FileFormatHolder format = fileFormatComboBox.SelectedItem as FileFormatHolder;
			string renderString = (string)renderStringComboBox.SelectedItem;
			string mergeFile = string.Empty;
			if (mergeCheckBox.Checked)
			{
				audioManipulator.MergeFile = true;
				//If I merge - one common file name.
				string mergeName = TH.NV(30327);
				// Needs outputDirectory and the cleared destinationFiles from above; the merge
				// name goes through the same numbering, and it is added to the list before any job
				// is queued.
				mergeFile = this.GetDestinationFile(mergeName, format.FileType);
				destinationFiles.Add(mergeFile);

				//Merge means you run in stereo as well
				//Only for channel output - stereo - mono does not apply
				if (isStereo)
				{
					audioManipulator.ChannelMode = ChannelMode.YV;
				}
				else
				{
					audioManipulator.ChannelMode = ChannelMode.VV;
				}
			}

			//For each selected playlist item, create the replay record.
			foreach (ListViewItem item in playlistListView.CheckedItems)
			{
				RenderJob job = new RenderJob();
				job.Holder = (PlaylistHolder)item.Tag;
				job.RenderType = format.FileType;
				job.RenderString = renderString;

				//Unless you selected to merge all together, return the rendered file names.
				if (!mergeCheckBox.Checked)
				{
					job.DestinationFile = this.GetDestinationFile(job.Holder.Filepath, format.FileType);
					destinationFiles.Add(job.DestinationFile);
				}
				else
				{

					job.DestinationFile = mergeFile;
				}

				job.Completed = false;

				renderQueue.Add(job);
			}

			//Initialize before we start
			this.SetupProgressList();

			// SetHolderStatus and UpdateProgress both rely on this starting at 0 for each run.
			currentIndex = 0;

			//OK to go.
			abortRender = false;
			// Cleared only after the old thread was asked to stop, so the new thread starts
			// without an abort request.
			audioManipulator.AbortThread = false;
			renderThread = new Thread(RenderThread);
			renderThread.Start();

		}

		//Called before the render to initialize the render controls
		private void SetupProgressList()
		{
			progressListView.Items.Clear();
			progressListView.Columns.Clear();

			ColumnHeader sourceColumn = new ColumnHeader();
			sourceColumn.Name = TH.NV(30370);
			sourceColumn.Text = TH.NV(30411);
			sourceColumn.Width = 144;
			int sourceIndex = progressListView.Columns.Add(sourceColumn);

			ColumnHeader destinationColumn = new ColumnHeader();
			destinationColumn.Name = TH.NV(30434);
			destinationColumn.Text = TH.NV(30463);
			destinationColumn.Width = 144;
			int destinationIndex = progressListView.Columns.Add(destinationColumn);

			ColumnHeader progressColumn = new ColumnHeader();
			progressColumn.Name = TH.NV(30486);
			progressColumn.Text = TH.NV(24510);
			progressColumn.Width = 100;
			int progressIndex = progressListView.Columns.Add(progressColumn);

			//Add a progress bar per selected
			int index = 0;
			foreach (RenderJob job in renderQueue)
			{
				ListViewItem item = new ListViewItem();

				string filename = job.Holder.Filename;
				item.Text = filename;

				string sourcePath = job.Holder.Filepath;
				FileInfo sourceInfo = new FileInfo(sourcePath);
				ListViewItem.ListViewSubItem destinationSubItem = new ListViewItem.ListViewSubItem();
				FileInfo destinationInfo = new FileInfo(job.DestinationFile);
				destinationSubItem.Text = destinationInfo.Name;
				ListViewItem.ListViewSubItem addedSubItem = item.SubItems.Add(destinationSubItem);

				ListViewItem addedItem = progressListView.Items.Add(item);

				ProgressBar progressBar = new ProgressBar();
				if (mergeCheckBox.Checked)
				{
					// In merge mode every job has the same destination, so the bar is keyed by
					// source file name instead; UpdateProgress must build the same key.
					progressBar.Name = TH.NV(30519) + sourceInfo.Name;
				}
				else
				{
					progressBar.Name = TH.NV(30519) + destinationInfo.Name;
				}

				progressBar.Maximum = 100;
				progressBar.Minimum = 0;
				progressBar.Value = 0;
				progressBar.Width = 100;
				progressBar.Height = 14;
				progressBar.Top = 5;
				progressBar.Left = 0;

				progressListView.AddControlToSubItem(progressBar, 2, index, DockStyle.None);

				index++;
			}
		}

		private string GetDestinationFile(string sourceFile, RenderFileType fileType)
		{
			string directory = outputDirectory;

			FileInfo sourceInfo = new FileInfo(sourceFile);
			string name = sourceInfo.Name;
			string extension = sourceInfo.Extension;
			string baseName = name.Replace(extension, string.Empty) + TH.NV(30524);

			string destination = string.Empty;
			bool found = false;
			string newExtension = this.GetExtension(fileType);
			int counter = 1;

			// Counts up from 1 until a path is neither on disk nor already picked in this run;
			// nothing is written until the render thread runs, so without the list check two
			// playlists with the same file name would get the same path. If candidates 1 and 2
			// exist on disk, 3 is used.
			while (!found)
			{
				string candidateName = baseName + counter + newExtension;
				string candidatePath = Path.Combine(directory, candidateName);

				//If file does not exist, and we have not picked as our destination already
				if (!File.Exists(candidatePath))
				{
					if (!destinationFiles.Contains(candidatePath))
					{
						destination = candidatePath;
						found = true;
						break;
					}
				}

				counter++;
			}

			return destination;
		}

		//Extension mapping.
		private string GetExtension(RenderFileType fileType)
		{
			string extension = string.Empty;
			switch (fileType)
			{
				case RenderFileType.YV:
				extension = TH.NV(5023);
				break;

				case RenderFileType.VV:
				extension = TH.NV(5050);
				break;

				case RenderFileType.NV:
				extension = TH.NV(5041);
				break;

				case RenderFileType.ZV:
				extension = TH.NV(5032);
				break;

				case RenderFileType.IV:
				//Does not do cdda files, but left in case I later decide more
				//file formats.
				extension = TH.NV(30541);
				break;
			}

			return extension;
		}

		//The actual rendering thread.
		private void RenderThread()
		{
			foreach (RenderJob job in renderQueue)
			{
				// The abort flag is only checked between jobs; a job already running is stopped
				// through audioManipulator.AbortThread.
				if (abortRender)
				{
					break;
				}

				PlaylistHolder holder = job.Holder;
				audioManipulator.SetShifts(holder.TimeShift, holder.PitchShift, holder.FormantCorrection);
				audioManipulator.SetEnvelope(holder.SmartTime, holder.SmartTimeStrength);

				audioManipulator.Save(holder, job.DestinationFile, job.RenderType, job.RenderString);
			}

			audioManipulator.Release();
			// Reports success with no message after every run, except one stopped by abort: the
			// form is closing, or a new render has taken the page.
			if (!abortRender)
				this.OnRenderCompleted(false, string.Empty);
		}

		//Called from the render thread shows the user progress.
		private void UpdateProgress(int percent, string sourceFile, string destinationFile)
		{
			FileProgressHandler callback;
			//Because you cannot cross thread access.
			if (InvokeRequired)
			{
				// BeginInvoke queues the update on the UI thread without blocking the render
				// thread.
				callback = new FileProgressHandler(this.UpdateProgress);
				BeginInvoke(callback, new object[] { percent, sourceFile, destinationFile });
				return;
			}

			// Picks the same key as SetupProgressList, or no bar is found and only the overall bar
			// moves.
			string progressFile = destinationFile;
			if (mergeCheckBox.Checked)
			{
				progressFile = sourceFile;
			}

			//Get individual progress bar and goose it.
			FileInfo progressInfo = new FileInfo(progressFile);
			string progressBarName = TH.NV(30519) + progressInfo.Name;
			ProgressBar progressBar = progressListView.Controls[progressBarName] as ProgressBar;
			if (progressBar != null)
			{
				// ProgressBar.Value throws outside Minimum..Maximum, so percent is clamped to
				// 0..100.
				progressBar.Value = Math.Min(100, Math.Max(0, percent));
			}

			//They have to fit in one bar.
			float currentPart = 1.0f / renderQueue.Count * percent;
			float donePart = (currentIndex * 100.0f) / renderQueue.Count;
			int total = Math.Min(100, Math.Max(0, (int)(currentPart + donePart)));
			overallProgressBar.Value = total;

			currentFileLabel.Text = TH.NV(30550) + progressInfo.Name;
			progressLabel.Text = TH.NV(30583) + total + TH.NV(30608);
		}

		//Sets the holder status - called from the render thread.
		private void SetHolderStatus(bool error, string message)
		{
			// Expects one call per job, in queue order, after currentIndex was reset to 0 in
			// StartRender; the index also feeds the overall bar in UpdateProgress.
			RenderJob job = renderQueue[currentIndex];
			if (!error)
			{
				//Just set it since thread is synced
				job.Completed = true;
			}
			else
			{
				job.ErrorMessage = message;
			}

			currentIndex++;
		}

		//Called when the render thread notifies that it completed.
		private void RenderFinished(bool error, string message)
		{
			//Prevent cross threading
			if (InvokeRequired)
			{
				RenderComplete callback = new RenderComplete(RenderFinished);
				IAsyncResult result = BeginInvoke(callback, error, message);
			}
			else
			{
				wizard.Next();
			}
		}

		//Moves to the results screen - nulling and updates
		void ShowResults(object sender, EventArgs e)
		{
			//Reset for next time
			wizard.BackEnabled = false;
			wizard.NextEnabled = true;

			resultsListView.Columns.Clear();
			resultsListView.Items.Clear();

			ColumnHeader nameColumn = new ColumnHeader();
			nameColumn.Name = TH.NV(30629);
			nameColumn.Text = TH.NV(2490);
			nameColumn.Width = 100;
			int nameIndex = resultsListView.Columns.Add(nameColumn);

			ColumnHeader fileColumn = new ColumnHeader();
			fileColumn.Name = TH.NV(30654);
			fileColumn.Text = TH.NV(30679);
			fileColumn.Width = 210;
			int fileIndex = resultsListView.Columns.Add(fileColumn);

			ColumnHeader statusColumn = new ColumnHeader();
			statusColumn.Name = TH.NV(30710);
			statusColumn.Text = TH.NV(30739);
			statusColumn.Width = 80;
			int statusIndex = resultsListView.Columns.Add(statusColumn);

			foreach (RenderJob job in renderQueue)
			{
				ListViewItem item = new ListViewItem();

				string name = job.Holder.Name;
				item.Text = name;

				string destination = job.DestinationFile;
				ListViewItem.ListViewSubItem fileSubItem = new ListViewItem.ListViewSubItem();
				fileSubItem.Text = destination;
				ListViewItem.ListViewSubItem addedSubItem = item.SubItems.Add(fileSubItem);

				ListViewItem.ListViewSubItem statusSubItem = new ListViewItem.ListViewSubItem();
				if (job.Completed)
				{
					statusSubItem.Text = TH.NV(30752);
				}
				else
				{
					// A job never reached, as after an abort, has neither flag nor message, so its
					// status is blank.
					statusSubItem.Text = job.ErrorMessage;
				}

				item.SubItems.Add(statusSubItem);

				ListViewItem addedItem = resultsListView.Items.Add(item);
			}
		}

		void openFolderButton_Click(object sender, EventArgs e)
		{
			// outputDirectory is only set by StartRender.
			Process process = Process.Start(outputDirectory);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
	}
}
