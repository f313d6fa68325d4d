/*
 * Loads images from the calling assembly's embedded resources and tests line segments against each
 * other and against a rectangle's edges. Also builds and caches one customized CultureInfo,
 * removes regex matches from text, and creates rounded-corner GraphicsPaths. The only state shared
 * between calls is the cached culture, created on the first GetStandardCulture call.
 */
namespace A
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Text.RegularExpressions;

    public sealed class PH
    {
        private static System.Globalization.CultureInfo standardCulture;

        internal static Image GetResourceImage(string name)
        {
            Image image = null;
            // GetCallingAssembly returns the assembly of the method that called GetResourceImage,
            // so a caller in another assembly reads its own resources.
            System.Reflection.Assembly callingAssembly = System.Reflection.Assembly.GetCallingAssembly();
            if (null != callingAssembly)
            {
                Stream manifestResourceStream = callingAssembly.GetManifestResourceStream(TH.NV(0x91c8) + name);
                // A missing resource gives a null stream, and the method then returns null.
                if (manifestResourceStream != null)
                {
                    // Copied, since an image read from a stream needs that stream open for its life.
                    using (Image streamImage = Image.FromStream(manifestResourceStream))
                    {
                        image = new Bitmap(streamImage);
                    }
                    manifestResourceStream.Close();
                }
            }
            return image;
        }

        /// <summary>
        /// Checks the top, right, bottom and left edges in turn and stops at the first hit. A
        /// segment lying wholly inside the rectangle crosses no edge and gives false; so does one
        /// running along an edge, because parallel segments never count.
        /// </summary>
        internal static bool SegmentIntersectsRectangle(Point start, Point end, Rectangle rect)
        {
            bool intersects = SegmentsIntersect(start, end, new Point(rect.Left, rect.Top), new Point(rect.Right, rect.Top));
            if (!intersects)
            {
                intersects = SegmentsIntersect(start, end, new Point(rect.Right, rect.Top), new Point(rect.Right, rect.Bottom));
            }
            if (!intersects)
            {
                intersects = SegmentsIntersect(start, end, new Point(rect.Right, rect.Bottom), new Point(rect.Left, rect.Bottom));
            }
            if (!intersects)
            {
                intersects = SegmentsIntersect(start, end, new Point(rect.Left, rect.Bottom), new Point(rect.Left, rect.Top));
            }
            return intersects;
        }

        /// <summary>
        /// Solves for t, the position along the first segment where the two lines meet, and
        /// computes that point. The point must then lie within both segments' bounding boxes, ends
        /// included. Parallel, collinear or zero-length segments make the denominator zero and
        /// return false. Example: (0,0)-(10,10) against (0,10)-(10,0) gives numerator -100,
        /// denominator -200, t 0.5 and crossing (5,5), so the result is true.
        /// </summary>
        internal static bool SegmentsIntersect(Point firstStart, Point firstEnd, Point secondStart, Point secondEnd)
        {
            bool intersects = false;
            float x1 = firstStart.X;
            float x2 = firstEnd.X;
            float x3 = secondStart.X;
            float x4 = secondEnd.X;
            float y1 = firstStart.Y;
            float y2 = firstEnd.Y;
            float y3 = secondStart.Y;
            float y4 = secondEnd.Y;
            float numerator = ((x4 - x3) * (y1 - y3)) - ((y4 - y3) * (x1 - x3));
            float denominator = ((y4 - y3) * (x2 - x1)) - ((x4 - x3) * (y2 - y1));
            if (denominator != 0f)
            {
                float t = numerator / denominator;
                float crossX = x1 + (t * (x2 - x1));
                float crossY = y1 + (t * (y2 - y1));
                int firstMinX = Math.Min(firstEnd.X, firstStart.X);
                int firstMaxX = Math.Max(firstEnd.X, firstStart.X);
                int firstMinY = Math.Min(firstEnd.Y, firstStart.Y);
                int firstMaxY = Math.Max(firstEnd.Y, firstStart.Y);
                int secondMinX = Math.Min(secondEnd.X, secondStart.X);
                int secondMaxX = Math.Max(secondEnd.X, secondStart.X);
                int secondMinY = Math.Min(secondEnd.Y, secondStart.Y);
                int secondMaxY = Math.Max(secondEnd.Y, secondStart.Y);
                if (((((firstMinX <= crossX) && (crossX <= firstMaxX)) && ((firstMinY <= crossY) && (crossY <= firstMaxY))) && ((secondMinX <= crossX) && (crossX <= secondMaxX))) && ((secondMinY <= crossY) && (crossY <= secondMaxY)))
                {
                    intersects = true;
                }
            }
            return intersects;
        }

        /// <summary>
        /// Built once and cached in a static field, so every caller shares one instance, and a
        /// change made by any caller affects all. A culture created through the constructor is
        /// writable, which the setters below require.
        /// </summary>
        public static System.Globalization.CultureInfo GetStandardCulture()
        {
            if (standardCulture == null)
            {
                standardCulture = new System.Globalization.CultureInfo(TH.NV(0x2bcb));
                standardCulture.DateTimeFormat.DateSeparator = TH.NV(0x2bd6);
                standardCulture.DateTimeFormat.TimeSeparator = TH.NV(0x66c);
                standardCulture.DateTimeFormat.PMDesignator = TH.NV(0x2bd9);
                standardCulture.DateTimeFormat.AMDesignator = TH.NV(0x2bde);
                standardCulture.DateTimeFormat.ShortDatePattern = TH.NV(0x2be3);
                standardCulture.DateTimeFormat.LongTimePattern = TH.NV(0x2bf4);
                standardCulture.NumberFormat.NegativeSign = TH.NV(0x2c09);
                standardCulture.NumberFormat.NumberDecimalSeparator = TH.NV(0x578);
                standardCulture.NumberFormat.NumberGroupSeparator = TH.NV(0x2c0c);
                // Pattern 1 writes the negative sign directly before the number, with no space.
                standardCulture.NumberFormat.NumberNegativePattern = 0x1;
                standardCulture.NumberFormat.PositiveSign = TH.NV(0x2c0f);
                // Sets two decimal places for the N format when no precision is given.
                standardCulture.NumberFormat.NumberDecimalDigits = 2;
            }
            return standardCulture;
        }

        public static string StripPattern(string text)
        {
            // Removes every match, not just the first; a null text makes Regex.Replace throw
            // ArgumentNullException.
            return Regex.Replace(text, TH.NV(0x9241), string.Empty);
        }

        /// <summary>
        /// Builds a square-topped shape with rounded bottom corners: a straight top edge, then
        /// quarter arcs in 2*radius squares at the bottom right and bottom left. GraphicsPath joins
        /// each new segment to the previous point with a line, and CloseFigure adds the left side.
        /// Example: bounds (0, 0, 100, 40) and radius 5 put the arcs in (90, 30, 10, 10) and (0,
        /// 30, 10, 10).
        /// </summary>
        internal static GraphicsPath CreateBottomRoundedPath(Rectangle bounds, int radius)
        {
            int diameter = 2 * radius;
            Rectangle rect = new Rectangle(bounds.Location, new Size(diameter, diameter));
            GraphicsPath path = new GraphicsPath();
            path.AddLine(bounds.Left, bounds.Top, bounds.Right, bounds.Top);
            rect.X = bounds.Right - diameter;
            rect.Y = bounds.Bottom - diameter;
            path.AddArc(rect, 0f, 90f);
            rect.X = bounds.Left;
            path.AddArc(rect, 90f, 90f);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Adds four quarter arcs clockwise from the top-left corner. The straight sides come from
        /// GraphicsPath joining each arc to the one before it, and CloseFigure closes the left
        /// side.
        /// </summary>
        internal static GraphicsPath CreateRoundedPath(Rectangle bounds, int radius)
        {
            int diameter = 2 * radius;
            Rectangle rect = new Rectangle(bounds.Location, new Size(diameter, diameter));
            GraphicsPath path = new GraphicsPath();
            path.AddArc(rect, 180f, 90f);
            rect.X = bounds.Right - diameter;
            path.AddArc(rect, 270f, 90f);
            rect.Y = bounds.Bottom - diameter;
            path.AddArc(rect, 0f, 90f);
            rect.X = bounds.Left;
            path.AddArc(rect, 90f, 90f);
            path.CloseFigure();
            return path;
        }
    }
}
