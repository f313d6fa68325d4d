using System.Globalization;

namespace A
{
	/// <summary>
	/// The culture that stored numbers are written and read with, the same on every machine.
	/// </summary>
	public static class NW
	{
		public static CultureInfo NV()
		{
			return CultureInfo.InvariantCulture;
		}
	}
}
