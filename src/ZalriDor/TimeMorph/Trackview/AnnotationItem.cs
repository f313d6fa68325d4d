using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using A;

namespace ZalriDor.TimeMorph.Trackview
{
    /// <summary>
    /// Class for creating annotation overlays that can be displayed above a trackview.
    /// </summary>
    [Serializable]
    public class AnnotationItem
    {
        #region Constants
        /// <summary>The name of the node that stores the annotaion item in the track set.</summary>
        public const string AnnotationNodeName = "AnnotationItem";
        /// <summary>The name of the node that stores the annotaion index in the track set.</summary>
        private const string IndexNodeName = "Index";
        /// <summary>The name of the node that stores the annotaion start time in the track set.</summary>
        private const string TimeStartNodeName = "TimeStart";
        /// <summary>The name of the node that stores the annotaion end time in the track set.</summary>
        private const string TimeEndNodeName = "TimeEnd";
        /// <summary>The name of the node that stores the annotaion text in the track set.</summary>
        private const string LabelTextNodeName = "LabelText";
        /// <summary>The name of the node that stores the annotaion details in the track set.</summary>
        private const string LabelDetailsNodeName = "LabelDetails";
        /// <summary>The name of the node that stores the annotaion label color in the track set.</summary>
        private const string LabelColorNodeName = "LabelColor";
        #endregion //Constants

        #region Class Members
        private Brush _fillBrush;
        private Pen _drawPen;
        private Pen _thinPen;

        private Rectangle _drawRectStart = Rectangle.Empty;
        private Rectangle _drawRectEnd = Rectangle.Empty;

        private string _displayText = string.Empty;
        private Font _font;

        /// <summary>
        /// The Random is shared and static, so items created together still get different colours.
        /// </summary>
        private static Random _random = new Random(DateTime.Now.Millisecond);
        #endregion //Class Members

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AnnotationItem()
        {
            this._font = new Font(FontFamily.GenericSansSerif, 7.25f);
        }

        /// <summary>
        /// Constructor based on starting time and ending time.
        /// </summary>
        /// <param name="time">Starting time.</param>
        /// <param name="timeEnd">Ending time.</param>
        public AnnotationItem(int index, TimeSpan time, TimeSpan timeEnd)
        {
            this.Index = index;
            this.Time = time;
            this.TimeEnd = timeEnd;
            this.LabelText = string.Empty;
            this.LabelColor = GetRandomColor();

            this._font = new Font(FontFamily.GenericSansSerif, 7.25f);
            this.SpaceForText = 0;
        }

        #endregion //Constructors

        #region Properties
        /// <summary>
        /// Index number of the annotation item.
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// Start time.
        /// </summary>
        public TimeSpan Time { get; set; }
        /// <summary>
        /// End time.
        /// </summary>
        public TimeSpan TimeEnd { get; set; }
        /// <summary>
        /// Annotation item label.
        /// </summary>
        public string LabelText { get; set; }
        /// <summary>
        /// Annotation item label color.
        /// </summary>
        public Color LabelColor { get; set; }
        /// <summary>
        /// Annotation item details.
        /// </summary>
        public string LabelDetails { get; set; }
        /// <summary>
        /// Determines if the annotation item is currently selected.
        /// </summary>
        public bool Selected { get; set; }
        /// <summary>
        /// The amount of space available for text in pixels.
        /// </summary>
        public int SpaceForText { get; set; }
        public Rectangle ItemRectangleStart
        {
            get { return this._drawRectStart; }
        }
        public Rectangle ItemRectangleEnd
        {
            get { return this._drawRectEnd; }
        }
        #endregion //Properties

        #region Destructor

        /// <summary>
        /// Destructor
        /// </summary>
        ~AnnotationItem()
        {
            // Only the finalizer releases the GDI objects; the class has no Dispose.
            if (this._fillBrush != null)
            {
                this._fillBrush.Dispose();
                this._fillBrush = null;
            }
            
            if (this._drawPen != null)
            {
                this._drawPen.Dispose();
                this._drawPen = null;
            }

            if (this._thinPen != null)
            {
                this._thinPen.Dispose();
                this._thinPen = null;
            }

            if (this._font != null)
            {
                this._font.Dispose();
                this._font = null;
            }
        }
        #endregion //Destructor

        #region Methods

        /// <summary>
        /// Determines if a point is in one of the drawing rectangles of the annotation item and if so,
        /// which one.
        /// </summary>
        /// <param name="pt">The point.</param>
        /// <returns>NONE if no rectangle contains the point, else START or END of the items rectangles.</returns>
        public HitZone HitTest(Point pt)
        {
            HitZone hit = HitZone.NV;

            Rectangle testRect = this._drawRectStart;
            // The hit test undoes the HORZOFFSET shift applied when drawing. The start box is
            // tested first, so where the two boxes overlap, START wins.
            testRect.Offset(-VoiceAgain.UpdateDispatcher.Instance.GetScrollOffset(), 0);
            if ( testRect.Contains(pt) )
            {
                hit = HitZone.VV;
            }

            if (hit == HitZone.NV)
            {
                testRect = this._drawRectEnd;
                testRect.Offset(-VoiceAgain.UpdateDispatcher.Instance.GetScrollOffset(), 0);
                if (testRect.Contains(pt))
                {
                    hit = HitZone.YV;
                }
            }
            
            return hit;
        }

        /// <summary>
        /// Adjusts the start time or end time of the annotation item.
        /// </summary>
        /// <param name="hitZone">The rectable being modified: HitZone.VV or HitZone.YV only</param>
        /// <param name="xDelta">The delta distance.</param>
        public void AdjustHitZone(HitZone hitZone, int xDelta)
        {
            if (HitZone.VV == hitZone)
            {
                // The mouse x is treated as the centre of the box being dragged: the start box's
                // left edge sits half its width to the left, and the end marker's right edge half
                // its width to the right.
                int pos = xDelta - (this._drawRectStart.Width / 2) + VoiceAgain.UpdateDispatcher.Instance.GetScrollOffset();
                this.Time = VoiceAgain.TimelineState.Instance.GetPeriodFromPixel(pos);
            }
            else if (HitZone.YV == hitZone)
            {
                int pos = xDelta + (this._drawRectEnd.Width / 2) + VoiceAgain.UpdateDispatcher.Instance.GetScrollOffset();
                this.TimeEnd = VoiceAgain.TimelineState.Instance.GetPeriodFromPixel(pos);
            }
        }

        /// <summary>
        /// Call prior to drawing the item into the display area.
        /// Provides opportunity to do some draw evaluation.
        /// </summary>
        /// <param name="g">Graphics object.</param>
        /// <param name="nextPosition">Next elements initial position.</param>
        public void OnPaintPre( Graphics g, int nextPosition )
        {
            // When the end is not after the start, only the distance to the next item limits the
            // text.
            if ( this.Time < this.TimeEnd)
            {
                // Handle annotation items that overlap:
                // Choose whichever is shorter to display: the distance to the next annotation
                // item in the list or the length of the current annotation item itself.

                TimeSpan startTime = this.Time;
                TimeSpan width = this.TimeEnd - startTime;
                // The 10 px taken off leaves room for the end marker, which is 10 px wide.
                int annotationLength = VoiceAgain.TimelineState.Instance.GetPixelFromPeriod(width) - 10;

                // nextPosition will be used to limit the duration to the next annotation item in the chain.
                if ( annotationLength < nextPosition )
                {
                    // Limited by itself using width, overriding the default of x_next.
                    nextPosition = annotationLength;
                }
            }

            // SpaceForText is the width left after the start box plus a 2 px gap. It depends on
            // _drawRectStart from the previous OnPaintItem, so it is zero on the very first paint.
            this.SpaceForText = nextPosition - this._drawRectStart.Width - 2;

            this._displayText = this.LabelText;
            if (this.SpaceForText > 0)
            {
                if (this.LabelText.Length > 0)
                {
                    SizeF size = g.MeasureString( this._displayText, this._font);
                    // The loop starts three characters short of the full label to leave room for
                    // the "...".
                    int iLength = Math.Max(0, this.LabelText.Length - 3);

                    while ( size.Width > this.SpaceForText && iLength > 0 )
                    {
                        --iLength;
                        this._displayText = this.LabelText.Substring(0, iLength) + "...";
                        size = g.MeasureString( this._displayText, this._font);
                    }

                    // A label of three characters or fewer that fits is kept as it is.
                    if ( iLength == 0 && (size.Width > this.SpaceForText || this._displayText != this.LabelText) )
                    {
                        this._displayText = string.Empty;
                    }
                }
                else
                {
                    this._displayText = string.Empty;
                }
            }
            else
            {
                this._displayText = string.Empty;
            }
        }

        /// <summary>
        /// Draws the background of the item into the display area.
        /// </summary>
        /// <param name="graphics">Graphics device.</param>
        /// <param name="annotationRect"></param>
        public void OnPaintBkgnd( Graphics graphics, Rectangle annotationRect )
        {
            // Positions are clamped to the range -1000 to 5000 px so far off-screen times do not
            // produce huge rectangles. An end before the start gives a negative width, and then
            // nothing is filled.
            int startX = Math.Min(5000, Math.Max(-1000, VoiceAgain.TimelineState.Instance.GetPixelFromPeriod(this.Time)));
            int endX = Math.Min(5000, Math.Max(-1000, VoiceAgain.TimelineState.Instance.GetPixelFromPeriod(this.TimeEnd)));
            Color bkgndLabelColor = Color.FromArgb( 70, this.LabelColor);
            Rectangle drawRect = new Rectangle( startX, annotationRect.Top + 3, endX - startX, annotationRect.Height - 6);
            drawRect.Offset(-VoiceAgain.UpdateDispatcher.Instance.GetScrollOffset(), 0);

            using (var bkgndBrush = new SolidBrush(bkgndLabelColor))
            {
                graphics.FillRectangle(bkgndBrush, drawRect);
            }
        }

        /// <summary>
        /// Draws the item into the display area.
        /// </summary>
        /// <param name="graphics">Graphics device.</param>
        /// <param name="annotationRect"></param>
        public void OnPaintItem( Graphics graphics, Rectangle annotationRect )
        {
            // Evaluate along left-edge and right-edge, start and end times, respectively.
            // Constrain to reasonable limits so DrawString and Rectangle objects will function properly.
            int startX = Math.Min(5000, Math.Max(-1000, VoiceAgain.TimelineState.Instance.GetPixelFromPeriod(this.Time)));
            int endX = Math.Min(5000, Math.Max(-1000, VoiceAgain.TimelineState.Instance.GetPixelFromPeriod(this.TimeEnd)));

            // The rectangles are kept in unshifted timeline coordinates. Hit testing and dragging
            // take HORZOFFSET back off, so the two must stay in step.
            this._drawRectStart = new Rectangle( startX, 1, 22, annotationRect.Height - 4 );
            this._drawRectEnd = new Rectangle( endX - 10, 1, 10, annotationRect.Height - 4 );
            
            Rectangle firstDrawRect = this._drawRectEnd;
            Rectangle lastDrawRect = this._drawRectStart;

            int xOffset = VoiceAgain.UpdateDispatcher.Instance.GetScrollOffset();

            // The pens and brush are created once from LabelColor and cached. If LabelColor
            // changes later, the cached ones keep the old colour.
            if (this._thinPen == null)
            {
                this._thinPen = new Pen(this.LabelColor, 0.5f);
            }
            // Left edge line:
            graphics.DrawLine(this._thinPen, lastDrawRect.Left - xOffset, lastDrawRect.Top, lastDrawRect.Left - xOffset, annotationRect.Bottom );
            // Right edge line:
            graphics.DrawLine(this._thinPen, endX - xOffset, firstDrawRect.Top, endX - xOffset, annotationRect.Bottom );

           
            // Draw end "balloon"
            if (this._drawRectEnd.Left > this._drawRectStart.Left)
            {
                firstDrawRect.Offset(-xOffset, 0);
                doDrawRectEnd(graphics, firstDrawRect);
            }

            // Draw start "balloon"
            lastDrawRect.Offset(-xOffset, 0);
            doDrawRectStart(graphics, lastDrawRect);
        }

        /// <summary>
        /// Draws the start time rectangle for the annotation item.
        /// </summary>
        /// <param name="graphics">Graphics device.</param>
        /// <param name="drawRect">Rectangle into which to draw.</param>
        private void doDrawRectStart(Graphics graphics, Rectangle drawRect)
        {
            if (this._fillBrush == null)
            {
                // The gradient is sized to the first rectangle drawn, which may be the 10 px end
                // box. Both boxes share the same height, so one brush serves both.
                this._fillBrush = getBrush( drawRect);
            }

            if (this._drawPen == null)
            {
                this._drawPen = new Pen(this.LabelColor, 2.0f);
            }

            graphics.DrawRectangle(this._drawPen, drawRect);
            graphics.FillRectangle(this._fillBrush, drawRect);

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            if (this.Selected)
            {
                graphics.DrawString( this.Index.ToString(), this._font, Brushes.Red, drawRect, sf );
            }
            else
            {
                graphics.DrawString( this.Index.ToString(), this._font, Brushes.White, drawRect, sf );
            }

            if (this._displayText.Length > 0)
            {
                graphics.DrawString( this._displayText, this._font, Brushes.Black, new Point( drawRect.Right+2, drawRect.Top+1 ) );
            }
            sf.Dispose();
        }

        /// <summary>
        /// Draws the end time rectangle for the annotation item.
        /// </summary>
        /// <param name="graphics">Graphics device.</param>
        /// <param name="drawRect">Rectangle into which to draw.</param>
        private void doDrawRectEnd(Graphics graphics, Rectangle drawRect)
        {
            if (this._fillBrush == null)
            {
                this._fillBrush = getBrush( drawRect);
            }

            if (this._drawPen == null)
            {
                this._drawPen = new Pen(this.LabelColor, 2.0f);
            }

            if (this._thinPen == null)
            {
                this._thinPen = new Pen(this.LabelColor, 0.5f);
            }

            graphics.DrawRectangle(this._drawPen, drawRect);
            graphics.FillRectangle(this._fillBrush, drawRect);
        }

        /// <summary>
        /// Obtains a random color to use for the annotation item.
        /// </summary>
        /// <returns>The color.</returns>
        private Color GetRandomColor()
        {
            Color randomColor = Color.Black;

            // Each channel falls between 80 and 159. That keeps colours mid-toned, and the lighter
            // and darker shades at ±30 stay within 0 to 255.
            int red = _random.Next(80) + 80;
            int green = _random.Next(80) + 80;
            int blue = _random.Next(80) + 80;

            randomColor = Color.FromArgb(red, green, blue);

            return randomColor;
        }

        /// <summary>
        /// Returns a LinearGradientBrush to use for the annotation item.
        /// </summary>
        /// <param name="drawRect">The area to use for the fill.</param>
        /// <returns>The linear gradient brush.</returns>
        private Brush getBrush(Rectangle drawRect)
        {
            LinearGradientBrush linGrBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
                new Point(0, 0), new Point(0, drawRect.Height), this.LabelColor, this.LabelColor);

            ColorBlend blend = new ColorBlend();

            Color[] colors = new Color[4];
            float[] positions = { 0.0f, 0.45f, 0.55f, 1.0f };

            int lightRed = Math.Min( 255, this.LabelColor.R + 30);
            int ligthGreen = Math.Min( 255, this.LabelColor.G + 30);
            int ligthBlue = Math.Min( 255, this.LabelColor.B + 30);

            Color lighterColor = Color.FromArgb( lightRed, ligthGreen, ligthBlue);

            int slightlyLightRed = Math.Min( 255, this.LabelColor.R + 5);
            int slightlyLightGreen = Math.Min( 255, this.LabelColor.G + 5);
            int slightlyLightBlue = Math.Min( 255, this.LabelColor.B + 5);

            Color slightlyLightColor = Color.FromArgb( slightlyLightRed, slightlyLightGreen, slightlyLightBlue);

            int darkRed = Math.Max(0, this.LabelColor.R - 30);
            int darkGreen = Math.Max(0, this.LabelColor.G - 30);
            int darkBlue = Math.Max(0, this.LabelColor.B - 30);

            Color darkerColor = Color.FromArgb( darkRed, darkGreen, darkBlue);

            colors[0] = lighterColor;
            colors[1] = slightlyLightColor;
            colors[2] = slightlyLightColor;
            colors[3] = lighterColor;

            blend.Positions = positions;
            blend.Colors = colors;
            linGrBrush.InterpolationColors = blend;

            return linGrBrush;
        }

        /// <summary>
        /// Persists the annotation item into the track set.
        /// </summary>
        /// <param name="doc">The track set document.</param>
        /// <param name="trackSnapNode">The current track to persist annotation node within.</param>
        public void WriteXmlNodes(XmlDocument doc, XmlNode trackSnapNode)
        {
            // Create the <AnnotationItem> node
            XmlNode annotationNode = doc.CreateElement(AnnotationNodeName);

            //Add the Index member node
            XmlNode indexNode = doc.CreateElement(IndexNodeName);
            indexNode.InnerText = this.Index.ToString();
            annotationNode.AppendChild(indexNode);

            //Add the StartTime member node
            XmlNode timeStartNode = doc.CreateElement(TimeStartNodeName);
            // TimeSpan.ToString writes the invariant "c" format, such as 00:01:02.5000000, which
            // TimeSpan.Parse reads back.
            timeStartNode.InnerText = this.Time.ToString();
            annotationNode.AppendChild(timeStartNode);

            //Add the EndTime member node
            XmlNode timeEndNode = doc.CreateElement(TimeEndNodeName);
            timeEndNode.InnerText = this.TimeEnd.ToString();
            annotationNode.AppendChild(timeEndNode);

            // Add the Text member node
            XmlNode labelTextNode = doc.CreateElement(LabelTextNodeName);
            labelTextNode.InnerText = LabelText;
            annotationNode.AppendChild(labelTextNode);

            // Add the Details member node
            XmlNode labelDetailsNode = doc.CreateElement(LabelDetailsNodeName);
            labelDetailsNode.InnerText = LabelDetails;
            annotationNode.AppendChild(labelDetailsNode);

            // Add the Color member node
            XmlNode labelColorNode = doc.CreateElement(LabelColorNodeName);
            // The colour is stored as R|G|B without alpha. Loading restores it fully opaque.
            labelColorNode.InnerText = this.LabelColor.R + "|" + this.LabelColor.G + "|" + this.LabelColor.B;
            annotationNode.AppendChild(labelColorNode);

            // Append the finished track node
            XmlNode node = trackSnapNode.AppendChild(annotationNode);
        }

        /// <summary>
        /// Reads xml data and assigns those values into the annotation item members.
        /// </summary>
        /// <param name="annotationNode">The Xml node containing annotation data into which annotation item members are set.</param>
        public void ReadXmlNodes(XmlNode annotationNode)
        {
            XmlNode indexNode = annotationNode.SelectSingleNode(IndexNodeName);    
            // Each child node must be present. A missing one gives a null node, and reading
            // InnerText then throws. A malformed number throws FormatException.
            this.Index = int.Parse(indexNode.InnerText);

            XmlNode timeStartNode = annotationNode.SelectSingleNode(TimeStartNodeName);
            this.Time = TimeSpan.Parse(timeStartNode.InnerText);

            XmlNode timeEndNode = annotationNode.SelectSingleNode(TimeEndNodeName);
            this.TimeEnd = TimeSpan.Parse(timeEndNode.InnerText);

            XmlNode labelTextNode = annotationNode.SelectSingleNode(LabelTextNodeName);
            this.LabelText = labelTextNode.InnerText;

            XmlNode labelDetailsNode = annotationNode.SelectSingleNode(LabelDetailsNodeName);
            this.LabelDetails = labelDetailsNode.InnerText;

            XmlNode labelColorNode = annotationNode.SelectSingleNode(LabelColorNodeName);
            string labelColor = labelColorNode.InnerText;
            string[] RgbArray = labelColor.Split('|');
            // If there are not exactly three parts, the existing LabelColor is kept. An item made
            // with the default constructor then keeps the empty colour.
            if ( RgbArray.Length == 3 )
            {
                int R = int.Parse(RgbArray[0]);
                int G = int.Parse(RgbArray[1]);
                int B = int.Parse(RgbArray[2]);
                
                this.LabelColor = Color.FromArgb(R, G, B);
            }
        }

        #endregion //Methods
    }
}
