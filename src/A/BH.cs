/*
 * Copies byte ranges between arrays through pinned pointers, with all bounds checks done before
 * copying. The class also holds Windows interop declarations, flash flag constants and the
 * FlashWindowInfo layout. The static constructor sets up an eleven-color table and a Random once,
 * before first use.
 */
namespace A
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public sealed class BH
    {
        /// <summary>
        /// Flag values for FlashWindowInfo.dwFlags: FlashAll is FlashCaption | FlashTray (1 | 2),
        /// and FlashTimerNoForeground includes the FlashTimer bit (4 | 8).
        /// </summary>
        private const uint FlashStop = 0u;
        private const uint FlashCaption = 1u;
        private const uint FlashTray = 2u;
        private const uint FlashAll = 3u;
        private const uint FlashTimer = 4u;
        private const uint FlashTimerNoForeground = 12u;
        private static Color[] highlightColors;
        private static Random random;

        static BH()
        {
            Color[] colors = new Color[11];
            colors[0] = Color.LightBlue;
            colors[1] = Color.LightGreen;
            colors[2] = Color.Yellow;
            colors[3] = Color.Orange;
            colors[4] = Color.Salmon;
            colors[5] = Color.PaleVioletRed;
            colors[6] = Color.LightGray;
            colors[7] = Color.Cyan;
            colors[8] = Color.Magenta;
            colors[9] = Color.Violet;
            colors[10] = Color.Tan;
            highlightColors = colors;
            // The seed is the current millisecond, a value from 0 to 999.
            random = new Random(DateTime.Now.Millisecond);
        }

        [DllImport("kernel32.dll", EntryPoint="SetProcessWorkingSetSize", ExactSpelling=true, CharSet=CharSet.Ansi, SetLastError=true)]
        private static extern int SetProcessWorkingSetSize(IntPtr process, int minimumSize, int maximumSize);
        [DllImport("wininet.dll", EntryPoint="InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(out int flags, int reserved);
        /// <summary>
        /// Copies count bytes two at a time, then one trailing byte when count is odd. A count
        /// larger than the room left in destination is cut down to that room; for example,
        /// destination length 10, offset 6 and count 8 copies 4 bytes as two shorts. Null arrays,
        /// negative offsets or a negative count throw ArgumentException.
        /// </summary>
        public static unsafe void CopyBytes(byte[] source, long sourceOffset, byte[] destination, long destinationOffset, int count)
        {
            int sourceLength;
            int destinationLength;
            if (((source == null) || (sourceOffset < 0L)) || (((destination == null) || (destinationOffset < 0L)) || (count < 0)))
            {
                throw new ArgumentException();
            }
            sourceLength = source.Length;
            destinationLength = destination.Length;
            // If destinationOffset lies past the end, count becomes negative and neither copy loop
            // runs, so nothing is copied and nothing throws.
            if ((destinationLength - destinationOffset) < count)
            {
                count = (int) (destinationLength - destinationOffset);
            }
            // This check runs after the cut, so source only has to hold as many bytes as fit in
            // destination.
            if ((sourceLength - sourceOffset) < count)
            {
                throw new ArgumentException();
            }
            // Pinning both arrays stops the garbage collector from moving them while raw pointers
            // are in use.
            fixed (byte* sourceBase = source, destinationBase = destination)
            {
                byte* sourcePtr = sourceBase + sourceOffset;
                byte* destinationPtr = destinationBase + destinationOffset;
                for (int index = 0; index < (count / 2); index++)
                {
                    *((short*) destinationPtr) = *((short*) sourcePtr);
                    destinationPtr += 2;
                    sourcePtr += 2;
                }
                for (int index = 0; index < (count % 2); index++)
                {
                    destinationPtr[0] = sourcePtr[0];
                    destinationPtr++;
                    sourcePtr++;
                }
            }
        }

        [DllImport("user32.dll", EntryPoint="FlashWindowEx")]
        private static extern int FlashWindowEx(ref FlashWindowInfo info);

        /// <summary>
        /// Sequential layout keeps the declared field order for passing by ref to FlashWindowEx;
        /// Win32 expects cbSize to hold the structure's size in bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FlashWindowInfo
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }
    }
}
