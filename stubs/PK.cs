// Stand-in for the licence server's client (PK, NK). There is no licence server here: every
// check is refused and nothing is ever licensed. No key opens it.
using System.Drawing;

namespace A
{
	/// <summary>
	/// Licence states reported by the licence client.
	/// </summary>
	public enum NK
	{
		NotEmployee,
		NotConnected,
		Expired,
		Expired2,
		Nag,
		Licensed
	}

	/// <summary>
	/// Licence client stand-in: always refuses.
	/// </summary>
	public static class PK
	{
		/// <summary>
		/// The start check: refused, so the program does not run past it.
		/// </summary>
		public static bool NV(int productId, string version, string productName, bool silent, Icon icon)
		{
			return false;
		}

		/// <summary>
		/// The licence status: no server answers, so the client is not connected.
		/// </summary>
		public static NK NV(int productId, out string licenseName, out int minutesRemaining)
		{
			licenseName = string.Empty;
			minutesRemaining = 0;
			return NK.NotConnected;
		}

		/// <summary>
		/// Deletes the stored licence; there is none.
		/// </summary>
		public static void YV(int productId)
		{
		}

		/// <summary>
		/// The product's link id and code; none is registered.
		/// </summary>
		public static void VV(int productId, out int id, out string code)
		{
			id = 0;
			code = string.Empty;
		}

		/// <summary>
		/// The stored licence text; there is none.
		/// </summary>
		public static string FV(int productId)
		{
			return string.Empty;
		}

		/// <summary>
		/// Asks the licence back end for its port and location; nothing answers.
		/// </summary>
		public static bool PingBackEnd(int backEndId, out int port, out string location)
		{
			port = 0;
			location = string.Empty;
			return false;
		}
	}
}
