using System.Security.Principal;

namespace A
{
	/// <summary>
	/// Facts about the running program for the details screen.
	/// </summary>
	public static class JK
	{
		/// <summary>
		/// Whether the program runs with administrator rights.
		/// </summary>
		public static bool NV()
		{
			WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
			return principal.IsInRole(WindowsBuiltInRole.Administrator);
		}
	}
}
