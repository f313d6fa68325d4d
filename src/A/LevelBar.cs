/*
 * Draws one meter bar: a black, bordered rectangle partly filled according to a logarithmic
 * mapping of the raw level, plus a one-pixel peak line. Values at or below 10^2.75 (about 562)
 * show nothing, and the maxLog given to the constructor marks a full bar. The fill uses BarImage
 * as a texture when one is set, otherwise a green-yellow-red gradient. Callers set Level, Peak and
 * Bounds, then call Draw from a paint handler.
 */
namespace A
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public sealed class LevelBar
    {
        private BarOrientation orientation;
        private Color borderColor;
        private const double MinimumLogLevel = 2.75;
        private float level;
        private double logRange;
        private float peak;
        private Rectangle bounds;
        private Image image;

        public LevelBar(double maxLog, BarOrientation orientation)
        {
            this.orientation = orientation;
            // logRange is the span of log values the bar covers; maxLog 4.505 (log10 of 32000)
            // gives 1.755. It is fixed at construction.
            this.logRange = maxLog - 2.75;
            this.level = 0f;
            this.peak = 0f;
            this.bounds = Rectangle.Empty;
            this.image = null;
            this.borderColor = Color.Gray;
        }

        public void Draw(Graphics graphics)
        {
            Brush black = Brushes.Black;
            graphics.FillRectangle(black, this.bounds);
            Pen pen = new Pen(this.borderColor);
            Rectangle rect = this.bounds;
            // Widening by one and shifting up-left by one places the outline around the filled
            // area instead of over its last row and column.
            rect.Width++;
            rect.Height++;
            rect.Offset(-1, -1);
            graphics.DrawRectangle(pen, rect);
            this.DrawLevel(graphics);
            pen.Dispose();
        }

        private void DrawLevel(Graphics graphics)
        {
            // Sets only the gradient's geometry, one pixel wider and taller and shifted left; the
            // filled area comes from the path below.
            Rectangle rect = new Rectangle(this.bounds.Left, this.bounds.Top, this.bounds.Width + 1, this.bounds.Height + 1);
            rect.Offset(-1, 0);
            Brush brush = null;
            if (this.image != null)
            {
                brush = new TextureBrush(this.image);
            }
            else
            {
                float angle = 0f;
                if (this.orientation == BarOrientation.Vertical)
                {
                    angle = 270f;
                }
                LinearGradientBrush gradientBrush = new LinearGradientBrush(rect, Color.Black, Color.Black, angle);
                ColorBlend blend = new ColorBlend(3);
                blend.Positions = new float[] { 0f, 0.75f, 1f };
                blend.Colors = new Color[] { Color.Green, Color.Yellow, Color.Red };
                gradientBrush.InterpolationColors = blend;
                brush = gradientBrush;
            }
            double levelLog = 0.0;
            // A level of zero or below would make Log10 return negative infinity or NaN, so that
            // case is skipped and the bar stays empty.
            if (this.level > 0f)
            {
                levelLog = Math.Log10((double) this.level) - 2.75;
                levelLog = Math.Max(0.0, levelLog);
            }
            // Level 5620 gives log 3.75, minus 2.75 is 1.0, then 1.0/1.755 ≈ 0.57 of the bar.
            // Levels above the maximum are clamped to the full bar.
            double fraction = Math.Min(1.0, levelLog / this.logRange);
            RectangleF levelRect;
            if (this.orientation == BarOrientation.Vertical)
            {
                // Vertical bars grow up from the bottom: height 200 and fraction 0.25 give a
                // 50-pixel bar whose top is Bottom minus 50.
                double height = fraction * this.bounds.Height;
                double top = this.bounds.Bottom - height;
                levelRect = new RectangleF((float) this.bounds.Left, (float) top, (float) this.bounds.Width, (float) height);
            }
            else
            {
                double width = fraction * this.bounds.Width;
                float left = this.bounds.Left;
                levelRect = new RectangleF(left, this.bounds.Top, (float) width, (float) this.bounds.Height);
            }
            GraphicsPath path = new GraphicsPath();
            // With a positive peak, the level rectangle is added only together with the peak line.
            // A peak at or below about 562 therefore adds nothing, and if peak is at least level,
            // the level bar would be empty anyway.
            if (this.peak > 0f)
            {
                double peakLog = Math.Log10((double) this.peak) - 2.75;
                peakLog = Math.Max(0.0, peakLog);
                if (peakLog > 0.0)
                {
                    RectangleF peakRect;
                    double peakFraction = Math.Min(1.0, peakLog / this.logRange);
                    if (this.orientation == BarOrientation.Vertical)
                    {
                        // Example: Top 2, height 200 and peak fraction 0.5 give y = 2 + 100 + 1 =
                        // 103.
                        double y = this.bounds.Top + ((1.0 - peakFraction) * this.bounds.Height) + 1.0;
                        peakRect = new RectangleF(levelRect.Left, (float) y, levelRect.Width, 1f);
                    }
                    else
                    {
                        // The horizontal peak x is measured from bounds.Left.
                        double x = this.bounds.Left + peakFraction * this.bounds.Width;
                        // Example: Left 2, width 200 and fraction 0.5 put the one-pixel line at x
                        // 102.
                        peakRect = new RectangleF((float) x, levelRect.Top, 1f, levelRect.Height);
                    }
                    path.AddRectangle(levelRect);
                    path.AddRectangle(peakRect);
                }
            }
            else
            {
                path.AddRectangle(levelRect);
            }
            // Both rectangles are filled in one call with the same brush, so the peak line takes
            // the brush's color at its position.
            graphics.FillPath(brush, path);
            path.Dispose();
            brush.Dispose();
        }

        /// <summary>
        /// Holds the raw linear value; the log mapping happens only in DrawLevel, and setting this
        /// does not repaint.
        /// </summary>
        public float Level
        {
            get
            {
                return this.level;
            }
            set
            {
                this.level = value;
            }
        }

        /// <summary>
        /// Zero means no peak line is drawn; LevelMeter raises the peak and later clears it back to
        /// zero.
        /// </summary>
        public float Peak
        {
            get
            {
                return this.peak;
            }
            set
            {
                this.peak = value;
            }
        }

        public Rectangle Bounds
        {
            get
            {
                return this.bounds;
            }
            set
            {
                this.bounds = value;
            }
        }

        public Image BarImage
        {
            get
            {
                return this.image;
            }
            set
            {
                this.image = value;
            }
        }

        public Color BorderColor
        {
            get
            {
                return this.borderColor;
            }
            set
            {
                this.borderColor = value;
            }
        }

        /// <summary>
        /// Read at draw time only; changing it does not recompute Bounds.
        /// </summary>
        public BarOrientation Orientation
        {
            get
            {
                return this.orientation;
            }
            set
            {
                this.orientation = value;
            }
        }
    }
}
