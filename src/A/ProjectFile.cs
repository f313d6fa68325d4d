/*
 * A single shared object that holds the project's title, details, path and flags. Save writes
 * these and the playlist to an XML file, removing each item from BufferedFile once it is written.
 * Load starts a background thread that reads the file, rebuilds the playlist item by item and
 * applies noise reduction. The thread reports through TotalTasksKnown, Progress and Finished, all
 * raised on the load thread. Clear and Load first stop any running load by setting cancelRequested
 * and joining the thread, and Cancel sets the same flag without waiting.
 */
using System;
using System.Xml;
using System.Threading;
using System.IO;
using ZalriDor.TimeMorph;

namespace A
{
	public sealed class ProjectFile
	{
		public delegate void TotalTasksEventHandler(int totalTasks);
		public event ProjectFile.TotalTasksEventHandler TotalTasksKnown;
		/// <summary>
		/// Raised on the load thread, so subscribers that touch UI must marshal to their own
		/// thread.
		/// </summary>
		private void OnTotalTasksKnown(int totalTasks)
		{
			if (this.TotalTasksKnown != null)
			{
				this.TotalTasksKnown(totalTasks);
			}
		}

		public delegate void FinishedEventHandler(bool error, string message);
		public event ProjectFile.FinishedEventHandler Finished;
		private void OnFinished(bool error, string message)
		{
			if (this.Finished != null)
			{
				this.Finished(error, message);
			}
		}

		public delegate void ProgressEventHandler(int progressIndex, string task, bool statCalc);
		public event ProjectFile.ProgressEventHandler Progress;
		private void OnProgress(int progressIndex, string task, bool statCalc)
		{
			if (this.Progress != null)
			{
				this.Progress(progressIndex, task, statCalc);
			}
		}

		private const Int32 CurrentVersion = 1;
		private const String VersionElement = "ProjectVersion";
		private const String RootElement = "VoiceAgainRoot";
		private const String TitleElement = "Title";
		private const string DetailsElement = "Details";
		private const string PlaylistElement = "Playlist";
		private Thread loadThread;
		private bool cancelRequested;
		private static ProjectFile instance;
		private string title;
		private string details;
		private bool loadedProject;
		private bool dirtyProject;

		/// <summary>
		/// The static constructor creates the one instance that Instance returns.
		/// </summary>
		static ProjectFile()
		{
			ProjectFile.instance = new ProjectFile();
		}

		private string filePath = string.Empty;
		private ProjectFile()
		{
		}

		public static ProjectFile Instance
		{
			get { return ProjectFile.instance; }
		}

		public String FilePath
		{
			get { return this.filePath; }
			set { this.filePath = value; }
		}

		public void Clear()
		{
			// Waits for a running load to stop after its current item, so the fields below are
			// reset once it no longer writes Title and Details.
			if (this.loadThread != null)
			{
				if (this.loadThread.IsAlive)
				{
					this.cancelRequested = true;
					this.loadThread.Join();
				}
			}
			this.filePath = string.Empty;
			this.LoadedProject = false;
			this.Title = string.Empty;
			this.Details = string.Empty;
			this.DirtyProject = false;
		}

		public String Title
		{
			get { return this.title; }
			set { this.title = value; }
		}
		public String Details
		{
			get { return this.details; }
			set { this.details = value; }
		}

		public Boolean LoadedProject
		{
			get { return this.loadedProject; }
			set { this.loadedProject = value; }
		}

		public Boolean DirtyProject
		{
			get { return this.dirtyProject; }
			set { this.dirtyProject = value; }
		}

		public void Save(String path, Boolean copyTempFiles)
		{
			this.filePath = path;
			XmlDocument doc = new XmlDocument();
			// Preserving whitespace keeps the newline node appended below in the saved file.
			doc.PreserveWhitespace = true;
			doc.LoadXml(TH.NV(17508));
			doc.AppendChild(doc.CreateWhitespace(Environment.NewLine));
			XmlNode root = doc.DocumentElement;

			XmlNode versionNode = doc.CreateElement(TH.NV(17654));
			// The loader accepts any version of 1 or above.
			versionNode.InnerText = "1";
			root.AppendChild(versionNode);


			XmlNode titleNode = doc.CreateElement(TH.NV(1571));
			titleNode.InnerText = this.Title;
			root.AppendChild(titleNode);

			XmlNode detailsNode = doc.CreateElement(TH.NV(16107));
			detailsNode.InnerText = this.Details;
			root.AppendChild(detailsNode);

			XmlNode playlistNode = doc.CreateElement(TH.NV(17683));
			foreach (PlaylistHolder item in BufferedFile.GetBF.PlayFiles)
			{
				// Gives each item a fresh temp file so the saved project does not share one with
				// the current session; after a failed copy the item keeps its earlier temp file.
				if (copyTempFiles)
				{
					string newTempFile = ConfigSettings.Instance.GetTempFileName();
					string source = System.IO.Path.Combine(ConfigSettings.Instance.TempFolder, item.TempFile);
					string destination = System.IO.Path.Combine(ConfigSettings.Instance.TempFolder, newTempFile);
					try
					{
						System.IO.File.Copy(source, destination, true);
						item.TempFile = newTempFile;
					}
					catch { }
				}
				item.Save(doc, playlistNode);
				BufferedFile.GetBF.RemovePlayFile(item);
			}
			root.AppendChild(playlistNode);

			doc.Save(path);
		}

		/// <summary>
		/// Returns as soon as the thread starts; the outcome arrives only through Finished.
		/// </summary>
		public void Load(String path)
		{
			// Same wait as Clear; the flag is reset only once the old thread has ended, so it
			// never runs on next to the new one.
			if (this.loadThread != null)
			{
				if (this.loadThread.IsAlive)
				{
					this.cancelRequested = true;
					this.loadThread.Join();
				}
			}

			this.cancelRequested = false;
			this.filePath = path;
			this.loadThread = new Thread(new ThreadStart(LoadThread));
			this.loadThread.Start();
		}

		private void LoadThread()
		{
			bool error = false;
			string message = string.Empty;
			try
			{
				XmlDocument doc = new XmlDocument();
				// With no resolver, external DTDs and entities in the file are not fetched.
				doc.XmlResolver = null;
				doc.Load(this.filePath);
				XmlNode root = doc.SelectSingleNode(TH.NV(17700));
				if (root != null)
				{
					bool supported = true;
					XmlNode versionNode = root.SelectSingleNode(TH.NV(17654));
					if (versionNode == null)
					{
						supported = false;
					}
					else
					{
						// A non-numeric version throws, and the catch below turns that into an
						// error with the exception's message.
						Int32 version = Int32.Parse(versionNode.InnerText);
						if (version < 1)
						{
							supported = false;
						}
					}
					if (supported)
					{
						XmlNode titleNode = root.SelectSingleNode(TH.NV(1571));
						// If the Title, Details or Playlist element is missing, the null node
						// throws here and the load ends through the catch.
						this.Title = titleNode.InnerText;

						XmlNode detailsNode = root.SelectSingleNode(TH.NV(16107));
						this.Details = detailsNode.InnerText;

						XmlNode playlistNode = root.SelectSingleNode(TH.NV(17683));
						XmlNodeList itemNodes = playlistNode.SelectNodes(TH.NV(16077));
						// The existing wave data is emptied before any item is loaded.
						BufferedFile.GetBF.EmptyWaveData();
						Int32 index = 0;
						// The count is sent before the first Progress event so the form can size
						// each item's share; an empty playlist reports 0 and finishes without
						// progress events.
						this.OnTotalTasksKnown(itemNodes.Count);
						string directory = System.IO.Path.GetDirectoryName(this.filePath);
						foreach (XmlNode itemNode in itemNodes)
						{
							PlaylistHolder item = new PlaylistHolder();
							item.Load(itemNode, directory);
							// The NoiseReduction flag tells the form to split this item's share
							// between loading and noise reduction.
							this.OnProgress(index, TH.NV(17729) + item.Filename, item.NoiseReduction);
							bool failed = false;
							BufferedFile.GetBF.LoadPlaylistHolder(item, -1d, out failed);
							if (!failed)
							{
								VoiceAgain.NoiseReducer processor = new VoiceAgain.NoiseReducer(item);
								if (item.NoiseReduction)
								{
									// PreNRVolume decides whether processor.Copy with the item's
									// AudioVolume runs before or after Process.
									if (item.PreNRVolume)
									{
										processor.Copy(item.AudioVolume);
									}
									processor.Process(item.NoiseReductionStrength);
									if (!item.PreNRVolume)
									{
										processor.Copy(item.AudioVolume);
									}
								}
								BufferedFile.GetBF.RemovePlayFile(item);
							}
							// Cancellation is checked only after an item is fully handled, so the
							// current item always completes first.
							if (this.cancelRequested)
							{
								error = true;
								message = TH.NV(17746);
								break;
							}
							index++;
						}
					}
					else
					{
						error = true;
						message = TH.NV(17787);
					}
				}
				else
				{
					error = true;
					message = TH.NV(17787);
				}
			}
			catch (Exception e)
			{
				error = true;
				message = e.Message;
			}
			finally
			{
				// Finished is raised once per run, whether the load succeeds, fails or is
				// cancelled.
				this.OnFinished(error, message);
			}
		}

		/// <summary>
		/// Returns without waiting for the load thread; the load stops after its current item.
		/// </summary>
		public void Cancel()
		{
			BufferedFile.GetBF.AbortSave();
			this.cancelRequested = true;
		}
	}
}
