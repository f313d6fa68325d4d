/*
 * Loads one byte table when the class is first used and reads length-prefixed UTF-16 strings out
 * of it by offset. The static constructor turns a Base64 text into a manifest resource name, opens
 * that resource stream from the executing assembly, and stores the bytes returned by
 * SteeltoeNative.VerifyExecutingAssembly in Resource. NV reads a 1-, 2- or 4-byte big-endian
 * length whose top bits pick the width, then decodes that many bytes as UTF-16 and interns the
 * result.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;

namespace A
{
    internal sealed class TH
    {
        /// <summary>
        /// Filled once by the static constructor; NV indexes into it directly, so every offset
        /// passed to NV must point at a length prefix inside this array.
        /// </summary>
        internal static readonly byte[] Resource = null;

        static TH()
        {
            if (Resource == null)
            {
                string keyName = "Vm9pY2VBZ2FpbiQ=";
                byte[] keyNameBytes = Convert.FromBase64String(keyName);
                // The Base64 text is decoded as UTF-8 to give the manifest resource name.
                keyName = System.Text.Encoding.UTF8.GetString(keyNameBytes, 0, keyNameBytes.Length);
                Stream na = Assembly.GetExecutingAssembly().GetManifestResourceStream(keyName);
                Resource = ZalriDor.Toe.SteeltoeNative.VerifyExecutingAssembly(97, na);
            }
        }

        public TH() { }

        internal static string NV(int index)
        {
            int length = 0;

            // decode length - 7 bit encoding (or 30 if you include the other bits)
            if ((Resource[index] & 128) == 0)
            {
                // value is 0-127
                length = Resource[index];
                // Top bit clear: the byte is the length itself, e.g. 0x05 gives 5 and the text
                // starts one byte later.
                index += 1;
            }
            else if ((Resource[index] & 64) == 0)
            {
                // value is 128-16383 (2^14-1)
                length = (Resource[index] & ~128) << 8;
                // Top bits 10: e.g. bytes 0x81 0x02 give (0x01 << 8) | 0x02 = 258.
                length |= Resource[index + 1];
                index += 2;
            }
            else
            {
                // value is 16384-1073741823 (2^30-1)
                length = (Resource[index] & ~192) << 24;
                length |= Resource[index + 1] << 16;
                length |= Resource[index + 2] << 8;
                length |= Resource[index + 3];
                index += 4;
            }

            // if the value is negative or zero, return empty string
            if (length < 1)
            {
                return String.Empty;
            }

            // get the unicode string
            string retVal;
            // length counts bytes, not characters, so a length of 10 yields 5 UTF-16 characters.
            retVal = System.Text.UnicodeEncoding.Unicode.GetString(Resource, index, length);
            // Interning makes repeated reads of the same offset return one shared string instance.
            return String.Intern(retVal);
        }
    }
}
