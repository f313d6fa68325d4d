/*
 * Starts the program as a single instance that passes a license check, and can show a borderless
 * splash form on its own thread. WW.NV(Form) tests a named mutex, brings an already running copy's
 * window forward, runs PK.NV's license check and only then calls Application.Run. Other WW members
 * turn PK's license state into status text and delete a license after a Yes answer. AW keeps the
 * splash in static fields: NV(object) starts a background thread whose message loop runs the form,
 * NV(object, string) and VV forward status and close requests as events, and the form fades out
 * once canClose is set.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Reflection;

namespace A
{
	public sealed class WW
	{
		public static int YV = 497160;

		[DllImport("user32.dll", EntryPoint = "ShowWindow")]
		private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
		private static extern int SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint = "IsIconic")]
		private static extern int IsIconic(IntPtr hWnd);

		/// <summary>
		/// Product id passed to the PK calls here and in DetailsForm.
		/// </summary>
		public const int tx = 8705;
		private const int SwRestore = 0x09;

		/// <summary>
		/// Held in a static field, so the named mutex stays open while this process runs.
		/// </summary>
		private static System.Threading.Mutex instanceMutex;

		private static IntPtr FindOtherInstanceWindow()
		{
			// Returns the first other process with the same process name, the same executable path
			// and a main window, or IntPtr.Zero if none qualifies.
			IntPtr windowHandle = IntPtr.Zero;
			Process currentProcess = Process.GetCurrentProcess();
			Process[] processes = Process.GetProcessesByName(currentProcess.ProcessName);

			foreach (Process p in processes)
			{
				//don't care about current process
				if (p.Id != currentProcess.Id)
				{
					//check if the process shares the same path (another user's or bitness's module can't be read)
					string fileName = null;
					try { fileName = p.MainModule.FileName; } catch (Win32Exception) { }
					if (fileName == currentProcess.MainModule.FileName)
					{
						//retrieve the window handle
						if (p.MainWindowHandle != IntPtr.Zero)
						{
							windowHandle = p.MainWindowHandle;
							break;
						}
					}
				}
			}

			return windowHandle;
		}

		private static void ActivateOtherInstance()
		{
			IntPtr intPtr = FindOtherInstanceWindow();
			if (IntPtr.Zero != intPtr)
			{
				// A minimized window is restored first, since bringing it to the foreground alone
				// would leave it minimized.
				if (IsIconic(intPtr) != 0)
				{
					int num = ShowWindow(intPtr, SwRestore);
				}

				int num2 = SetForegroundWindow(intPtr);
			}
		}
        /// <summary>
        /// Check to see if we're expired, if we are we don't want to start the app up
        /// </summary>
		public static bool NV(Form mainForm)
		{
			// Order matters: a second copy activates the first and returns false before any
			// license check, and a failed PK.NV check also returns false without showing mainForm.
			if (IsAlreadyRunning())
			{
				ActivateOtherInstance();
				return false;
			}
			Icon icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
			if (!PK.NV(tx, Application.ProductVersion, Application.ProductName, false, icon))
			{
				return false;
			}
			// Blocks until the main form closes, so true is returned only after the main message
			// loop ends.
			Application.Run(mainForm);
			return true;
		}

		public static bool aki()
		{
			// Each call creates the mutex again and replaces instanceMutex.
			return !IsAlreadyRunning();
		}

		private static bool IsAlreadyRunning()
		{
			string location = Assembly.GetExecutingAssembly().Location;
			FileSystemInfo fileSystemInfo = new FileInfo(location);
			string name = fileSystemInfo.Name;
			bool newMutex;
			// The name is TH.NV(17994) plus the executable's file name, so copies with the same
			// file name in different folders count as one program.
			instanceMutex = new System.Threading.Mutex(true, TH.NV(17994) + name, out newMutex);
			if (newMutex)
			{	// we don't need to keep it
				// Releasing ownership still keeps the handle open in instanceMutex, so later
				// processes see an existing mutex and get newMutex false; a process that finds it
				// existing was never granted ownership and releases nothing.
				instanceMutex.ReleaseMutex();
			}
			return !newMutex;
		}

		/// <summary>
		/// Returns a content string containing the status. If a URL is needed to show it will be set in the URL
		/// </summary>
		public static string NV(int productId, ref string url)
		{
			string licenseName;
			int daysRemaining;
			NK lS = PK.NV(productId, out licenseName, out daysRemaining);
			string out_string = string.Empty;

			// daysRemaining is read as minutes and split into days, hours and minutes; for
			// example, 1,500 gives 1 day, (1,500 − 1,440) / 60 = 1 hour and 0 minutes.
			int num = (int)(daysRemaining / 60.0 / 24.0);
			int num2 = (int)((daysRemaining - num * 24 * 60) / 60.0);
			int num3 = daysRemaining - num * 24 * 60 - num2 * 60;
			// States without a case return an empty string and leave url as the caller passed it;
			// NotEmployee also leaves url unchanged.
			switch (lS)
			{
			case NK.NotEmployee:
				out_string = string.Format(TH.NV(18009), licenseName) + TH.NV(18042);
				break;

			case NK.NotConnected:
				url = TH.NV(18047);
				out_string = licenseName + TH.NV(18042) + Resources.ABOUT_NOTCONNECTED;
				break;

			case NK.Expired:
				url = TH.NV(18086);
				out_string = string.Format(Resources.ABOUT_DAYSLEFT, num, num2, num3);
				break;

			case NK.Expired2:
				url = TH.NV(18086);
				out_string = Resources.ABOUT_EXPIRED2;
				break;

			case NK.Nag:
				url = TH.NV(18135);
				out_string = string.Format(Resources.ABOUT_DAYSLEFT, num, num2, num3);
				break;
			}

			return out_string;
		}

		public static void NV(int productId)
		{
			if (DialogResult.Yes == MessageBox.Show(Resources.DELETELICENSE_TEXT, Resources.DELETELICENSE_TITLE, MessageBoxButtons.YesNo))
			{
				PK.YV(productId);
			}
		}
	}

	/// <summary>
	/// Nag screen if you want one
	/// </summary>
	public sealed class AW : Form
	{
		#region Event Functions and Delegate

		public delegate void HW(object sender);

		public event HW Starting;

		public delegate void UW(object sender);

		public event UW CloseRequested;

		public delegate void XW(object sender, string text);
		public event XW StatusChanged;

		#endregion

		#region Static methods for Threaded initialization

		private static AW splash;
		private static System.Threading.Thread splashThread = null;
		/// <summary>
		/// Handed from NV to RunSplash through a static field, because ThreadStart takes no
		/// argument.
		/// </summary>
		private static object splashState;

		/// <summary>
		/// The splash runs its own message loop on a background thread, so it never keeps the
		/// process alive. Repeated calls do nothing while a splash thread exists.
		/// </summary>
		public static void NV(object state)
		{
			if (null == splashThread)
			{
				splashState = state;
				splashThread = new System.Threading.Thread(new System.Threading.ThreadStart(RunSplash));
				splashThread.IsBackground = true;
				splashThread.Start();
			}
		}

		public static void VV(object state)
		{
			// A close that comes before the splash thread has made the form waits for it.
			while (null == splash && null != splashThread && splashThread.IsAlive)
			{
				// Polls every 10 ms, and the loop ends as soon as RunSplash assigns splash or the
				// thread has ended.
				System.Threading.Thread.Sleep(10);
			}
			if (null != splash)
			{
				// IV raises CloseRequested on the caller's thread, so handlers that touch the form
				// must marshal to the form's thread, as AllowClose does with BeginInvoke.
				splash.IV(state);
				splash = null;
			}
			// Clearing the thread lets a later NV(object) start a new splash.
			splashThread = null;
		}

		public static void NV(object state, string text)
		{
			// Status text sent before the form exists, or after VV, is dropped.
			if (null != splash)
			{
				splash.VV(state, text);
			}
		}

		private static void RunSplash()
		{
			splash = new AW();
			// Starting is raised on the splash thread before its message loop starts.
			splash.YV(splashState);
			Application.Run(splash);
		}
		#endregion

		private string header;
		private string subHeader;
		private string content;
		private string footer;
		private Font headerFont;
		private Font contentFont;
		private Font footerFont;
		private bool canClose;
		private System.Windows.Forms.Timer displayTimer;
		private System.Windows.Forms.Timer fadeTimer;
		private Brush textBrush;

		private System.ComponentModel.IContainer components;

		#region NagForm delegate stuff

		private void AW_Load(object sender, System.EventArgs e)
		{
			displayTimer.Enabled = true;
			displayTimer.Start();
		}

		private void AW_MouseDown(object sender, MouseEventArgs e)
		{
			// A click closes the form at once, without the fade.
			Close();
		}

		private void AW_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.DrawString(header, headerFont, textBrush, 35.0f, 200.0f);
			e.Graphics.DrawString(subHeader, headerFont, textBrush, 35.0f, 220.0f);
			// Header and sub-header share headerFont, and the footer is drawn in black whatever
			// textBrush is.
			e.Graphics.DrawString(content, contentFont, textBrush, 35.0f, 250.0f);
			e.Graphics.DrawString(footer, footerFont, System.Drawing.Brushes.Black, 35.0f, 280.0f);
		}

		private void DisplayTimer_Tick(object sender, System.EventArgs e)
		{
			//start the fade out
			if (canClose)
			{
				displayTimer.Stop();
				displayTimer.Enabled = false;
				fadeTimer.Enabled = true;
				fadeTimer.Start();
			}
		}

		private void FadeTimer_Tick(object sender, System.EventArgs e)
		{
			//keep adding to the fade
			if (Opacity > 0.0)
			{
				// Opacity drops by 0.1 each tick, so a fully opaque form reaches zero after about
				// ten ticks and closes on the tick after that; with the Timer's default 100 ms
				// interval, that takes about a second.
				Opacity = (this.Opacity - 0.10);
				this.Update();
				this.Invalidate();
			}
			else
			{
				//stop the timer and shut down the nag form
				fadeTimer.Stop();
				fadeTimer.Enabled = false;
				// Closing ends Application.Run in RunSplash, and with it the splash thread.
				Close();
			}
		}
		#endregion

		#region Thread-safe cross-thread custom operations
		public void YV(object sender)
		{
			if (null != Starting)
			{
				Starting(sender);
			}
		}

		private void ShowFull(object sender)
		{
			// Called from another thread, the work is queued onto the form's thread with
			// BeginInvoke, and this call returns without waiting.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new HW(this.ShowFull), new object[] { sender });
				return;
			}

			this.Opacity = 1.0;
			this.Update();
			this.Invalidate();
		}

		public void VV(object sender, string text)
		{
			if (null != StatusChanged)
			{
				StatusChanged(sender, text);
			}
		}

		public void YV(object sender, string text)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new XW(this.YV), new object[] { sender, text });
				return;
			}

			// The new text appears on the repaint that Invalidate schedules.
			this.content = text;
			this.Update();
			this.Invalidate();
		}

		public void IV(object sender)
		{
			if (null != CloseRequested)
			{
				CloseRequested(sender);
			}
		}

		private void AllowClose(object sender)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new UW(AllowClose), new object[] { sender });
				return;
			}

			// Only DisplayTimer_Tick reads this flag, and it starts the fade on its next tick.
			canClose = true;
		}
		#endregion

		private void AW_FormClosed(object sender, FormClosedEventArgs e)
		{
			// fadeTimer needs no stop here when the fade closes the form, since its own tick stops
			// it first.
			displayTimer.Stop();
			displayTimer.Enabled = false;
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AW));

			//set up the timers for the fade out
			this.displayTimer = new System.Windows.Forms.Timer(this.components);
			this.fadeTimer = new System.Windows.Forms.Timer(this.components);

			this.SuspendLayout();

			this.displayTimer.Interval = 1000;
			this.displayTimer.Tick += new System.EventHandler(DisplayTimer_Tick);
			this.fadeTimer.Tick += new System.EventHandler(FadeTimer_Tick);

			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject(TH.NV(18196))));
			this.ClientSize = new System.Drawing.Size(480, 300);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
            this.Name = TH.NV(18239);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = TH.NV(18239);

			this.Load += new System.EventHandler(AW_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(AW_Paint);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(AW_FormClosed);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(AW_MouseDown);

			this.ResumeLayout(false);
		}
	}
}
