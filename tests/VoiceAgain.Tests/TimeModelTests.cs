/*
 * Checks how the shared TimelineState converts between pixels and time, how it edits the
 * selection, and the ruler built from that model. Model resets duration, width, zoom and selection
 * on the singleton each time, so no earlier test's state carries over. With 10 s over 500 px, each
 * second is 50 px.
 */
using System;
using System.Collections.Generic;
using A;
using Xunit;

namespace VoiceAgain.Tests
{
	public class TimeModelTests
	{
		private static TimelineState Model(double startSeconds, double endSeconds)
		{
			TimelineState model = TimelineState.Instance;
			model.Duration = TimeSpan.FromSeconds(10);
			model.VisibleWidth = 500;
			model.Zoom = 1.0;
			model.SelectionStart = TimeSpan.FromSeconds(startSeconds);
			model.SelectionEnd = TimeSpan.FromSeconds(endSeconds);
			return model;
		}

		[Fact]
		public void PixelAndTimeConvertBothWays()
		{
			TimelineState model = Model(0, 0);
			Assert.Equal(250, model.GetPixelFromPeriod(TimeSpan.FromSeconds(5)));
			Assert.Equal(500, model.GetPixelFromPeriod(TimeSpan.FromSeconds(20)));
			// Pixel to time comes out 10 ms above the exact value: 250 px is 5 s plus 10 ms, and a
			// negative pixel clamps to 0 plus 10 ms. Time to pixel caps at the width, so 20 s
			// gives 500.
			Assert.Equal(TimeSpan.FromMilliseconds(5010), model.GetPeriodFromPixel(250));
			Assert.Equal(TimeSpan.FromMilliseconds(10), model.GetPeriodFromPixel(-40));
			model.Zoom = 2.0;
			Assert.Equal(1000, model.TotalWidth);
			Assert.Equal(500, model.GetPixelFromPeriod(TimeSpan.FromSeconds(5)));
		}

		[Fact]
		public void SelectStartsExtendsOrGrabsAnEdge()
		{
			TimelineState model = Model(2, 4);
			model.Select(300, true);
			Assert.Equal(model.SelectionStart, model.SelectionEnd);
			Assert.Equal(TimeSpan.FromMilliseconds(6010), model.SelectionStart);

			model = Model(2, 4);
			model.Select(400, false);
			Assert.Equal(TimeSpan.FromSeconds(2), model.SelectionStart);
			Assert.Equal(TimeSpan.FromMilliseconds(8010), model.SelectionEnd);

			model = Model(4, 2);
			// The edges are given in reverse, and pixel 102 is 2 px from the 2 s edge at pixel
			// 100. That edge moves to 2050 ms and the result comes out ordered.
			model.Select(102, true);
			Assert.Equal(TimeSpan.FromMilliseconds(2050), model.SelectionStart);
			Assert.Equal(TimeSpan.FromSeconds(4), model.SelectionEnd);
		}

		[Fact]
		public void ShouldSelectFindsTheEdgeWithinFourPixels()
		{
			TimelineState model = Model(2, 4);
			// The edges sit at 100 and 200 px. 104 and 196 are four pixels inside them, while 105
			// is five pixels off and gives NV like 150.
			Assert.Equal(SelectionEdge.VV, model.ShouldSelect(104));
			Assert.Equal(SelectionEdge.YV, model.ShouldSelect(196));
			Assert.Equal(SelectionEdge.NV, model.ShouldSelect(150));
			Assert.Equal(SelectionEdge.NV, model.ShouldSelect(105));
		}

		[Fact]
		public void DraggingAnEdgePastTheOtherSwapsTheEdge()
		{
			TimelineState model = Model(2, 4);
			model.Select(100, true);
			model.Select(200, false);
			model.MoveClosest(50);
			Assert.Equal(TimeSpan.FromMilliseconds(1010), model.SelectionEnd);
			// The end, now at 1010 ms (pixel 50), is the edge closest to pixel 30 and lies before
			// the 2010 ms edge. Moving it there leaves start 610 ms and end 2010 ms.
			model.MoveClosest(30);
			Assert.Equal(TimeSpan.FromMilliseconds(610), model.SelectionStart);
			Assert.Equal(TimeSpan.FromMilliseconds(2010), model.SelectionEnd);
		}

		[Fact]
		public void MoveOneStepMovesOnlyTheMarkers()
		{
			TimelineState model = Model(2, 4);
			model.MoveOneStep(400);
			Assert.Equal(TimeSpan.FromSeconds(2), model.SelectionStart);
			Assert.Equal(TimeSpan.FromSeconds(4), model.SelectionEnd);
			Assert.Equal(TimeSpan.FromSeconds(2), model.Position);
			// Only the anchor follows the step to pixel 400 (8010 ms), and Position stays at the
			// selection start.
			Assert.Equal(TimeSpan.FromMilliseconds(8010), model.AnchorPosition);
		}

		[Fact]
		public void TheRulerDropsItsTicksOnceTheDurationIsZero()
		{
			TimelineState model = Model(0, 0);
			using (TimingRuler ruler = new TimingRuler { Width = 500, Height = 30 })
			{
				ruler.CreateControl();
				// Between the two recalculations the test changes only the shared model's
				// duration, not the ruler itself.
				ruler.Recalculate();
				Assert.NotEmpty(Private.Get<List<LinePoint>>(ruler, "m_steps"));
				model.Duration = TimeSpan.Zero;
				ruler.Recalculate();
				Assert.Empty(Private.Get<List<LinePoint>>(ruler, "m_steps"));
			}
		}
	}
}
