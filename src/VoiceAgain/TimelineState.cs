using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using A;

namespace VoiceAgain
{
	/// <summary>
	/// Support variables across wave windows.
	/// </summary>
	public sealed class TimelineState
	{
		/// <summary>
		/// The single shared instance holds the selection, duration and zoom that every wave window
		/// reads, so changes made here show in all views.
		/// </summary>
		private static TimelineState m_instance;

		/// <summary>
		/// The current move mode.
		/// </summary>
		private SelectionEdge m_mode;

		#region creator

		/// <summary>
		/// Static constructor.
		/// </summary>
		static TimelineState()
		{
			m_instance = new TimelineState();
		}

		/// <summary>
		/// Private constructor
		/// </summary>
		private TimelineState()
		{
		}

		#endregion

		#region properties

		/// <summary>
		/// Get the singleton.
		/// </summary>
		public static TimelineState Instance
		{
			get
			{
				return m_instance;
			}
		}

		/// <summary>
		/// This is the selection
		/// </summary>
		private TimeSpan m_selectionStart = new TimeSpan(0);
		public TimeSpan SelectionStart
		{
			get
			{
				return m_selectionStart;
			}
			set
			{
				m_selectionStart = value;
			}
		}

		/// <summary>
		/// This is the selection
		/// </summary>
		private TimeSpan m_selectionEnd = new TimeSpan(0);
		public TimeSpan SelectionEnd
		{
			get
			{
				return m_selectionEnd;
			}
			set
			{
				m_selectionEnd = value;
			}
		}

		/// <summary>
		/// This is the play position.
		/// </summary>
		private TimeSpan m_position = new TimeSpan(0);
		public TimeSpan Position
		{
			get
			{
				return m_position;
			}
			set
			{
				m_position = value;
			}
		}

		/// <summary>
		/// This is the anchor that the position goes back to.
		/// </summary>
		private TimeSpan m_anchorPosition = new TimeSpan(0);
		public TimeSpan AnchorPosition
		{
			get
			{
				return m_anchorPosition;
			}
			set
			{
				m_anchorPosition = value;
			}
		}

		/// <summary>
		/// This is the total duration.
		/// </summary>
		private TimeSpan m_duration = new TimeSpan(0, 0, 10);
		public TimeSpan Duration
		{
			get
			{
				return m_duration;
			}
			set
			{
				m_duration = value;
			}
		}

		/// <summary>
		/// This is the width of the wave view.
		/// </summary>
		private int m_visibleWidth = 500;
		public int VisibleWidth
		{
			get
			{
				return m_visibleWidth;
			}
			set
			{
				m_visibleWidth = value;
			}
		}

		/// <summary>
		/// This is the zoom (including width) of the wave view.
		/// </summary>
		private double m_zoom = 1.0;
		public double Zoom
		{
			get
			{
				return m_zoom;
			}
			set
			{
				m_zoom = value;
			}
		}

		/// <summary>
		/// Get the calculated view width.
		/// </summary>
		public int TotalWidth
		{
			get
			{
				// The full scrollable width in pixels, truncated. For example, width 500 at zoom
				// 2.5 gives 1250.
				return (int)(m_visibleWidth * m_zoom);
			}
		}

		/// <summary>
		/// This is true if playing.
		/// </summary>
		private bool m_playing = false;
		public bool Playing
		{
			get
			{
				return m_playing;
			}
			set
			{
				m_playing = value;
			}
		}

		#endregion
		#region methods

		/// <summary>
		/// Calculate the period for a location (again).
		/// </summary>
		public TimeSpan GetPeriodFromPixel(int x)
		{
			// Get the current view.
			int tw = TotalWidth;

			// The pixel is clamped to 0..View, so positions off either end map to the start or end
			// of the duration.
			if (x < 0)
			{
				x = 0;
			}

			if (x > tw)
			{
				x = tw;
			}

			// Calculate the factor of course.
			double factor0 = (x + .5) / tw;

			// What about to total duration?
			double durationMs = m_duration.TotalMilliseconds;
			// The half-pixel offset samples the pixel's centre. With View 500 and a 10 s duration,
			// x = 0 gives 10 ms and x = 500 gives 10010 ms, slightly past Duration.
			double periodMs = durationMs * factor0;

			// Always an integer.
			TimeSpan period = new TimeSpan(0, 0, 0, 0, (int)periodMs);
			return period;
		}

		/// <summary>
		/// Calculate the location for a time period.
		/// </summary>
		public int GetPixelFromPeriod(TimeSpan period)
		{
			// Safety.
			if (period > m_duration)
			{
				// Periods past the end are clamped; negative periods are not.
				period = m_duration;
			}

			// Get the current view.
			int tw = TotalWidth;

			// And calculate the factor.
			double factor0 = period.TotalMilliseconds / m_duration.TotalMilliseconds;

			int x = (int)(TotalWidth * factor0 + .5);
			return x;
		}

		/// <summary>
		/// Display the period.
		/// </summary>
		public string GetPeriodDisplay(TimeSpan value)
		{
			string s = string.Empty;

			// Hours appear only when the total is one hour or more. Minutes and seconds are then
			// zero-padded, and times under a minute show unpadded seconds. Example: 75.5 s gives
			// "01", separator, "15", separator, "50".
			if (value.TotalHours >= 1)
			{
				s += ((int)Math.Floor(value.TotalHours)).ToString().PadLeft(2, '0');
				s += TH.NV(1644);
			}

			if (value.TotalMinutes >= 1)
			{
				s += value.Minutes.ToString().PadLeft(2, '0');
				s += TH.NV(1644);
				s += value.Seconds.ToString().PadLeft(2, '0');
				s += TH.NV(1400);
			}
			else
			{
				s += value.Seconds.ToString().PadLeft(1, '0');
				s += TH.NV(1400);
			}

			// The last field is hundredths of a second, so 1234 ms gives "23".
			s += (value.Milliseconds / 10).ToString().PadLeft(2, '0');

			return s;
		}

		/// <summary>
		/// Convert the time step in another form.
		/// </summary>
		public string GetPeriodDisplayTime(TimeSpan value)
		{
			string s = string.Empty;

			// Hours appear only from one full hour, but when they do they show the full
			// TotalHours, so 26 h shows as 26, not 02.
			if (value.Hours > 0)
			{
				s += ((int)Math.Floor(value.TotalHours)).ToString().PadLeft(2, '0');
				s += TH.NV(1644);
			}

			s += value.Minutes.ToString().PadLeft(2, '0');
			s += TH.NV(1644);
			s += value.Seconds.ToString().PadLeft(2, '0');

			return s;
		}

		/// <summary>
		/// Called on mouse down. x is relative to the control, and adding the scroll offset makes
		/// it an absolute pixel in the zoomed view.
		/// </summary>
		public void Select(int x, bool select)
		{
			// Id
			int id = x + UpdateDispatcher.Instance.GetScrollOffset();

			// Calculate the period.
			TimeSpan period = GetPeriodFromPixel(id);

			// Correct.
			TimeSpan left0 = this.SelectionStart;
			TimeSpan right0 = this.SelectionEnd;
			// The start and end may be stored in either order, so the code orders them before the
			// hit test and writes them back ordered.
			if (left0 > right0)
			{
				TimeSpan holder = right0;
				right0 = left0;
				left0 = holder;
			}

			// Determine current X.
			int current0 = this.GetPixelFromPeriod(left0);
			int current1 = this.GetPixelFromPeriod(right0);

			// Hit?
			m_mode = SelectionEdge.NV;
			// A press within 4 pixels of an edge grabs that edge, and the left edge wins when both
			// are that close. Otherwise a new selection starts.
			if (Math.Abs(current0 - id) < 5)
			{
				m_mode = SelectionEdge.VV;
			}
			else if (Math.Abs(current1 - id) < 5)
			{
				m_mode = SelectionEdge.YV;
			}

			// Update.
			m_anchorPosition = period;
			// The secondary markers collapse onto the click point.
			m_position = m_anchorPosition;

			// Zero?
			if (m_mode == SelectionEdge.NV)
			{
				// A plain click starts an empty selection at the click. With shift held (select
				// false), the existing start is kept and the end moves to the click.
				if (select)
				{
					// Update.
					right0 = period;
					left0 = period;
				}
				else
				{
					right0 = period;
				}
			}
			else if (SelectionEdge.VV == m_mode)
			{
				left0 = period;
			}
			else if (SelectionEdge.YV == m_mode)
			{
				right0 = period;
			}

			// Update.
			this.SelectionStart = left0;
			this.SelectionEnd = right0;

			// Redraw.
			UpdateDispatcher.Instance.RaiseSelectionChanged();
			UpdateDispatcher.Instance.RaiseViewRefreshRequested();
		}

		/// <summary>
		/// Calculate the mode for that location.
		/// </summary>
		public SelectionEdge ShouldSelect(int x)
		{
			// Returns the drag mode without changing state, so hovering can set the cursor. Any
			// exception falls back to no edge.
			SelectionEdge mode = SelectionEdge.NV;

			try
			{
				// Id
				int id = x + UpdateDispatcher.Instance.GetScrollOffset();

				// Correct.
				TimeSpan left0 = this.SelectionStart;
				TimeSpan right0 = this.SelectionEnd;
				if (left0 > right0)
				{
					TimeSpan holder = right0;
					right0 = left0;
					left0 = holder;
				}

				// Determine current X.
				int current0 = this.GetPixelFromPeriod(left0);
				int current1 = this.GetPixelFromPeriod(right0);

				if (Math.Abs(current0 - id) < 5)
				{
					mode = SelectionEdge.VV;
				}
				else if (Math.Abs(current1 - id) < 5)
				{
					mode = SelectionEdge.YV;
				}
			}
			catch
			{
				// So what.
			}

			// Return.
			return mode;
		}

		/// <summary>
		/// Move the nearest thing.
		/// </summary>
		public void MoveClosest(int x)
		{
			// Id
			int id = x + UpdateDispatcher.Instance.GetScrollOffset();

			// Calculate the period.
			TimeSpan period = TimelineState.Instance.GetPeriodFromPixel(id);

			// Set scroll if required.
			UpdateDispatcher.Instance.RaisePositionChanged(period);

			// Correct.
			TimeSpan left0 = this.SelectionStart;
			TimeSpan right0 = this.SelectionEnd;
			if (left0 > right0)
			{
				// Holder.
				TimeSpan holder = right0;

				// Correct.
				right0 = left0;
				left0 = holder;
			}

			// Update
			this.AnchorPosition = period;
			// Position marks the anchor edge and AnchorPosition follows the pointer. DrawSelection draws both
			// as lines.
			this.Position = left0;

			// Switch.
			switch (m_mode)
			{
				// In free mode the drag extends the end. Whichever side of the anchor the pointer
				// lands on becomes the edge being moved from then on.
				case SelectionEdge.NV:
					// Right is always bigger.
					right0 = period;
					if (right0 >= left0)
					{
						m_mode = SelectionEdge.YV;
					}
					else
					{
						// Switch to left.
						m_mode = SelectionEdge.VV;
					}
					break;

				case SelectionEdge.VV:
					// The case 0 of 1.
					left0 = period;
					// When a dragged edge crosses the other, the mode swaps, so the same pointer
					// keeps moving the edge it now represents. SelectionStart can exceed SelectionEnd until the
					// next reorder.
					if (left0 >= right0)
					{
						// Switch has occured.
						m_mode = SelectionEdge.YV;
					}

					break;

				case SelectionEdge.YV:
					// The case 1 of 0.
					right0 = period;
					if (right0 < left0)
					{
						// Switch has occured.
						m_mode = SelectionEdge.VV;
					}

					break;
			}
			this.SelectionStart = left0;
			this.SelectionEnd = right0;

			// Bail out.
			UpdateDispatcher.Instance.RaiseWaveformRefreshRequested();
			UpdateDispatcher.Instance.RaiseSelectionChanged();

			// Paint.
			UpdateDispatcher.Instance.RaiseViewRefreshRequested();
		}

		/// <summary>
		/// Move the nearest thing just one.
		/// </summary>
		public void MoveOneStep(int x)
		{
			// Id
			int id = x + UpdateDispatcher.Instance.GetScrollOffset();

			// Calculate the period.
			TimeSpan period = TimelineState.Instance.GetPeriodFromPixel(id);

			// Set scroll if required.
			UpdateDispatcher.Instance.RaisePositionChanged(period);

			// Correct.
			TimeSpan left0 = this.SelectionStart;
			TimeSpan right0 = this.SelectionEnd;
			if (left0 > right0)
			{
				// Holder.
				TimeSpan holder = right0;

				// Correct.
				right0 = left0;
				left0 = holder;
			}

			// Update
			this.AnchorPosition = period;
			this.Position = left0;

			// Switch.
			switch (m_mode)
			{
				// On release, left0 and right0 are computed but not stored, so only the secondary
				// markers and scroll change.
				case SelectionEdge.NV:
					// Right is always bigger.
					right0 = period;
					break;
				case SelectionEdge.VV:
					// The case 0 of 1.
					left0 = period;
					break;
				case SelectionEdge.YV:
					// The case 1 of 0.
					right0 = period;
					break;
			}

			// Bail out.
			UpdateDispatcher.Instance.RaiseWaveformRefreshRequested();
			UpdateDispatcher.Instance.RaiseSelectionChanged();
		}

		/// <summary>
		/// Draw some more stuff.
		/// </summary>
		public void DrawSelection(Graphics graphics, int height)
		{
			// Take local copies for performance reasons.
			TimeSpan start0 = m_selectionStart;
			TimeSpan end0 = m_selectionEnd;
			TimeSpan start1 = m_position;
			TimeSpan end1 = m_anchorPosition;

			// Do we have a delay?
			if (Duration > TimeSpan.Zero)
			{
				// Lookup.
				int pan = UpdateDispatcher.Instance.GetScrollOffset();

				// Convert to pixels.
				int x0a = GetPixelFromPeriod(start0) - pan;
				int x1a = GetPixelFromPeriod(end0) - pan;
				int x0b = GetPixelFromPeriod(start1) - pan;
				int x1b = GetPixelFromPeriod(end1) - pan;

				// In the right order.
				if (x1a < x0a)
				{
					// XOR swap of two ints, which orders the shaded range so the rectangle width
					// is not negative.
					x1a ^= x0a;
					x0a ^= x1a;
					x1a ^= x0a;
				}

				// Draw a special line.
				using (System.Drawing.Pen pen = new Pen(Color.DimGray, 1f))
				{
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					graphics.DrawLine(pen, x0b, 0, x0b, height);
				}

				// Draw a special area.
				Color shade = Color.FromArgb(50, SystemColors.Highlight);

				using (System.Drawing.Brush brush = new SolidBrush(shade))
				{
					// Draw.
					Rectangle r = new Rectangle(x0a, 0, x1a - x0a, height);
					graphics.FillRectangle(brush, r);
					graphics.DrawLine(Pens.DimGray, r.Left, r.Top, r.Left, r.Bottom);
					graphics.DrawLine(Pens.DimGray, r.Right, r.Top, r.Right, r.Bottom);
				}

				// Draw a special line.
				graphics.DrawLine(SystemPens.Highlight, x1b, 0, x1b, height);
			}
		}

		#endregion
	}
}
