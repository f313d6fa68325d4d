/*
 * Captures one key mapping as a space-separated string, such as "B SHIFT CNTRL", from either
 * keyboard presses or device pseudo keys. The caller sets IsFoot before KeyMappings, because the
 * KeyMappings setter reads it to choose which pseudo keys to register with the DeviceManager, and
 * that setter also turns capture on. Keyboard presses go through HandleKeyDown, Add, KeyToken and
 * FormAdd, while device events arrive through Event. Both paths only change m_KeyString, and the
 * timer copies it into the read-only KeyBox every 250 ms. Cleanup resets the DeviceManager on the
 * Cancel button's click and on disposal.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using ZalriDor.TMGlue;

namespace A
{
	/// <summary>
	/// Dialog for capturing a key mapping.
	/// </summary>
	public sealed class KeyMappingForm : Form
	{
		// declare constants
		private const int LSEL_CMD_MACRO_OFFSET = 100;
		/// <summary>
		/// The pseudo key id ranges are LSEL 100 to 227, SF 250 to 257, KP 300 to 303 and FSEL 320
		/// to 322. Event relies on these ranges not overlapping.
		/// </summary>
		private const int LSEL_CMD_MACRO_MAX = 128;
		private const int SF_OFFSET = 250;
		private const int SF_MAX = 8;
		private const int KP_OFFSET = 300;
		private const int KP_MAX = 4;
		private const int FSEL_OFFSET = 320;
		private const int FSEL_MAX = 3;
		/// <summary>
		/// Id passed to PK.PingBackEnd when help is requested.
		/// </summary>
		private const int BACK_END_ID = 4100;

		// declare variables
		private bool m_bActive;
		/// <summary>
		/// Assigned by the KeyMappings setter, and Cleanup dereferences it.
		/// </summary>
		private DeviceManager m_PrefKeys;
		private string m_KeyString;
		private bool m_footPedal = false;

		/// <summary>
		/// Static and reassigned by every constructor, so it points at Event of the most recently
		/// built form.
		/// </summary>
		private static DeviceKeyCallback m_KeyAdder;

		internal const string kShift = "SHIFT";
		internal const string kCntrl = "CNTRL";

		private System.Windows.Forms.Label Description;
		private System.Windows.Forms.Button Cancel;
		private System.Windows.Forms.Button Ok;
		private System.Windows.Forms.TextBox KeyBox;
		private System.Timers.Timer KeyBoxTimer;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button Clear;
		private System.Windows.Forms.Label keyDefault;
		private System.Windows.Forms.Label labelDefault;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public KeyMappingForm()
		{
			// Required for Windows Forms Designer support
			InitializeComponent();
			// Capture stays off until KeyMappings is assigned, so keyboard presses before then are
			// ignored.
			m_bActive = false;
			m_KeyString = string.Empty;

			m_footPedal = false;

			// Callback for the registered pseudo keys.
			m_KeyAdder = new DeviceKeyCallback( Event );

		}

		public bool IsFoot
		{
			get
			{
				return m_footPedal;
			}
			set
			{
				m_footPedal = value;
			}
		}

		// Text of the default key label
		public string KeyDefault
		{
			get
			{
				return keyDefault.Text;
			}
			set
			{
				keyDefault.Text = value;
			}
		}

		// Registers the pseudo keys with the key mapping collection
		public DeviceManager KeyMappings
		{
			set
			{
				m_PrefKeys = value;
				m_PrefKeys.Reset();
				// In foot pedal mode only the LSEL and KP ranges are registered, so IsFoot must
				// already be set here.
				if( !m_footPedal )
				{
					// Starts at SF_OFFSET + 2, so ids 252 to 257 are registered, with names
					// numbered 3 to 8 (252 - 250 + 1 = 3).
					for( int i = SF_OFFSET + 2; i < SF_OFFSET + SF_MAX; i++ )
					{
						m_PrefKeys.Register( this, i, String.Format( Resources.PSEUDO_KEY_NAME_FORMAT, (i-SF_OFFSET+1)), m_KeyAdder );
					}
					for( int j = FSEL_OFFSET; j < FSEL_OFFSET + FSEL_MAX; j++ )
					{
						m_PrefKeys.Register( this, j, String.Format( Resources.PSEUDO_JOG_NAME_FORMAT, (j-FSEL_OFFSET+1)), m_KeyAdder );
					}
				}
				for( int i = LSEL_CMD_MACRO_OFFSET; i < LSEL_CMD_MACRO_OFFSET + LSEL_CMD_MACRO_MAX; i++ )
				{
					m_PrefKeys.Register( this, i, String.Format( Resources.LSEL_COMMAND_NAME_FORMAT, (i-LSEL_CMD_MACRO_OFFSET+1)), m_KeyAdder );
				}
				for( int i = KP_OFFSET; i < KP_OFFSET + KP_MAX; i++ )
				{
					m_PrefKeys.Register( this, i, String.Format( Resources.RSEL_COMMAND_NAME_FORMAT, (i-KP_OFFSET+1)), m_KeyAdder );
				}

				
				KeyBox.Focus();	// force this event so we focus on the keybox
				// This flag gates HandleKeyDown only; Event does not check it.
				m_bActive = true;
			}
			
		}

		// accessor for the string of curr mappings stored in Prefs.
		public string KeyMappings2
		{
			get
			{
				return m_KeyString;
			}
			set
			{
				// Sets the box directly as well, so the initial mapping shows without waiting for
				// a timer tick.
				KeyBox.Text = value;
				m_KeyString = value;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Cleanup dereferences m_PrefKeys, so disposal assumes KeyMappings was assigned.
				Cleanup();
				KeyBoxTimer.Dispose();
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KeyMappingForm));
			this.Description = new System.Windows.Forms.Label();
			this.Cancel = new System.Windows.Forms.Button();
			this.Ok = new System.Windows.Forms.Button();
			this.KeyBox = new System.Windows.Forms.TextBox();
			this.Clear = new System.Windows.Forms.Button();
			this.KeyBoxTimer = new System.Timers.Timer();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.labelDefault = new System.Windows.Forms.Label();
			this.keyDefault = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.KeyBoxTimer)).BeginInit();
			this.SuspendLayout();
			// 
			// Description
			// 
			resources.ApplyResources(this.Description, "Description");
			this.Description.Name = "Description";
			// 
			// Cancel
			// 
			resources.ApplyResources(this.Cancel, "Cancel");
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Cancel.Name = "Cancel";
			this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// Ok
			// 
			resources.ApplyResources(this.Ok, "Ok");
			this.Ok.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Ok.Name = "Ok";
			// 
			// KeyBox
			// 
			resources.ApplyResources(this.KeyBox, "KeyBox");
			this.KeyBox.Name = "KeyBox";
			this.KeyBox.ReadOnly = true;
			this.KeyBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleKeyDown);
			// 
			// Clear
			// 
			resources.ApplyResources(this.Clear, "Clear");
			this.Clear.Name = "Clear";
			this.Clear.Click += new System.EventHandler(this.Clear_Click);
			// 
			// KeyBoxTimer
			// 
			this.KeyBoxTimer.Enabled = true;
			this.KeyBoxTimer.Interval = 250;
			this.KeyBoxTimer.SynchronizingObject = this;
			this.KeyBoxTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.TimerHandler);
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// labelDefault
			// 
			resources.ApplyResources(this.labelDefault, "labelDefault");
			this.labelDefault.ForeColor = System.Drawing.Color.DarkSlateBlue;
			this.labelDefault.Name = "labelDefault";
			// 
			// keyDefault
			// 
			resources.ApplyResources(this.keyDefault, "keyDefault");
			this.keyDefault.ForeColor = System.Drawing.Color.DarkSlateBlue;
			this.keyDefault.Name = "keyDefault";
			// 
			// KeyMappingForm
			// 
			this.AcceptButton = this.Cancel;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.Ok;
			this.ControlBox = false;
			this.Controls.Add(this.keyDefault);
			this.Controls.Add(this.labelDefault);
			this.Controls.Add(this.Clear);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.Ok);
			this.Controls.Add(this.KeyBox);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.Description);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "KeyMappingForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Load += new System.EventHandler(this.KeyMappingForm_Load);
			this.Activated += new System.EventHandler(this.PanelClicked);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.KeyMappingForm_HelpRequested);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleKeyDown);
			((System.ComponentModel.ISupportInitialize)(this.KeyBoxTimer)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


		private void HandleKeyloggingWin32Event( object sender, KeyEventArgs e )
		{
			if( m_bActive )
			{
				Add( e.KeyCode, true );
			}
		}

		/// <summary>
		/// Device callback for the registered ids. When called off the UI thread, it re-posts
		/// itself with BeginInvoke and returns. Only kind 1 changes the mapping, and it replaces it
		/// outright with the pseudo key's name, dropping any modifiers.
		/// </summary>
		private void Event( int keyLogWinNum, int kind )
		{
			if( InvokeRequired )
			{
				DeviceKeyCallback invoker = new DeviceKeyCallback( Event );
				BeginInvoke( invoker, new object[] { keyLogWinNum, kind } );
				return;
			}
			if( 1 == kind )
			{
				// Ranges are tested from the highest offset down, so an id falls into the first
				// range whose offset it reaches. For example, 301 fails the 320 test, passes 300
				// and becomes KP name 2 (301 - 300 + 1).
				if( keyLogWinNum >= FSEL_OFFSET )
				{
					m_KeyString = String.Format( Resources.PSEUDO_JOG_NAME_FORMAT, keyLogWinNum-FSEL_OFFSET+1);
				}
				else if( keyLogWinNum >= KP_OFFSET )
				{
					m_KeyString = String.Format( Resources.RSEL_COMMAND_NAME_FORMAT, keyLogWinNum-KP_OFFSET+1 );
				}
				else if( keyLogWinNum >= SF_OFFSET )
				{
					m_KeyString = String.Format( Resources.PSEUDO_KEY_NAME_FORMAT, keyLogWinNum-SF_OFFSET+1 );
				}
				else if( keyLogWinNum >= LSEL_CMD_MACRO_OFFSET )
				{
					m_KeyString = String.Format( Resources.LSEL_COMMAND_NAME_FORMAT, keyLogWinNum-LSEL_CMD_MACRO_OFFSET+1 );
				}
			}

		}

		private void Cleanup()
		{
			m_PrefKeys.Reset();
		}

		/// <summary>
		/// Adds or removes one token in the space-separated m_KeyString, with i ending at the
		/// token's index when it is found. Adding a token already present changes nothing, and
		/// adding CNTRL to "B SHIFT" gives "B SHIFT CNTRL". Removing SHIFT from "B SHIFT CNTRL"
		/// finds index 1 and rebuilds "B CNTRL".
		/// </summary>
		private void FormAdd( string key, bool add )
		{

			bool bFound = false;
			string keyString = m_KeyString;
			int i = 0;
			foreach( string s in keyString.Split( ' ' ) )
			{
				if( key == s )
				{
					bFound = true;
					break;
				}
				i++;
			}

			if( add && !bFound )
			{
				// The separator goes only between tokens, so an empty string gets no leading
				// space.
				if( m_KeyString.Length > 0 )
				{
					m_KeyString += " ";
				}
				m_KeyString += key;
			}
			else if( !add )
			{
				if( bFound )
				{
					int j= 0;
					string ns = "";
					foreach( string s in keyString.Split( ' ' ) )
					{
						if( j != i )
						{
							ns +=  s + " ";
						}
						j++;
					}
					m_KeyString = ns.Trim();
				}
			}

			return;
		}

		/// <summary>
		/// Bound to Activated, so keyboard input goes to KeyBox whenever the dialog is activated.
		/// </summary>
		private void PanelClicked( object sender, EventArgs e )
		{
			KeyBox.Focus();
		}

		private void KeyMappingForm_Load(object sender, EventArgs e)
		{
			// IsFoot must be set before the form loads for the foot pedal title and text to
			// appear.
			if( m_footPedal )
			{
				this.Text = Resources.SET_FOOT_PEDAL_TITLE;
				Description.Text = Resources.SET_FOOT_PEDAL_TEXT;
			}
		}

		private void Cancel_Click(object sender, EventArgs e)
		{
			Cleanup();
		}

		private void TimerHandler( object sender, ElapsedEventArgs e )
		{
			// Runs on the UI thread because SynchronizingObject is the form, and the box is
			// rewritten only when its text differs.
			if( KeyBox.Text != m_KeyString )
			{
				KeyBox.Text = m_KeyString;
				KeyBox.Invalidate();
			}
		}

		/// <summary>
		/// Builds text from the back end location and port returned by PK.PingBackEnd and opens it
		/// with Browser.Open. Any exception on this path shows the offline message instead, and the
		/// request is marked handled either way.
		/// </summary>
		private void KeyMappingForm_HelpRequested(object sender, HelpEventArgs e)
		{
			// Get the help text from the back end
			try
			{
				int backendPort = 0;
				string backendLocation = null;
				bool bRegistered = PK.PingBackEnd(BACK_END_ID, out backendPort, out backendLocation );

				string errTxt = String.Format( Resources.REGISTRY_VALUE_TEXT_FORMAT, backendLocation, backendPort);

				Browser.Open( this, errTxt );
			}
			catch
			{
				MessageBox.Show( this, Resources.OFFLINE_TEXT, Resources.OFFLINE_TITLE );
			}

			e.Handled = true;
		}

		private void HandleKeyDown(object sender, KeyEventArgs e)
		{
			if( m_bActive)
			{
				// In foot pedal mode keyboard presses are ignored, so only device events change
				// the mapping.
				if( !m_footPedal )
				{
					this.Add( e.KeyCode, true );
				}
			}
		}

		/// <summary>
		/// Replaces the key string with the passed key,
		/// keeping the SHIFT and CNTRL modifiers already in it.
		/// </summary>
		/// <param name="key">The pressed key.</param>
		private void Add( System.Windows.Forms.Keys key, bool add )
		{
			string newToken = KeyToken( key );

			// Keys without a token leave the mapping unchanged. With "A SHIFT", pressing B gives
			// "B SHIFT". Pressing Shift while the mapping is "A" gives "SHIFT", because the
			// earlier key is dropped.
			if( newToken.Length > 0 )
			{
				string keyString = m_KeyString;
				// Modifiers are found by substring search over the whole string, before it is
				// cleared.
				bool shift = (-1 != keyString.IndexOf( kShift ));
				bool cntrl = (-1 != keyString.IndexOf( kCntrl ));
				m_KeyString ="";
				FormAdd( newToken, true );
				if( shift )
					FormAdd( kShift, true );
				if( cntrl )
					FormAdd( kCntrl, true );
			}
		}

		/// <summary>
		/// The token a key stands for in the key string: its name, a digit without its "D", SHIFT
		/// or CNTRL; empty for any other key.
		/// </summary>
		internal static string KeyToken( System.Windows.Forms.Keys key )
		{
			string newToken = "";

			if( (Keys.A <= key && key <= Keys.Z) ||
				(Keys.F1 <= key && key <= Keys.F20) ||
				Keys.Delete == key || Keys.Insert == key ||
				Keys.Oemtilde == key || Keys.OemSemicolon == key ||
				Keys.OemQuestion == key || Keys.OemQuotes == key ||
				Keys.OemBackslash == key || Keys.OemOpenBrackets == key ||
				Keys.OemCloseBrackets == key || Keys.OemPipe == key ||
				Keys.Add == key || Keys.Subtract == key ||
				Keys.Home == key || Keys.End == key ||
				Keys.Prior == key || Keys.Next == key )
			{
                // The upper-cased enum name, so Keys.F5 gives "F5" and Keys.Oemtilde gives
                // "OEMTILDE".
                newToken = key.ToString().ToUpper();
			}
			else if( Keys.D0 <= key && key <= Keys.D9 )
			{
				// Drops the leading D, so Keys.D7 gives "7".
				newToken = key.ToString().Substring( 1 );
			}
			else if( Keys.Shift == key || Keys.ShiftKey == key )
			{
				newToken = kShift;
			}
			else if( Keys.Control == key || Keys.ControlKey == key )
			{
				newToken = kCntrl;
			}
			return newToken;
		}

		private void Clear_Click(object sender, EventArgs e)
		{
			// Clears both the string and the box, so the timer has nothing to copy, and then
			// refocuses KeyBox for the next press.
			m_KeyString = string.Empty;
			KeyBox.Text = string.Empty;
			bool b = KeyBox.Focus();
		}
	}
}
