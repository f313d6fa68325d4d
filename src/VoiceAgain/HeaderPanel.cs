using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Diagnostics.Contracts;

namespace VoiceAgain
{
	/// <summary>
	/// This is the WaveTransportPanel that is opaque.
	/// </summary>
	public sealed class HeaderPanel : Panel
	{
		// This is the controls container.
		private System.ComponentModel.IContainer components;

		public HeaderPanel()
		{
			// Required for Windows.Forms Class Composition Designer support
			InitializeComponent();

			// AllPaintingInWmPaint with OptimizedDoubleBuffer paints the whole gradient off screen
			// in one pass, so a resize or repaint does not flicker; ResizeRedraw repaints the
			// gradient on every size change.
			SetStyle(ControlStyles.ResizeRedraw |
				ControlStyles.SupportsTransparentBackColor |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer,
				true);
		}

		/// <summary>
		/// Paint this control manually inside WmPaint.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// Determine control sizes.
			base.OnPaint(pe);

			// Draw the background of the control where we do the zoom.
			using(LinearGradientBrush brush = new LinearGradientBrush(
				new Point(0, 0),
				new Point(0, Height),
				SystemColors.ControlLightLight,
				SystemColors.Control))
			{
				// The blend overrides the two system colours passed to the constructor, so only
				// the four colours below are painted, running vertically from top to bottom.
				ColorBlend blend = new ColorBlend();
				blend.Colors = new Color[]
				{
					Color.FromArgb(0, 0, 0),
					Color.FromArgb(60, 70, 40),
					Color.FromArgb(60, 70, 40),
					Color.FromArgb(90, 100, 60),
				};
				// Positions must match Colors one to one, start at 0 and end at 1. The flat band
				// between 0.45 and 0.55 gives a uniform middle strip.
				blend.Positions = new float[] 
				{
					0.00f, 
					0.45f,
					0.55f,
					1.00f,
				};
				brush.InterpolationColors = blend;
				pe.Graphics.FillRectangle(brush, ClientRectangle);
			}

			// Draw the outer border.
			Rectangle rectangle = ClientRectangle;
			// Shrinking by one pixel on each side, and one more on the right, keeps the highlight
			// inside the edges.
			rectangle.Inflate(-1, -1);
			rectangle.Width--;
			using(LinearGradientBrush brush = new LinearGradientBrush(
				new Point(0, 0),
				new Point(0, Height),
				SystemColors.ControlLightLight,
				SystemColors.Control))
			{
				ColorBlend blend = new ColorBlend();
				// A white that fades from alpha 160 to fully transparent at the middle. It lays a
				// sheen over the upper half only, and the lower half keeps the background.
				blend.Colors = new Color[]
				{
					Color.FromArgb(160, 255, 255, 255),
					Color.FromArgb(000, 255, 255, 255),
					Color.FromArgb(000, 255, 255, 255),
				};
				blend.Positions = new float[] 
				{
					0.00f, 
					0.5f,
					1.00f,
				};
				brush.InterpolationColors = blend;
				pe.Graphics.FillRectangle(brush, rectangle);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows.Forms Class Composition Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
