using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace A
{
	/// <summary>
	/// Opens links and mail addresses with the system's handler.
	/// </summary>
	public static class Browser
	{
		/// <summary>
		/// Opens the link; a failure is shown to the user.
		/// </summary>
		public static void Open(Form owner, string url)
		{
			try
			{
				Process.Start(url);
			}
			catch (Exception ex)
			{
				MessageBox.Show(owner, ex.Message, owner != null ? owner.Text : string.Empty);
			}
		}

		/// <summary>
		/// Starts a mail to the address.
		/// </summary>
		public static void OpenMail(Form owner, string address)
		{
			Open(owner, "mailto:" + address);
		}
	}
}
