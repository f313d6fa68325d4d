using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace A
{
	/// <summary>
	/// Opens links and mail addresses with the system's handler.
	/// </summary>
	public static class GD
	{
		/// <summary>
		/// Opens the link; a failure is shown to the user.
		/// </summary>
		public static void NV(Form owner, string url)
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
		public static void YV(Form owner, string address)
		{
			NV(owner, "mailto:" + address);
		}
	}
}
