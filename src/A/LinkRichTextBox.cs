using System.Windows.Forms;

namespace A
{
	/// <summary>
	/// A rich text box that holds links as their text, a '#' and their target; a click on one
	/// raises LinkClicked with that whole text.
	/// </summary>
	public sealed class LinkRichTextBox : RichTextBox
	{
		/// <summary>
		/// Inserts a link at the position.
		/// </summary>
		public void InsertLink(string text, string hyperlink, int position)
		{
			Select(System.Math.Max(0, System.Math.Min(position, TextLength)), 0);
			SelectedText = text + "#" + hyperlink;
		}
	}
}
