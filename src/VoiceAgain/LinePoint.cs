using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using A;

namespace VoiceAgain
{
	/// <summary>
	/// Line points.
	/// </summary>
	public sealed class LinePoint
	{
		/// <summary>
		/// Line Point Levels.
		/// </summary>
		private LinePointLevel m_lpl;

		/// <summary>
		/// The location.
		/// </summary>
		private int m_x;

		/// <summary>
		/// Always display.
		/// </summary>
		private bool m_display;

		/// <summary>
		/// The zoom level.
		/// </summary>
		private int m_zoom;

		/// <summary>
		/// The period.
		/// </summary>
		private TimeSpan m_time = TimeSpan.MinValue;

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="lpl"></param>
		/// <param name="x"></param>
		public LinePoint(LinePointLevel lpl, int x)
		{
			// Copy.
			m_lpl = lpl;
			m_x = x;
		}

		/// <summary>
		/// Property.
		/// </summary>
		public LinePointLevel Type
		{
			get
			{
				return m_lpl;
			}
		}

		/// <summary>
		/// Property.
		/// </summary>
		public int X
		{
			get
			{
				return m_x;
			}
		}

		/// <summary>
		/// Property.
		/// </summary>
		public TimeSpan Time
		{
			get
			{
				return m_time;
			}
			set
			{
				m_time = value;
			}
		}

		/// <summary>
		/// Property.
		/// </summary>
		public int Zoom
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
		/// Property.
		/// </summary>
		public bool ShowTime
		{
			get
			{
				return m_display;
			}
			set
			{
				m_display = value;
			}
		}
	}

	/// <summary>
	/// The comparer used bye the DrawingPanel.
	/// </summary>
	public sealed class LinePointComparer : IComparer<LinePoint>
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public LinePointComparer()
		{
		}

		/// <summary>
		/// This is the sorting mechanism of the L1Ps.
		/// </summary>
		public int Compare(LinePoint x, LinePoint y)
		{
			// Damn fast comparison.
			int xx = x.X;
			// Orders points by X only. Points with equal X have no defined order, since List.Sort
			// is not stable.
			return xx.CompareTo(y.X);
		}
	}
}
