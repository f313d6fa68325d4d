using System.Windows.Forms;

using ZalriDor.TimeMorph;

namespace A
{
	/// <summary>
	/// Summary description for ColorText.
	/// </summary>
	internal sealed class IW
	{
		/// <summary>
		/// Pairs a display name with a colour scheme type for list controls.
		/// </summary>
		public IW()
		{
		}

		public string Name
		{
			get { return NV; }
			set { NV = value; }
		}

		public ZalriDor.TimeMorph.ColorSchemeType SchemeType
		{
			get { return rg; }
			set { rg = value; }
		}

		/// <summary>
		/// List controls show the Name; a null Name shows as an empty entry.
		/// </summary>
		override public string ToString()
		{
			return Name;
		}

		private string NV;
		private ZalriDor.TimeMorph.ColorSchemeType rg;
	}
}
