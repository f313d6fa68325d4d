using System;
using System.Collections.Generic;
using A;
using Xunit;

namespace VoiceAgain.Tests
{
	public class TimeModelTests
	{
		private static MH Model(double startSeconds, double endSeconds)
		{
			MH model = MH.Instance;
			model.Duration = TimeSpan.FromSeconds(10);
			model.Width = 500;
			model.Zoom = 1.0;
			model.Start0 = TimeSpan.FromSeconds(startSeconds);
			model.End0 = TimeSpan.FromSeconds(endSeconds);
			return model;
		}

		[Fact]
		public void PixelAndTimeConvertBothWays()
		{
			MH model = Model(0, 0);
			Assert.Equal(250, model.GetPixelFromPeriod(TimeSpan.FromSeconds(5)));
			Assert.Equal(500, model.GetPixelFromPeriod(TimeSpan.FromSeconds(20)));
			Assert.Equal(TimeSpan.FromMilliseconds(5010), model.GetPeriodFromPixel(250));
			Assert.Equal(TimeSpan.FromMilliseconds(10), model.GetPeriodFromPixel(-40));
			model.Zoom = 2.0;
			Assert.Equal(1000, model.View);
			Assert.Equal(500, model.GetPixelFromPeriod(TimeSpan.FromSeconds(5)));
		}

		[Fact]
		public void SelectStartsExtendsOrGrabsAnEdge()
		{
			MH model = Model(2, 4);
			model.Select(300, true);
			Assert.Equal(model.Start0, model.End0);
			Assert.Equal(TimeSpan.FromMilliseconds(6010), model.Start0);

			model = Model(2, 4);
			model.Select(400, false);
			Assert.Equal(TimeSpan.FromSeconds(2), model.Start0);
			Assert.Equal(TimeSpan.FromMilliseconds(8010), model.End0);

			model = Model(4, 2);
			model.Select(102, true);
			Assert.Equal(TimeSpan.FromMilliseconds(2050), model.Start0);
			Assert.Equal(TimeSpan.FromSeconds(4), model.End0);
		}

		[Fact]
		public void ShouldSelectFindsTheEdgeWithinFourPixels()
		{
			MH model = Model(2, 4);
			Assert.Equal(OH.VV, model.ShouldSelect(104));
			Assert.Equal(OH.YV, model.ShouldSelect(196));
			Assert.Equal(OH.NV, model.ShouldSelect(150));
			Assert.Equal(OH.NV, model.ShouldSelect(105));
		}

		[Fact]
		public void DraggingAnEdgePastTheOtherSwapsTheEdge()
		{
			MH model = Model(2, 4);
			model.Select(100, true);
			model.Select(200, false);
			model.MoveClosest(50);
			Assert.Equal(TimeSpan.FromMilliseconds(1010), model.End0);
			model.MoveClosest(30);
			Assert.Equal(TimeSpan.FromMilliseconds(610), model.Start0);
			Assert.Equal(TimeSpan.FromMilliseconds(2010), model.End0);
		}

		[Fact]
		public void MoveOneStepMovesOnlyTheMarkers()
		{
			MH model = Model(2, 4);
			model.MoveOneStep(400);
			Assert.Equal(TimeSpan.FromSeconds(2), model.Start0);
			Assert.Equal(TimeSpan.FromSeconds(4), model.End0);
			Assert.Equal(TimeSpan.FromSeconds(2), model.Start1);
			Assert.Equal(TimeSpan.FromMilliseconds(8010), model.End1);
		}

		[Fact]
		public void TheRulerDropsItsTicksOnceTheDurationIsZero()
		{
			MH model = Model(0, 0);
			using (SH ruler = new SH { Width = 500, Height = 30 })
			{
				ruler.CreateControl();
				ruler.Recalculate();
				Assert.NotEmpty(Private.Get<List<DH>>(ruler, "m_steps"));
				model.Duration = TimeSpan.Zero;
				ruler.Recalculate();
				Assert.Empty(Private.Get<List<DH>>(ruler, "m_steps"));
			}
		}
	}
}
