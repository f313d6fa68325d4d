/*
 * Shows a left and a right LevelBar, stacked or side by side, and holds each bar's peak for 500
 * ms. Setting LeftLevel or RightLevel stores the level; if it beats the peak, it raises the peak
 * and restarts that side's one-shot timer, then invalidates. When a timer fires, that peak drops
 * to zero, so the next level set becomes the new peak. Bar bounds come only from the Resize
 * handler, and painting draws both bars before raising Paint.
 */
namespace A
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Timers;
    using System.Windows.Forms;

    public sealed class LevelMeter : Control
    {
        /// <summary>
        /// SynchronizingObject is this control, so Elapsed runs on the control's thread and the
        /// handlers may touch the bars and invalidate.
        /// </summary>
        private System.Timers.Timer leftPeakTimer;
        private System.Timers.Timer rightPeakTimer;
        /// <summary>
        /// Owns both timers, so disposing the control disposes them too.
        /// </summary>
        private Container components;
        private BarOrientation orientation;
        private float maxValue;
        private double maxLog;
        private Image barImage;
        private LevelBar leftBar;
        private LevelBar rightBar;

        public LevelMeter()
        {
            this.InitializeComponent();
            // Double buffering with all painting in WM_PAINT avoids flicker from frequent
            // invalidation. SupportsTransparentBackColor must be on before BackColor is set to
            // Transparent, which the control otherwise rejects.
            base.SetStyle(ControlStyles.DoubleBuffer, true);
            base.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            base.SetStyle(ControlStyles.UserPaint, true);
            base.SetStyle(ControlStyles.ResizeRedraw, true);
            base.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            base.BackColor = Color.Transparent;
            this.orientation = BarOrientation.Horizontal;
            // MaxValue must be set before the bars are built: its setter computes maxLog (about
            // 4.505), which each bar turns into its fixed log range. A later MaxValue change
            // updates maxLog only.
            this.MaxValue = 32000f;
            this.leftBar = new LevelBar(this.maxLog, this.orientation);
            this.rightBar = new LevelBar(this.maxLog, this.orientation);
            this.barImage = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both timers are one-shot, use 500 ms and start enabled. Resize is hooked here so bar
        /// bounds follow the client size.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.leftPeakTimer = new System.Timers.Timer();
            this.rightPeakTimer = new System.Timers.Timer();
            this.components.Add(this.leftPeakTimer);
            this.components.Add(this.rightPeakTimer);
            this.leftPeakTimer.BeginInit();
            this.rightPeakTimer.BeginInit();
            this.leftPeakTimer.AutoReset = false;
            this.leftPeakTimer.Enabled = true;
            this.leftPeakTimer.Interval = 500.0;
            this.leftPeakTimer.SynchronizingObject = this;
            this.leftPeakTimer.Elapsed += new ElapsedEventHandler(this.OnLeftPeakElapsed);
            this.rightPeakTimer.AutoReset = false;
            this.rightPeakTimer.Enabled = true;
            this.rightPeakTimer.Interval = 500.0;
            this.rightPeakTimer.SynchronizingObject = this;
            this.rightPeakTimer.Elapsed += new ElapsedEventHandler(this.OnRightPeakElapsed);
            base.Resize += new EventHandler(this.HandleResize);
            this.leftPeakTimer.EndInit();
            this.rightPeakTimer.EndInit();
        }

        /// <summary>
        /// Clearing the peak lets the next LeftLevel set start a new hold.
        /// </summary>
        private void OnLeftPeakElapsed(object sender, ElapsedEventArgs e)
        {
            this.leftPeakTimer.Stop();
            this.leftPeakTimer.Enabled = false;
            this.leftBar.Peak = 0f;
            if (!base.ClientRectangle.IsEmpty)
            {
                base.Invalidate(base.ClientRectangle);
            }
        }

        private void HandleResize(object sender, EventArgs e)
        {
            Rectangle clientRectangle = base.ClientRectangle;
            int left;
            int top;
            int right;
            int bottom;
            // Horizontal mode splits the height into two rows, with 2-pixel margins and a 4-pixel
            // gap; vertical mode splits the width the same way. Example: a 200 by 40 horizontal
            // client gives left (2, 2, 196, 16) and right (2, 22, 196, 16).
            if (this.Orientation == BarOrientation.Horizontal)
            {
                top = 2;
                bottom = (clientRectangle.Height / 2) - 2;
                left = 2;
                right = clientRectangle.Width - 2;
                this.leftBar.Bounds = new Rectangle(left, top, right - left, bottom - top);
                top = (clientRectangle.Height / 2) + 2;
                bottom = clientRectangle.Height - 2;
                left = 2;
                right = clientRectangle.Width - 2;
                this.rightBar.Bounds = new Rectangle(left, top, right - left, bottom - top);
            }
            else
            {
                left = 2;
                right = (clientRectangle.Width / 2) - 2;
                top = 2;
                bottom = clientRectangle.Height - 2;
                this.leftBar.Bounds = new Rectangle(left, top, right - left, bottom - top);
                left = (clientRectangle.Width / 2) + 2;
                right = clientRectangle.Width - 2;
                top = 2;
                bottom = clientRectangle.Height - 2;
                this.rightBar.Bounds = new Rectangle(left, top, right - left, bottom - top);
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // The bars draw before base.OnPaint, so Paint subscribers draw on top of them.
            this.PaintBars(pe.Graphics);
            base.OnPaint(pe);
        }

        private void PaintBars(Graphics graphics)
        {
            this.leftBar.Draw(graphics);
            this.rightBar.Draw(graphics);
        }

        private void OnRightPeakElapsed(object sender, ElapsedEventArgs e)
        {
            this.rightPeakTimer.Stop();
            this.rightPeakTimer.Enabled = false;
            this.rightBar.Peak = 0f;
            if (!base.ClientRectangle.IsEmpty)
            {
                base.Invalidate(base.ClientRectangle);
            }
        }

        /// <summary>
        /// Forwards the orientation to both bars, but their bounds switch layout only at the next
        /// Resize.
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
                if (this.leftBar != null)
                {
                    this.leftBar.Orientation = value;
                }
                if (this.rightBar != null)
                {
                    this.rightBar.Orientation = value;
                }
            }
        }

        /// <summary>
        /// A value of zero or below leaves maxLog at negative infinity or NaN.
        /// </summary>
        public float MaxValue
        {
            get
            {
                return this.maxValue;
            }
            set
            {
                this.maxValue = value;
                this.maxLog = Math.Log10((double) this.maxValue);
            }
        }

        public float LeftLevel
        {
            get
            {
                return this.leftBar.Level;
            }
            set
            {
                this.leftBar.Level = value;
                // Only a higher level moves the peak, and the restart makes the 500 ms hold count
                // from this new peak. Example: with peak 8000, a level of 9000 sets the peak to
                // 9000; a later 7000 leaves both the peak and the timer alone.
                if (this.leftBar.Peak < this.leftBar.Level)
                {
                    this.leftPeakTimer.Stop();
                    this.leftPeakTimer.Enabled = false;
                    this.leftBar.Peak = this.leftBar.Level;
                    this.leftPeakTimer.Enabled = true;
                    this.leftPeakTimer.Start();
                }
                // Invalidation is skipped while the control has no area.
                if (!base.ClientRectangle.IsEmpty)
                {
                    base.Invalidate(base.ClientRectangle);
                }
            }
        }

        public float RightLevel
        {
            get
            {
                return this.rightBar.Level;
            }
            set
            {
                this.rightBar.Level = value;
                // Applies the same peak-hold rule as LeftLevel, using the right bar's own timer.
                if (this.rightBar.Peak < this.rightBar.Level)
                {
                    this.rightPeakTimer.Stop();
                    this.rightPeakTimer.Enabled = false;
                    this.rightBar.Peak = this.rightBar.Level;
                    this.rightPeakTimer.Enabled = true;
                    this.rightPeakTimer.Start();
                }
                if (!base.ClientRectangle.IsEmpty)
                {
                    base.Invalidate(base.ClientRectangle);
                }
            }
        }

        public Image BarImage
        {
            get
            {
                return this.barImage;
            }
            set
            {
                this.barImage = value;
                this.leftBar.BarImage = value;
                this.rightBar.BarImage = value;
            }
        }

        /// <summary>
        /// The setter keeps both bars equal; the getter reads only the left bar.
        /// </summary>
        public Color BorderColor
        {
            set
            {
                this.leftBar.BorderColor = value;
                this.rightBar.BorderColor = value;
            }
            get
            {
                return this.leftBar.BorderColor;
            }
        }
    }
}
