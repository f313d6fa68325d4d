using System.Security.Principal;

namespace A
{
	/// <summary>
	/// Facts about the running program for the details screen.
	/// </summary>
	public static class ProgramInfo
	{
		/// <summary>
		/// Whether the program runs with administrator rights.
		/// </summary>
		public static bool IsAdministrator()
		{
			WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
			return principal.IsInRole(WindowsBuiltInRole.Administrator);
		}
	}
}
