/*
 * Pairs a display name with a color scheme type; ToString returns the name, so a list or combo box
 * holding these items shows that name.
 */
using System.Windows.Forms;

using ZalriDor.TimeMorph;

namespace A
{
	/// <summary>
	/// Summary description for ColorText.
	/// </summary>
	internal sealed class ColorText
	{
		public ColorText()
		{
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public ZalriDor.TimeMorph.ColorSchemeType SchemeType
		{
			get { return schemeType; }
			set { schemeType = value; }
		}

		override public string ToString()
		{
			return Name;
		}

		private string name;
		private ZalriDor.TimeMorph.ColorSchemeType schemeType;
	}
}
