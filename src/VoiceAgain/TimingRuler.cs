using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using A;

namespace VoiceAgain
{
	public sealed class TimingRuler : Control
	{
		private IContainer m_components;

		private const int TIMEHEIGHT = 24;
		private Pen m_penSep;
		private Pen m_penMaj;
		private Font m_font;

		/// <summary>
		/// The unit currently displayed.
		/// </summary>
		private DisplayUnit m_state;

		/// <summary>
		/// The step between major lines.
		/// </summary>
		private int m_majorStep;

		/// <summary>
		/// The separation in pixels.
		/// </summary>
		private int m_stepPixels;

		/// <summary>
		/// The zoom level of the sub steps.
		/// </summary>
		private int m_subStepZoom;

		/// <summary>
		/// The cached rendering.
		/// </summary>
		private Bitmap m_bitmap;

		/// <summary>
		/// The line points.
		/// </summary>
		private List<LinePoint> m_steps = new List<LinePoint>();

		public TimingRuler()
		{
			// Required for Windows.Forms Class Composition Designer support
			InitializeComponent();

			// Styling.
			SetStyle(ControlStyles.ResizeRedraw |
				ControlStyles.SupportsTransparentBackColor |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer,
				true);

			// Create a pen.
			m_penSep = new Pen(Color.DimGray, 1f);
			m_penMaj = new Pen(Color.Black, 1f);

			// Create a font.
			m_font = new Font(FontFamily.GenericSansSerif, 7.25f);
		}

		/// <summary>
		/// Calculate the overview.
		/// </summary>
		public void Recalculate()
		{
			// The bitmap will be outdated.
			if (null != m_bitmap)
			{
				m_bitmap.Dispose();
				m_bitmap = null;
			}

			// Ticks of an earlier duration go, even when there is nothing to measure now.
			m_steps.Clear();

			// Verify.
			if (TimelineState.Instance.Duration > TimeSpan.Zero)
			{
				// End.
				using (Graphics graphics = this.CreateGraphics())
				{
					// Clear.
					m_steps.Clear();

					// Start with seconds.
					m_majorStep = 1;
					m_state = DisplayUnit.Seconds;

					// One less than the view, so the last tick lands on the final visible pixel.
					int w0 = TimelineState.Instance.TotalWidth - 1; // Screen width

					int s = -1; // Seconds

					// Draw the interval.
					int w = w0;

					// Calculate the duration of the audio.
					TimeSpan duration = TimelineState.Instance.Duration;

					// Recalculate the number of seconds.
					s = (int)Math.Ceiling(duration.TotalSeconds);

					// This is the separation of pixels.
					m_stepPixels = (w / s) * m_majorStep;

					// :)
					bool gs = false;
					// Widens the major step (1, 2, 5, 10, 15, 20, 30 units) until majors are at
					// least 60 px apart. Past 30 the unit moves up to minutes, then hours, and the
					// loop stops at hours even if still too dense.
					while (m_stepPixels < 60 && !gs)
					{
						m_majorStep = NextStep(m_majorStep);
						if (m_majorStep > 30)
						{
							switch (m_state)
							{
								case DisplayUnit.Seconds:
									m_state = DisplayUnit.Minutes;
									// Converts the unit count on a unit change. Example: 600 s
									// gives 10 minutes. Ceiling keeps it at 1 or more.
									s = (int)Math.Ceiling((double)s/60);
									m_majorStep = 1;
									break;
								case DisplayUnit.Minutes:
									m_state = DisplayUnit.Hours;
									s = (int)Math.Ceiling((double)s/60);
									m_majorStep = 1;
									break;
								case DisplayUnit.Hours:
									gs = true;
									break;
								default:
									break;
							}
						}

						// Recalculate the separation.
						m_stepPixels = (w / s) * m_majorStep;
					}

					// Total steps.
					double steps0 = (double)s / m_majorStep;
					int steps1 = (int)Math.Ceiling(steps0);

					// Change.
					double ss = TimelineState.Instance.Duration.TotalMilliseconds;
					double width = GetMilliseconds(steps0);
					// Steps0 times m_majorStep is the ruler span, which can exceed the duration.
					// The ratio rescales pixels so the rounded-up span fits the view. Example: 10
					// units at 1 unit per step for 9.2 s gives about 1.087.
					double factor5 = width / ss;

					// Reset.
					m_subStepZoom = 0;

					// Recalcute.
					m_stepPixels = (int)(m_stepPixels * factor5);

					// Set the zoom?
					if (m_stepPixels > 200)
					{
						int things = m_stepPixels / 40;
						if (things < 10)
						{
							m_subStepZoom = 5;
						}
						else if (things < 20)
						{
							m_subStepZoom = 10;
						}
						else if (things < 50)
						{
							m_subStepZoom = 20;
						}
						else if (things < 100)
						{
							m_subStepZoom = 50;
						}
						else
						{
							m_subStepZoom = 100;
						}
					}

					// Calculate the width in pixels.
					int w1 = (int)(factor5 * w0);

					// Calculate the top seconds.
					int top0 = 0;
					int top00 = 0;

					// Start.
					for (int topx = 0; topx <= steps1; topx++)
					{
						// Calculate, cpos is a x position.
						double cs = (double)topx / s * m_majorStep;
						int cpos = (int)(cs * w1);

						// Verify.
						LinePoint cp0 = new LinePoint(LinePointLevel.NV, cpos);

						// First check if we need to do something.
						if (cpos > top0)
						{
							// There is enough room.
							int enough = cpos - top0;

							// What is the separation?
							if (5 == m_majorStep ||
								15 == m_majorStep ||
								25 == m_majorStep)
							{
								// Declare.
								for (int up = 1; up <= 5; up++)
								{
									int posi = (enough * up) / 5 + top0;
									if (up != 5)
									{
										LinePoint add = new LinePoint(LinePointLevel.VV, posi);
										m_steps.Add(add);
									}
								}
							}
							else if (30 == m_majorStep)
							{
								// Declare.
								for (int up = 1; up <= 6; up++)
								{
									// Steps of 30 use sixths, alternating two tick types.
									int posi = (enough * up) / 6 + top0;
									if (up != 6)
									{
										if (up%2 == 0)
										{
											LinePoint add = new LinePoint(LinePointLevel.VV, posi);
											m_steps.Add(add);
										}
										else
										{
											LinePoint add = new LinePoint(LinePointLevel.YV, posi);
											m_steps.Add(add);
										}
									}
								}
							}
							else
							{
								// Ok.
								int next = top0;
								for (int up = 1; up <= 10; up++)
								{
									// Calculate.
									double tx = top00 - 1 + ((double)up) / 10;
									int posi = (enough * up) / 10 + top0;

									// Should exists.
									if (up != 10)
									{
										if (up != 5)
										{
											LinePoint add = new LinePoint(LinePointLevel.YV, posi);

											// What is the period?
											double periodr = GetMilliseconds(tx);
											TimeSpan periodz = new TimeSpan(0, 0, 0, 0, (int)periodr);
											add.Time = periodz; // That's the time of course.
											add.Zoom = m_subStepZoom;
											// Display often.
											if (m_subStepZoom >= 10 && m_stepPixels > 500 && up != 10)
											{
												add.ShowTime = true;
											}

											m_steps.Add(add);
										}
										else
										{
											LinePoint add = new LinePoint(LinePointLevel.VV, posi);

											// What is the period?
											double periodr = GetMilliseconds(tx);
											TimeSpan periodz = new TimeSpan(0, 0, 0, 0, (int)periodr);
											add.Time = periodz; // That's the time of course.
											// Display occasionally.
											if (m_stepPixels > 100 && up != 10)
											{
												add.ShowTime = true;
											}

											m_steps.Add(add);
										}
									}

									// Calculate.
									AddSubSteps(graphics, factor5, tx - .10, 10, m_subStepZoom, next, posi);

									// Next.
									next = posi;
								}
							}
						}

						// Calculate the period.
						double periodd = GetMilliseconds(top00);
						TimeSpan period = new TimeSpan(0, 0, 0, 0, (int)periodd);
						cp0.Time = period; // That's the time of course.
						cp0.Zoom = m_subStepZoom;

						// Display everywhere... Cause now we know the wheels have moved :)
						if (0 != top00 &&
							steps1 != top00)
						{
							cp0.ShowTime = true;
						}

						// Add.
						m_steps.Add(cp0);
						top0 = cpos;

						// Next.
						top00++;
					}
				}
			}

			// Sort.
			{
				// Recreate our sort comparer.
				LinePointComparer sortComp = new LinePointComparer();

				// Sort the collection of Linepoints with our Comparer.
				m_steps.Sort(sortComp);
			}
		}

		/// <summary>
		/// Calculate another.
		/// Note: m_state may vary!
		/// </summary>
		private void AddSubSteps(Graphics graphics, double factor, double start, int divisions, int level, int from, int to)
		{
			// Correct them.
			int w = to - from;

			// If we have a zoom level.
			if (level != 0)
			{
				// The sequence.
				int j = 60;
				int z = level;
				int g = z * j;

				// Get the right value.
				while (z > -1 &&
					g > w)
				{
					// Set.
					switch (z)
					{
						case 100:
							z = 50;
							break;
						case 50:
							z = 20;
							break;
						case 20:
							z = 10;
							break;
						case 10:
							z = 5;
							break;
						case 5:
							z = 2;
							break;
						case 2:
							z = -1;
							break;
					}

					// Recalculate.
					g = z * j;
				}

				// The every.
				int every = -1;
				if (z > 0)
				{
					// Labels every n-th sub tick. Example: level 20 with z 5 labels every 4th.
					every = level / z;
				}

				// Ok.
				for (int g1 = 1; g1 < level; g1++)
				{
					// Draw the line.
					int x = (w * g1) / level + from;
					LinePointLevel state = LinePointLevel.NV;
					// Every fifth sub tick gets the taller type.
					if ((g1 % 5) == 0)
					{
						state = LinePointLevel.ZV;
					}
					else
					{
						state = LinePointLevel.IV;
					}

					// Draw the line.
					LinePoint p1 = new LinePoint(state, x);

					// Calculate.
					double milliseconds = Math.Round((start + ((double)g1) / level / divisions) * 1000)/1000;
					double all = GetMilliseconds(milliseconds);
					TimeSpan period = new TimeSpan(0, 0, 0, 0, (int)all);
					p1.Time = period; // That's the time of course.
					p1.Zoom = level;
					// Force display?
					if (x < (TimelineState.Instance.TotalWidth - 30) &&
						every != -1 &&
						(g1 % every) == 0)
					{
						p1.ShowTime = true;
					}

					// Add.
					m_steps.Add(p1);
				}
			}
		}

		/// <summary>
		/// Draw this transport. Overrides Windows.Forms.Control.OnPaint.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// Base.
			base.OnPaint(pe);

			// Verify excepts.
			try
			{
				// Verify if the bitmap still exists.
				if (null == m_bitmap)
				{
					// Create if new.
					m_bitmap = new Bitmap(Width, Height);

					// Clear the entire bitmap.
					using (Graphics a1 = Graphics.FromImage(m_bitmap))
					{
						// Inital.
						a1.Clear(SystemColors.Control);
						// Ticks are drawn before the separator lines, so the lines stay visible
						// over them.
						this.DrawSteps(a1);

						// The middle.
						const int h = TimingRuler.TIMEHEIGHT;
						
						a1.DrawLine(SystemPens.ControlLight, 0, Height - h, Width, Height - h);
						a1.DrawLine(SystemPens.ControlDark, 0, Height - h - 1, Width, Height - h - 1);
						a1.DrawLine(SystemPens.ControlLight, Width - 1, 0, Width - 1, Height);
					}
				}

				// Always render.
				pe.Graphics.DrawImage(m_bitmap, new Point(0, 0));

				// Lowerleft.
				pe.Graphics.DrawLine(SystemPens.ControlDark, 0, Height - 1, Width, Height - 1);

				// Draw some extra.
				TimelineState.Instance.DrawSelection(pe.Graphics, Height);

				// Draw the overview.
				DrawMarkers(pe.Graphics);
			}
			catch
			{
				// No wish to bother.
			}
		}

		/// <summary>
		/// Draw the window.
		/// </summary>
		private void DrawSteps(Graphics graphics)
		{
			const int g = TimingRuler.TIMEHEIGHT;
			const int h = g;

			// Local copies.
			int top = Height - h;
			int pan = UpdateDispatcher.Instance.GetScrollOffset();

			int lower = pan;
			int upper = lower + TimelineState.Instance.VisibleWidth;

			int duration = TimelineState.Instance.TotalWidth;

			// The visible fraction of the full view, used to estimate an index window into
			// m_steps.
			float lo = (float)lower / (float)duration;
			float up = (float)upper / (float)duration;

			// Determine the total number.
			int total = m_steps.Count;

			// Normalize.
			int low = (int)(total * lo);
			if (low < 0)
			{
				low = 0;
			}

			// Normalize.
			int hi = (int)(total * up);
			if (hi >= total)
			{
				hi = total - 1;
			}

			// Proceed.
			for (int x = 0; x < total; x++)
			{
				// Separate out the positions.
				LinePoint pos = m_steps[x];

				// Draw - the offset is ok!
				int offset = pos.X - pan;

				// Beyound limit.
				if (offset < 0)
				{
					// Nothing.
					continue;
				}
				// Only points whose offset lies in 0..Width are drawn.
				if (offset > Width)
				{
					// Nothing again.
					continue;
				}

				// Set the level.
				LinePointLevel level = pos.Type;

				// Starting point.
				float frac = 1;

				// Line.
				System.Drawing.Brush bursh = Brushes.Black;
				System.Drawing.Pen pen = m_penSep;

				// Larger frac starts the line lower, giving shorter ticks. Majors (frac 0.625) are
				// the tallest and the finest sub ticks (0.875) the shortest.
				switch (level)
				{
					case LinePointLevel.NV:
						frac = 0.625f;
						bursh = Brushes.Black;
						pen = m_penMaj;
						break;
					case LinePointLevel.VV:
						frac = 0.6666667f;
						bursh = Brushes.DarkOliveGreen;
						break;
					case LinePointLevel.YV:
						frac = 0.75f;
						bursh = Brushes.DarkSlateGray;
						break;
					case LinePointLevel.ZV:
						frac = 0.8125f;
						bursh = Brushes.DimGray;
						break;
					case LinePointLevel.IV:
						frac = 0.875f;
						bursh = Brushes.DimGray;
						break;
				}

				// Draw that single line.
				// Draw!
				graphics.DrawLine(
					pen,
					offset,
					top + TIMEHEIGHT * frac,
					offset,
					Height);

				// Draw the time when asked.
				if (pos.ShowTime)
				{
					// Specifics.
					bool specifics = LinePointLevel.ZV == level || LinePointLevel.IV == level || pos.Zoom > 0;

					// Draw the time.
					DrawTime(graphics, 
						offset,
						pos.Time,
						specifics,
						bursh);
				}
			}
		}

		/// <summary>
		/// Draw a time label centered on a position.
		/// </summary>
		private void DrawTime(Graphics graphics, int centerx, TimeSpan period, bool fullly, Brush brush)
		{
			// Hours use the total, so beyond a day they keep growing rather than wrapping.
			int hr = (int)period.TotalHours;
			int mn = period.Minutes;
			int ss = period.Seconds;
			int ms = period.Milliseconds / 10;
			string s = string.Empty;

			if (hr > 0)
			{
				s += hr.ToString().PadLeft(2, '0');
				s += TH.NV(1644);
			}

			s += mn.ToString().PadLeft(2, '0');
			s += TH.NV(1644);
			s += ss.ToString().PadLeft(2, '0');

			if (fullly || ms != 0)
			{
				s += TH.NV(1400);
				s += ms.ToString().PadLeft(2, '0');
			}

			// Measure.
			SizeF zf = graphics.MeasureString(s, m_font);

			// Draw that bitch.
			float xpos = centerx - zf.Width/2 - 1;
			float ypos = Height - TIMEHEIGHT;

			graphics.DrawString(s, m_font, brush, xpos, ypos);
		}

		/// <summary>
		/// Calculate for GI.
		/// </summary>
		private double GetMilliseconds(double seconds)
		{
			// Turns step units into milliseconds using the current major step and unit. Example: 2
			// steps of 5 minutes gives 600000 ms.
			double milliseconds = seconds * m_majorStep * 1000;
			if (DisplayUnit.Minutes == m_state)
			{
				milliseconds *= 60;
			}
			else if (DisplayUnit.Hours == m_state)
			{
				milliseconds *= 3600;
			}

			// Return.
			return milliseconds;
		}

		/// <summary>
		/// Compare to...
		/// </summary>
		private int NextStep(int nu)
		{
			// The sequence is 1, 2, 5, 10, 15, 20, 30, 60. Any other value is returned unchanged.
			int nx = nu;

			switch (nx)
			{
				case 1:
					nx = 2;
					break;
				case 2:
					nx = 5;
					break;
				case 5:
					nx = 10;
					break;
				case 10:
					nx = 15;
					break;
				case 15:
					nx = 20;
					break;
				case 20:
					nx = 30;
					break;
				case 30:
					nx = 60;
					break;
				default:
					break;
			}

			// Returns.
			return nx;
		}

		/// <summary>
		/// Draw the overview.
		/// </summary>
		private void DrawMarkers(Graphics graphics)
		{
			// Start.
			TimeSpan start = TimelineState.Instance.SelectionStart;
			TimeSpan end = TimelineState.Instance.SelectionEnd;

			if (start != end)
			{
				// Switch.
				if (end < start)
				{
					TimeSpan holder = end;
					end = start;
					start = holder;
				}

				// Pixel base.
				int pan = UpdateDispatcher.Instance.GetScrollOffset();
				// Clamped to -1000..5000 px so far off-screen ends do not pass huge coordinates to
				// GDI+.
				int pvStart = System.Math.Min(5000, System.Math.Max(-1000, TimelineState.Instance.GetPixelFromPeriod(start) - pan));
				int pvEnd = System.Math.Min(5000, System.Math.Max(-1000, TimelineState.Instance.GetPixelFromPeriod(end) - pan));

				// Selection area too.
				if (TimelineState.Instance.Playing)
				{
					// Selection.
					Rectangle selection = new Rectangle(pvStart, 0, pvEnd - pvStart, 10);
					graphics.FillRectangle(Brushes.DarkBlue, selection);
				}

				// Determine the center of the marker
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				// Each edge is a 10 px yellow triangle pointing inward from its marker line.
				System.Drawing.Point[] pointsA = new System.Drawing.Point[3];
				pointsA[0] = new System.Drawing.Point(pvStart, 0);
				pointsA[1] = new System.Drawing.Point(pvStart + 10, 0);
				pointsA[2] = new System.Drawing.Point(pvStart, 10);

				graphics.FillPolygon(Brushes.Yellow, pointsA);
				graphics.DrawPolygon(Pens.DimGray, pointsA);
				graphics.DrawLine(SystemPens.Highlight, pvStart, 0, pvStart, 10);

				// Other location.
				System.Drawing.Point[] pointsZ = new System.Drawing.Point[3];
				pointsZ[0] = new System.Drawing.Point(pvEnd, 0);
				pointsZ[1] = new System.Drawing.Point(pvEnd - 10, 0);
				pointsZ[2] = new System.Drawing.Point(pvEnd, 10);

				graphics.FillPolygon(Brushes.Yellow, pointsZ);
				graphics.DrawPolygon(Pens.DimGray, pointsZ);
				graphics.DrawLine(SystemPens.Highlight, pvEnd, 0, pvEnd, 10);

				// Restore smoothing.
				graphics.SmoothingMode = SmoothingMode.Default;
			}
		}

		/// <summary>
		/// Triger the mouse down event.
		/// </summary>
		private void HandleMouseDown(object sender, MouseEventArgs e)
		{
			// Focus.
			bool focused = Focus();

			// Location.
			int mx = e.X;

			// Only on left button.
			if (e.Button == MouseButtons.Left)
			{
				// Select.
				bool shift = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);
				// Shift extends the selection rather than starting a new one.
				TimelineState.Instance.Select(mx, !shift);
			}
		}

		private void HandleMouseMove(object sender, MouseEventArgs e)
		{
			// Only left mode.
			if (e.Button == MouseButtons.Left)
			{
				// A drag moves the grabbed edge. Without a button held, a hover only updates the
				// cursor.
				TimelineState.Instance.MoveClosest(e.X);
				return;
			}

			// Determine if we are close to the lines.
			SelectionEdge state = TimelineState.Instance.ShouldSelect(e.X);

			// Do it.
			switch (state)
			{
				case SelectionEdge.NV:
					Cursor = Cursors.Default;
					break;
				case SelectionEdge.VV:
				case SelectionEdge.YV:
					Cursor = Cursors.VSplit;
					break;
				default:
					break;
			}
		}

		private void HandleMouseUp(object sender, MouseEventArgs e)
		{
			// Only left mode.
			if (e.Button == MouseButtons.Left)
			{
				TimelineState.Instance.MoveOneStep(e.X);
			}
		}

		/// <summary>
		/// Dispose this control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Destroy the image.
			if (null != m_bitmap)
			{
				// The pens, font and bitmap are released on both dispose paths. Managed components
				// only when disposing.
				m_bitmap.Dispose();
				m_bitmap = null;
			}

			// The pen and the font.
			m_penSep.Dispose();
			m_penMaj.Dispose();
			m_font.Dispose();

			if (disposing)
			{
				if (m_components != null)
				{
					m_components.Dispose();
				}
			}

			// Base.
			base.Dispose(disposing);
		}

		#region states

		/// <summary>
		/// This is the state the WaveTransportControl is in,
		/// used to display the correct widgets onto it.
		/// </summary>
		public enum DisplayUnit
		{
			/// <summary>
			/// Display Seconds
			/// </summary>
			Seconds = 0,

			/// <summary>
			/// Display Minutes
			/// </summary>
			Minutes = 1,

			/// <summary>
			/// Display Hours
			/// </summary>
			Hours = 2,
		}

		#endregion
		#region InitializeComponent

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// WaveTransportPanel
			// 
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.HandleMouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.HandleMouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.HandleMouseUp);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
