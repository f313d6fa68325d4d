/*
 * Shows a read-only diagnostics dialog. The constructor pulls a digits-only license number out of
 * a string from PK.FV and shows it in a text box. On Load, the rich text box is filled with
 * machine, user, runtime, network, product and license lines. The license section hashes the
 * product line together with the license name and days remaining with SHA-1 and prints the hex
 * digest. A DeviceManager handed in through Manager adds device lines, and a context menu copies
 * the whole text to the clipboard.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Net;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Security.Cryptography;
using ZalriDor.TMGlue;

namespace A
{

	public sealed class DetailsForm :  Form
	{
		#region ExtraDiagnostics for License Stuff
		const string PadSpaces = "                 ";
		const string MachineNameLabel = "Machine Name";
		const string CurrentUserLabel = "Current User";
		const string DomainLabel = "Domain";
		const string OperatingSystemLabel = "Operating System";
		const string FrameworkLabel = ".NET Framework";
		const string TimeRunningLabel = "Time Running";
		const string IpAddressLabel = "IP Address";
		const string UserLabel = "User";
		const string RemainingLabel = "Remaining";
		#endregion

		string licenseNumber;
		
		Button actionButton;
		RichTextBox infoBox;
		ToolStripMenuItem copyMenuItem;
		System.ComponentModel.IContainer components;
		ContextMenuStrip infoContextMenu;
		Label licenseLabel;
		TextBox licenseTextBox;
		Button okButton;
		string newLine = Environment.NewLine;
		/// <summary>
		/// Stays null unless Manager is set, and AppendDiagnostics reads it only once, during Load.
		/// </summary>
		DeviceManager connection;

		public DetailsForm()
		{
			this.InitializeComponent();
			// Set after InitializeComponent, so it replaces the font the layout code assigns.
			infoBox.Font = new Font(FontFamily.GenericMonospace, 9f);
			string license = PK.FV(A.WW.tx);
			int nPos = license.IndexOf(TH.NV(19433));
			int nLen = license.IndexOf(TH.NV(19444), nPos);
			// The match position moves 5 characters forward, and the number runs from there to the
			// TH.NV(19444) match found from the first match, or to the end of the string if there
			// is none.
			if (-1 != nPos)
				nPos += 5;
			if (-1 == nLen)
				licenseNumber = license.Substring(nPos);
			else
				licenseNumber = license.Substring(nPos, nLen - nPos);

			// An empty result, or one with any character that char.IsNumber rejects, is replaced
			// by the TH.NV(19447) text; for example "1234" is kept while "12a4" is replaced when
			// the loop reaches the 'a'.
			if (0 == licenseNumber.Length)
				licenseNumber = TH.NV(19447);
			else
			{
				foreach (char c in licenseNumber)
				{
					if (false == char.IsNumber(c))
					{
						licenseNumber = TH.NV(19447);
						break;
					}
				}
			}
			licenseTextBox.Text = licenseNumber;
			actionButton.Visible = false;
		}
		
		private void GW_Load(object sender, System.EventArgs e) 
		{
			this.FillInfo();
		}
		
		private void FillInfo() 
		{
			this.AppendDiagnostics();
		}
		
		private void AppendDiagnostics() 
		{
			#region Diagnostics
			infoBox.SelectionFont = new Font(FontFamily.GenericMonospace, 9f, FontStyle.Underline);
			infoBox.AppendText(TH.NV(18347) + newLine + newLine);
			infoBox.SelectionFont = new Font(FontFamily.GenericMonospace, 9f);
			
			infoBox.AppendText(TH.NV(18386));
			// Each row is a label, then TH.NV(18415) with as many leading characters dropped as
			// the second string has, then the value; Substring throws if that second string is
			// longer than TH.NV(18415).
			infoBox.AppendText(TH.NV(18415).Substring(TH.NV(18450).Length));
			infoBox.AppendText(Environment.MachineName + newLine);
			
			infoBox.AppendText(TH.NV(18475));
			infoBox.AppendText(TH.NV(18415).Substring(TH.NV(18504).Length));
			infoBox.AppendText(Environment.UserName + newLine);

            infoBox.AppendText(TH.NV(18529));
          	// Reads the product version of a file in the system directory; GetVersionInfo throws
          	// FileNotFoundException if that file is absent.
          	FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Path.Combine(Environment.SystemDirectory, TH.NV(18566)));
			infoBox.AppendText(TH.NV(18415).Substring(TH.NV(18591).Length));
			infoBox.AppendText(fvi.ProductVersion + newLine);
			
			infoBox.AppendText(TH.NV(18624));
			infoBox.AppendText(TH.NV(18415).Substring(TH.NV(18657).Length));
			infoBox.AppendText(Environment.Version.ToString() + newLine);
		
			// TickCount is milliseconds since the system started, read unsigned past 24.9 days. For
			// example, 3,725,000 ms gives 1 hour, 2 minutes and 5 seconds; whole days count as hours.
			int runTime = Environment.TickCount;
			TimeSpan tSpan = TimeSpan.FromMilliseconds((uint)runTime);
			string s = (int)tSpan.TotalHours + TH.NV(18686) + tSpan.Minutes + TH.NV(18703) + tSpan.Seconds + TH.NV(18724);
			infoBox.AppendText(TH.NV(18741));
			infoBox.AppendText(TH.NV(18415).Substring(TH.NV(18770).Length));
			infoBox.AppendText(s + newLine);
			
			// A blocking DNS lookup of the local machine name on the UI thread during Load; a
			// lookup failure throws out of the Load handler.
			IPHostEntry ipEntry = Dns.GetHostEntry(Environment.MachineName); 
			IPAddress [] addr = ipEntry.AddressList;
			string ip = "";
			// Joins every address with TH.NV(18795) between them and nothing after the last; an
			// empty list leaves ip empty.
			for(int i=0; i< addr.Length; i++)
			{
				ip += addr[i].ToString();
				if (i < addr.Length-1)
					ip += TH.NV(18795);
			}
			infoBox.AppendText(TH.NV(18800));
			infoBox.AppendText(TH.NV(18415).Substring(TH.NV(18825).Length));
			infoBox.AppendText(ip + newLine);
			
			infoBox.AppendText(newLine);
			// The product name and version line is printed and is also passed on as the start of
			// the text hashed in GetLicenseInfo.
			string sVerInfo = string.Format(TH.NV(18846), Application.ProductName, Application.ProductVersion);
			infoBox.AppendText(sVerInfo);
			infoBox.AppendText(newLine);

			GetLicenseInfo(sVerInfo);

            // CodeBase is in URI form, so every occurrence of TH.NV(10231) is removed from its
            // directory part before printing.
            string assemPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
            assemPath = assemPath.Replace(TH.NV(10231), "");

            infoBox.AppendText(TH.NV(10244) + assemPath + newLine);
            infoBox.AppendText(TH.NV(18861) + ProgramInfo.IsAdministrator().ToString() + newLine);
            infoBox.AppendText(newLine);
            infoBox.AppendText(TH.NV(18896) + ConfigSettings.Instance.KeypadControl + newLine);
			infoBox.AppendText(newLine);
			//put in the IPC version that it's connecting to
			if ( null != connection )
			{
				DeviceType eType = connection.GetDeviceType();
				if ( DeviceType.NotConnected != eType )
				{
					DeviceInfo status = connection.GetInfo();
					infoBox.AppendText(TH.NV(18933) + status.ProductName + newLine);
					// Prints True only for DeviceType.Dialer.
					infoBox.AppendText(TH.NV(18970) + ((DeviceType.Dialer == eType)).ToString() + newLine);
					infoBox.AppendText(TH.NV(18991) + ConfigSettings.Instance.OverrideCompanion + newLine);
				}
				else
					infoBox.AppendText(TH.NV(19020) + newLine);
				infoBox.AppendText(newLine);
			}
			#endregion
		}
		private void GetLicenseInfo(string licenseText)
		{
			#region License Information Handling
			string licenseName = string.Empty;
			int daysRemaining = 0;
			string siteUrl = string.Empty;
			string deviceName = string.Empty;
			string iPAddress = string.Empty;
			string siteName = string.Empty;
			int timerInterval = 0;
			int licenseCode = 0;
			// PK.NV fills the name and days remaining for product id A.WW.tx; both are printed and
			// both feed the hash.
			NK lS = PK.NV(A.WW.tx, out licenseName, out daysRemaining);
			infoBox.AppendText(TH.NV(10186));
			infoBox.AppendText(TH.NV(18415).Substring(TH.NV(19065).Length));
			infoBox.AppendText(licenseName + newLine);
			infoBox.AppendText(TH.NV(19074));
			infoBox.AppendText(TH.NV(18415).Substring(TH.NV(19097).Length));
			infoBox.AppendText(daysRemaining + newLine);
			if (deviceName.Length > 0)
			{
				licenseText = licenseText + deviceName + iPAddress + siteUrl + siteName + timerInterval + licenseCode + TH.NV(19116);
			}
			else
			{
				// Example: with product line P, name "N" and 30 days remaining, the hash input is
				// P followed by "N30" and then TH.NV(19116).
				licenseText = licenseText + licenseName + daysRemaining + TH.NV(19116);
			}
			infoBox.AppendText(SHA(licenseText) + newLine);
			infoBox.AppendText(newLine);
			#endregion
		}
		private string SHA(string licenseText)
		{
			string shaCode = string.Empty;
			System.Text.UnicodeEncoding encoding = new System.Text.UnicodeEncoding();
			// UnicodeEncoding's default constructor gives UTF-16 little-endian bytes, two per
			// character, so the digest depends on that encoding as well as on the text.
			byte[] bytes = encoding.GetBytes(licenseText);
			using(SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
			{
				// BitConverter.ToString writes the 20-byte SHA-1 hash as 20 upper-case hex pairs
				// joined by hyphens, and every occurrence of TH.NV(11273) is then removed from
				// that text.
				shaCode = BitConverter.ToString(sha1.ComputeHash(bytes)).Replace(TH.NV(11273), "");
			}
			return shaCode;
		}
		
		private void copyMenuItem_Click(object sender, System.EventArgs e)
		{
			// The whole text stays selected after the copy.
			infoBox.SelectAll();
			infoBox.Copy();
		}

        /// <summary>
        /// Write-only; it must be set before the form loads, because the field is read only during
        /// Load.
        /// </summary>
        public DeviceManager Manager
        {
            set
            {
                connection = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the context menu, so disposing it disposes the menu too.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the OK button, license label and license box along the bottom with the anchored
        /// info box above them, and wires GW_Load to Load and copyMenuItem_Click to the menu item.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.actionButton = new System.Windows.Forms.Button();
            this.licenseTextBox = new System.Windows.Forms.TextBox();
            this.licenseLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.infoBox = new System.Windows.Forms.RichTextBox();
            this.infoContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.infoContextMenu.SuspendLayout();
            this.SuspendLayout();
            this.actionButton.Location = new System.Drawing.Point(135, 235);
            this.actionButton.Name = TH.NV(19131);
            this.actionButton.Size = new System.Drawing.Size(75, 23);
            this.actionButton.TabIndex = 14;
            this.actionButton.Text = TH.NV(19150);
            this.actionButton.UseVisualStyleBackColor = true;
            this.actionButton.Visible = false;
            this.licenseTextBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.licenseTextBox.Location = new System.Drawing.Point(78, 236);
            this.licenseTextBox.Name = TH.NV(19165);
            this.licenseTextBox.Size = new System.Drawing.Size(51, 20);
            this.licenseTextBox.TabIndex = 13;
            this.licenseLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.licenseLabel.AutoSize = true;
            this.licenseLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.licenseLabel.Location = new System.Drawing.Point(14, 239);
            this.licenseLabel.Name = TH.NV(331);
            this.licenseLabel.Size = new System.Drawing.Size(58, 13);
            this.licenseLabel.TabIndex = 12;
            this.licenseLabel.Text = TH.NV(19180);
            this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.okButton.Location = new System.Drawing.Point(306, 234);
            this.okButton.Name = TH.NV(955);
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 11;
            this.okButton.Text = TH.NV(966);
            this.infoBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.infoBox.ContextMenuStrip = this.infoContextMenu;
            this.infoBox.Font = new System.Drawing.Font(TH.NV(1775), 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.infoBox.Location = new System.Drawing.Point(10, 10);
            this.infoBox.Name = TH.NV(19207);
            this.infoBox.ReadOnly = true;
            this.infoBox.Size = new System.Drawing.Size(368, 216);
            this.infoBox.TabIndex = 10;
            this.infoBox.TabStop = false;
            this.infoBox.Text = "";
            this.infoBox.WordWrap = false;
            this.infoContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.copyMenuItem });
            this.infoContextMenu.Name = TH.NV(19228);
            this.infoContextMenu.Size = new System.Drawing.Size(175, 26);
            this.copyMenuItem.Name = TH.NV(19263);
            this.copyMenuItem.Size = new System.Drawing.Size(174, 22);
            this.copyMenuItem.Text = TH.NV(19328);
            this.copyMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(390, 268);
            this.ControlBox = false;
            this.Controls.Add(this.actionButton);
            this.Controls.Add(this.licenseTextBox);
            this.Controls.Add(this.licenseLabel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.infoBox);
            this.MinimumSize = new System.Drawing.Size(380, 280);
            this.Name = TH.NV(19363);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = TH.NV(19396);
            this.Load += new System.EventHandler(this.GW_Load);
            this.infoContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
	}
}
