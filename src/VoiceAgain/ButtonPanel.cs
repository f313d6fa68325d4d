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
	public sealed class ButtonPanel : Panel
	{
		// This is the controls container.
		private System.ComponentModel.IContainer components;

		public ButtonPanel()
		{
			// Required for Windows.Forms Class Composition Designer support
			InitializeComponent();

			// ResizeRedraw is needed because the gradient and the right edge line depend on Height
			// and Width.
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
				pe.Graphics.FillRectangle(brush, ClientRectangle);
			}

			// Draw the outer border.
			pe.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, Width, 0);
			// The top two lines give a recessed top edge, and the last line marks the right edge
			// at Width - 1, the last visible column.
			pe.Graphics.DrawLine(SystemPens.Control, 0, 1, Width, 1);
			pe.Graphics.DrawLine(SystemPens.ControlLight, Width - 1, 0, Width - 1, Height);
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
