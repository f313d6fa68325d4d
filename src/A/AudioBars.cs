/*
 * Paints the current recording's waveform for one or two channels, draws annotation start and end
 * markers and the timeline selection over it, and passes clicks and drags to the shared
 * TimelineState. Redraw asks UpdateDispatcher for peak data per channel. The data arrives later
 * through the PeaksReady event, possibly on another thread, is stored in channelPeaks and clears
 * cacheBitmap. The next paint then rebuilds the cache with background, wave and frame, while
 * markers, border lines and the selection are drawn fresh on every paint. A colour scheme change
 * replaces the pen and brush and drops the cache.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Collections.Generic;

using ZalriDor.TimeMorph;
using VoiceAgain;

namespace A
{
	public sealed class AudioBars: Control 
	{
		public AudioBars()
		{
			InitializeComponent();
			// One slot per channel, indexed by channel number 0 or 1.
			channelPeaks = new Dictionary<int, ValueRange>[2];
			colorScheme = (ColorSchemeType)ConfigSettings.Instance.ColorScheme;
			wavePen = new Pen(ConfigSettings.Instance.GetForeColor(colorScheme), 1.0f);
			backgroundBrush = new SolidBrush(ConfigSettings.Instance.GetBackColor(colorScheme));
			textBrush = new SolidBrush(SystemColors.ControlText);
			textFont = new Font(FontFamily.GenericSansSerif, 8.25f);
			// Detached again in Dispose, since the dispatcher is static and would otherwise keep
			// calling this control.
			UpdateDispatcher.Instance.PeaksReady += OnPeaksReady;
			UpdateDispatcher.Instance.ColorSchemeChanged += ApplyColorScheme;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				UpdateDispatcher.Instance.PeaksReady -= OnPeaksReady;
				UpdateDispatcher.Instance.ColorSchemeChanged -= ApplyColorScheme;
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		Dictionary<int, ValueRange>[]
		channelPeaks;

		private void ApplyColorScheme(ZalriDor.TimeMorph.ColorSchemeType colorSchemeType) 
		{
			SetColorScheme(colorSchemeType);
		}

		public void Clear() 
		{
			Redraw(true);
		}

		public void Redraw(bool resetCache) 
		{
			TimeSpan totalTime = TimelineState.Instance.Duration;
			int totalWidth = TimelineState.Instance.TotalWidth;
			int rectHeight = Height;
			// GetWaveRect spans the whole timeline width, which may exceed the control's width.
			waveRect = GetWaveRect(totalTime, totalWidth, rectHeight);

			PlaylistHolder playlist = UpdateDispatcher.Instance.RaiseCurrentRecordingRequested();

			if(playlist!=null) {
				int width = TimelineState.Instance.TotalWidth;
				int scrollOffset = UpdateDispatcher.Instance.GetScrollOffset();

				// The right edge of the visible part, in timeline pixels.
				int visibleEnd = Width + scrollOffset;

				if(resetCache) {
					UpdateDispatcher.Instance.RaiseResetRequested();
				}

				channelCount = playlist.Channels;

				if(!playlist.Offline) {
					isOffline = false;

					// Any channel count other than 2 requests channel 0 only.
					if(2==channelCount) {
						UpdateDispatcher.Instance.RaiseWaveDataRequested(playlist, 0, width, scrollOffset, visibleEnd);
						UpdateDispatcher.Instance.RaiseWaveDataRequested(playlist, 1, width, scrollOffset, visibleEnd);
					} else {
						UpdateDispatcher.Instance.RaiseWaveDataRequested(playlist, 0, width, scrollOffset, visibleEnd);
					}
				} else {
					// Offline recordings draw a message instead of a wave, so the cache is dropped
					// and repainted at once.
					isOffline=true;
					if(cacheBitmap!=null) {
						cacheBitmap.Dispose();
						cacheBitmap=null;
					}
					Refresh();
				}
			} else {
				UpdateDispatcher.Instance.RaiseResetRequested();
			}
		}	
		
		void OnPeaksReady(Dictionary<int, ValueRange> peaks, int channel) 
		{
			// Peaks may arrive on a worker thread; the call is re-posted to the UI thread with the
			// same arguments.
			if(InvokeRequired) {
				PeaksReadyHandler callback = new PeaksReadyHandler(this.OnPeaksReady);
				BeginInvoke(callback, new Object[] {peaks, channel});
			} else {
				channelPeaks[channel]=peaks;

				// Stereo repaints only once both slots hold data; a slot still filled from an
				// earlier request also counts. Mono repaints on its channel's arrival.
				if(channelCount==2 && channelPeaks[0]!=null && channelPeaks[1]!=null) {
					if(cacheBitmap!=null) {
						cacheBitmap.Dispose();
						cacheBitmap=null;
					}

					Refresh();
				} else if(channelCount==1 && channelPeaks[channel]!=null) {
					if(cacheBitmap!=null) {
						cacheBitmap.Dispose();
						cacheBitmap=null;
					}

					Refresh();
				}
			}
		}

		public void SetColorScheme(ColorSchemeType scheme) 
		{
			colorScheme = scheme;

			// The old GDI objects are released before being replaced. The cache is dropped because
			// the colours are baked into it.
			wavePen.Dispose();
			backgroundBrush.Dispose();

			Color
			waveColor = ConfigSettings.Instance.GetForeColor(colorScheme);

			Color
			backColor = ConfigSettings.Instance.GetBackColor(colorScheme);

			wavePen = new Pen(waveColor, 1.0f);
			backgroundBrush = new SolidBrush(backColor);
			if(cacheBitmap!=null) {
				cacheBitmap.Dispose();
				cacheBitmap=null;
			}
			Refresh();
		}

		protected override void OnPaint(PaintEventArgs pe) 
		{					
			base.OnPaint (pe);

			DrawWaveform(pe.Graphics, ClientRectangle);			

			pe.Graphics.DrawLine(SystemPens.ControlDarkDark, 0, 0, Width, 0);
			pe.Graphics.DrawLine(SystemPens.ControlDark, 0, Height-1, Width, Height-1);
			pe.Graphics.DrawLine(SystemPens.ControlDark, Width-1, 0, Width-1, Height-1);

			DrawAnnotationMarkers(pe.Graphics, ClientRectangle);

			TimelineState.Instance.DrawSelection(pe.Graphics, Height);
		}

		void DrawAnnotationMarkers(Graphics graphics, Rectangle bounds) 
		{
			PlaylistHolder playlist = UpdateDispatcher.Instance.RaiseCurrentRecordingRequested();

			if(playlist!=null) {
				foreach(ZalriDor.TimeMorph.Trackview.AnnotationItem item in playlist.Annotations) {
					// Marker positions are converted to control coordinates by subtracting the
					// scroll offset.
					int startX = TimelineState.Instance.GetPixelFromPeriod(item.Time) - UpdateDispatcher.Instance.GetScrollOffset();
					int endX = TimelineState.Instance.GetPixelFromPeriod(item.TimeEnd) - UpdateDispatcher.Instance.GetScrollOffset();
					// Clamped to one pixel beyond either edge, so off-screen markers fall just
					// outside. With a width of 400, a marker at 900 is drawn at 401.
					startX = Math.Min(Math.Max(startX, -1), Width+1);
					endX = Math.Min(Math.Max(endX, -1), Width+1);

					try {
						using (Pen markerPen = new Pen(item.LabelColor)) {
							graphics.DrawLine(markerPen, startX, bounds.Top, startX, bounds.Bottom);
							graphics.DrawLine(markerPen, endX, bounds.Top, endX, bounds.Bottom);
						}
					} catch(System.OverflowException) {
						// An annotation whose coordinates overflow is skipped so the others still
						// draw.
						continue; //ok. skip this annotation
					}
				}
			}
		}

		void DrawWaveform(Graphics graphics, Rectangle clip) 
		{
			if(UpdateDispatcher.Instance.RaiseCurrentRecordingRequested()!=null) {
				// The bitmap is only rebuilt after something clears it; size or scroll changes
				// need a reset through Redraw or new peaks.
				if(cacheBitmap==null) {
					cacheBitmap = new Bitmap(this.Width, this.Height);

					using (Graphics bitmapGraphics = Graphics.FromImage(cacheBitmap)) {
						if (wavePen == null)
							throw new System.Exception(TH.NV(35858));

						if (backgroundBrush == null)
							throw new System.Exception(TH.NV(35895));

						Rectangle
						frame=waveRect;
						// One pixel shorter so the frame's bottom line lands inside the bitmap.
						frame.Height-=1;

						Rectangle
						fillRect = frame;

						// The fill is trimmed to the clip's right edge and to x ≥ 0. A 2000 px
						// frame with a clip ending at 400 fills only 400 px.
						if(fillRect.Right>clip.Right) {
							fillRect.Width-=fillRect.Right-clip.Right;
						}

						if(fillRect.Left<0) {
							fillRect.Width-=fillRect.Left;
							fillRect.X=0;
						}

						bitmapGraphics.FillRectangle(backgroundBrush, fillRect);

						Rectangle
						upperRect = new Rectangle(frame.Left, frame.Top, frame.Width, frame.Height/2-1);
						
						Rectangle
						lowerRect = new Rectangle(frame.Left, (frame.Bottom+frame.Top)/2, frame.Width, frame.Height/2-1);
						
						if(!isOffline)
						{							
							if(channelCount==2 && channelPeaks[0]!=null && channelPeaks[1]!=null) {
								DrawChannel(bitmapGraphics, upperRect, ref channelPeaks[0]);
								DrawChannel(bitmapGraphics, lowerRect, ref channelPeaks[1]);

								// Three lines form the divider between the upper and lower
								// channel.
								int
								middleY = ((frame.Bottom-frame.Top)/2)+1;

								bitmapGraphics.DrawLine(Pens.DimGray, frame.Left, middleY, frame.Right, middleY);
								bitmapGraphics.DrawLine(Pens.DarkGray, frame.Left, middleY-1, frame.Right, middleY-1);
								bitmapGraphics.DrawLine(Pens.DarkGray, frame.Left, middleY+1, frame.Right, middleY+1);
							} else if(channelCount==1 && channelPeaks[0]!=null) {
								DrawChannel(bitmapGraphics, frame, ref channelPeaks[0]);
							}
						}
						else
						{
							StringFormat stringFormat1 = new StringFormat();
							stringFormat1.Alignment = StringAlignment.Center;
							stringFormat1.LineAlignment = StringAlignment.Center;				
							bitmapGraphics.DrawString(TH.NV(35946), textFont, textBrush, frame, stringFormat1);
							stringFormat1.Dispose();
						}
					
						bitmapGraphics.SmoothingMode=SmoothingMode.Default;
						bitmapGraphics.DrawRectangle (Pens.DimGray, frame);	
					}
				}

				// The cache is drawn on each paint; markers and the selection come after it in
				// OnPaint.
				graphics.DrawImage(cacheBitmap, new System.Drawing.Point(0, 0));
			}
		}

		private void DrawChannel(Graphics graphics, Rectangle bounds, ref Dictionary<int, ValueRange> peaks)
		{
			ValueRange previous=null;

			int 
			width = bounds.Width,
			halfHeight = bounds.Height / 2,
			lastX = 0,
			lastY = halfHeight + bounds.Top;

			float ratio = 0;

			int peakCount = peaks.Count;

			graphics.SmoothingMode = SmoothingMode.AntiAlias;

			// Only visible columns are drawn, from the scroll offset across VisibleWidth, and each
			// is looked up by its timeline column.
			int 
			firstColumn = UpdateDispatcher.Instance.GetScrollOffset(),
			endColumn = TimelineState.Instance.VisibleWidth + firstColumn;

			for (int column = firstColumn; column < endColumn; column++) {
				ratio = ((float) column / (float) width);
				// Skips columns whose scaled index reaches the peak count. With a width of 1000
				// and 1000 peaks, column 1000 gives index 1000 and is skipped.
				int peakIndex = Convert.ToInt32 (Math.Round ((double) (ratio * peakCount)));
				if (peakIndex < peaks.Count) {
					if (peaks.ContainsKey(column)) {
						ValueRange current = peaks[column];					
						// Timeline column to bitmap x.
						int drawX = column + bounds.Left - UpdateDispatcher.Instance.GetScrollOffset();

						// A column with a range is drawn as a vertical bar from min to max. Each
						// value v maps to halfHeight − v·halfHeight + Top, so with halfHeight 50
						// and Top 0, v = 0.5 lands at y 25.
						if (current.MinVal != current.MaxVal || previous == null) {
							if(previous!=null) {
								// Coming from a flat column, a joining line goes to the current
								// max, or to the current min when the previous level is below the
								// current midpoint.
								if (previous.MinVal == previous.MaxVal) {
									// Cross-zero & 0 to Max

									float middleVal = (current.MinVal + current.MaxVal)/2.0f;

									float fromVal = previous.MaxVal;
									float toVal = current.MaxVal;

									if(fromVal<middleVal) {
										toVal = current.MinVal;
									}

									int fromY = (int) (halfHeight - fromVal * halfHeight) + bounds.Top;
									int toY = (int) (halfHeight - toVal * halfHeight) + bounds.Top;

									graphics.DrawLine( wavePen, lastX, fromY, drawX, toY);
								}
							}

							int
							minY = (int) (halfHeight - current.MinVal * halfHeight) + bounds.Top,
							maxY = (int) (halfHeight - current.MaxVal * halfHeight) + bounds.Top;

							graphics.DrawLine (wavePen, drawX, minY, drawX, maxY);

							// After a bar, the next flat segment starts from the centre line.
							lastY = halfHeight + bounds.Top;
						}
						else {
							if(previous!=null) {
								// Going from a bar to a flat column, the joining line leaves from
								// the previous max, or from its min when the new level is below
								// the previous midpoint. It then continues without updating lastY.
								if (previous.MinVal != previous.MaxVal) {
									// Cross-zero & Min to 0

									int
									flatY = (int) (halfHeight - current.MaxVal * halfHeight) + bounds.Top;

									float
									sumVal = (previous.MinVal+previous.MaxVal)/2,
									edgeVal = previous.MaxVal;

									if(current.MaxVal<sumVal) {
										edgeVal = previous.MinVal;
									}

									int
									edgeY = (int) (halfHeight - edgeVal * halfHeight) + bounds.Top;

									graphics.DrawLine(wavePen, lastX, edgeY, drawX, flatY);
									
									previous = current;
									lastX = drawX;

									continue;
								}
							}
							
							int
							levelY = (int) (halfHeight - current.MaxVal * halfHeight) + bounds.Top;

							// Consecutive flat columns are joined level to level.
							graphics.DrawLine (wavePen, lastX, lastY, drawX, levelY);
							lastY = levelY;
						}

						previous = current;
						lastX = drawX;
					}
				}
			}
		}

		/// <summary>
		/// The ratios are fixed at 0 and 1, so the result is always the full width at the origin:
		/// width 1500 and height 80 give (0, 0, 1500, 80).
		/// </summary>
		public Rectangle GetWaveRect(TimeSpan time, int width, int height) 
		{
			double startRatio=0;
			double endRatio=1.0;

			int left = (int)(width*startRatio);
			int right = (int)(width*endRatio);

			return new Rectangle(left, 0, right-left, height);
		}

		void OnMouseDownHandler(object sender, MouseEventArgs e) 
		{
			bool focused=Focus();

			int mouseX = e.X;

			// Remembered so that a move is treated as a drag only after it leaves a small distance
			// from the press.
			mouseDownX=mouseX;
			
			if(e.Button==MouseButtons.Left) {
				bool shiftDown = (ModifierKeys==Keys.Shift);

				TimelineState.Instance.Select(mouseX, !shiftDown);
			}
		}

		void OnMouseMoveHandler(object sender, MouseEventArgs e) 
		{
			int mouseX = e.X;
			int distance = Math.Abs(mouseX-mouseDownX);

			// More than 5 px horizontally from the press counts as a drag, so slight jitter during
			// a click does not move the selection.
			if(e.Button==MouseButtons.Left && distance>5)
			{
				TimelineState.Instance.MoveClosest(e.X);
				return;
			}

			SelectionEdge
			hitZone = TimelineState.Instance.ShouldSelect(e.X);

			switch(hitZone) {
				case SelectionEdge.NV: {
					Cursor = Cursors.Default;
					break;
				}
				
				case SelectionEdge.VV:
				case SelectionEdge.YV: {
					Cursor = Cursors.VSplit;
					break;
				}
			}
		}

		void OnMouseUpHandler(object sender, MouseEventArgs e) 
		{
			if(e.Button==MouseButtons.Left) {
				TimelineState.Instance.MoveOneStep(e.X);
			}
		}

		void InitializeComponent() 
		{
			this.SuspendLayout();
			this.MouseMove	+= OnMouseMoveHandler;
			this.MouseDown  += OnMouseDownHandler;
			this.MouseUp	+= OnMouseUpHandler;

			this.ResumeLayout(false);

		}

		Pen
		wavePen;
		
		protected TimeSpan
		rangeStart,
		rangeEnd;

		protected Rectangle
		waveRect;

		/// <summary>
		/// Holds the background, wave and frame; it is rebuilt at the next paint whenever it is set
		/// to null.
		/// </summary>
		Bitmap
		cacheBitmap;

		/// <summary>
		/// channelCount comes from the playlist at Redraw; mouseDownX is the x of the last press.
		/// </summary>
		int
		channelCount,
		mouseDownX;

		ZalriDor.TimeMorph.ColorSchemeType
		colorScheme;

		Brush
		backgroundBrush,
		textBrush;

		/// <summary>
		/// Set in Redraw; when true, DrawWaveform draws a message instead of channel data.
		/// </summary>
		bool
		isOffline;

		Font
		textFont;
		private System.ComponentModel.IContainer components;
	}
}
