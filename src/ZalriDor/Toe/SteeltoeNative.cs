using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Threading;
using System.Globalization;
using System.Security.Cryptography;

namespace ZalriDor.Toe
{
	#region SteeltoeNative class

	/// <summary>
	/// This reads an embedded image stream and optionally decrypts and inflates it, as the header
	/// flags say.
	/// </summary>
	internal sealed class SteeltoeNative
	{
		#region Fields
		private static readonly object asmLock = new object();
		private static readonly int DecryptedLen = 2317080;
		private static readonly int UncompressedLen = 252416;
		private static readonly System.IO.MemoryStream decrypted = new MemoryStream(0);
		private static readonly System.IO.MemoryStream inflated = new MemoryStream(0);
		private static readonly byte PreScrubBrush;
		#endregion

		#region Constructor
		public SteeltoeNative()
		{
		}
		#endregion

		// get the filename part of the assembly name out of the full assembly name
		private static string GetAssemblyName(Assembly inputAsm)
		{
			// The simple name is everything before the first comma of the full name.
			string strAsmFullName = inputAsm.FullName;
			int pos = strAsmFullName.IndexOf(',');
			if (pos >= 0)
			{
				strAsmFullName = strAsmFullName.Substring(0, pos);
			}
			return (strAsmFullName);
		}

		// get the public key token of the assembly out of the full assembly name.
		// return null if there is no public key token or if there is any exception
		private static byte[] GetPublicKey(Assembly inputAsm)
		{
			try
			{
				string _asmFullName = inputAsm.FullName;

				int pos = _asmFullName.IndexOf("PublicKeyToken=");

				if (pos < 0)
				{
					pos = _asmFullName.IndexOf("publickeytoken=");
				}
				if (pos < 0)
				{
					return null;
				}

				// seek to the first char of publickeytoken
				pos += 15;

				// The token value "null" means the assembly has no public key.
				if (_asmFullName[pos] == 'n' || _asmFullName[pos] == 'N')
				{
					// no public key specified
					return null;
				}

				// The token is 16 hex characters, which is 8 bytes. The bytes are reversed to
				// restore text order after the little-endian GetBytes.
				string pkt = _asmFullName.Substring(pos, 16);
				long pktValue = long.Parse(pkt, NumberStyles.HexNumber);
				byte[] pktBytes = BitConverter.GetBytes(pktValue);
				Array.Reverse(pktBytes);

				return pktBytes;
			}

			// don't want the clr supplied assembly search logic to take over when some error happens 
			// catch any exceptions
			catch { }

			return null;
		}

		internal static byte[] VerifyExecutingAssembly(Stream peIn)
		{
			byte[] returnValue;

			// The lock serializes use of the shared static streams.
			Monitor.Enter(asmLock);
			try
			{
				returnValue = GetPEBitsFromScatteredPE(97, peIn);
			}
			finally
			{
				Monitor.Exit(asmLock);
			}

			return returnValue;
		}

		// Read the embedded image under the lock; where the host forbids
		// synchronization, read it without the lock.
		internal static byte[] VerifyExecutingAssembly(long hashType, Stream peIn)
		{
			try
			{
				return VerifyExecutingAssembly(peIn);
			}
			catch (HostProtectionException)
			{
				return GetPEBitsFromScatteredPE(97, peIn);
			}
		}

		// The stream starts with three header bytes and an inverted flag byte.
		// Flag 2: the rest is DES encrypted, preceded by the IV and the key
		// (an all-zero key means the public key token of this assembly).
		// Flag 8: the (decrypted) data is deflate compressed.
		internal static byte[] GetPEBitsFromScatteredPE(long crEncType, Stream fileIn)
		{			
			Stream infile = fileIn;
			MemoryStream result = null;

			// skip the header bytes
			for (int ib = 1; ib < 4; ib++)
			{
				int skipped = fileIn.ReadByte();
			}
			ushort flags = (ushort)fileIn.ReadByte();
			// The flag byte is stored inverted.
			flags = (ushort)~flags;

			if ((flags & 2) != 0)
			{
				DESCryptoServiceProvider des = new DESCryptoServiceProvider();
				byte[] iv = new byte[8];
				int ivRead = fileIn.Read(iv, 0, 8);
				des.IV = iv;
				byte[] key = new byte[8];
				fileIn.Read(key, 0, 8);
				bool bKeyEmpty = true;
				foreach (byte keyByte in key)
				{
					if (keyByte != 0)
					{
						bKeyEmpty = false;
						break;
					}
				}
				if (bKeyEmpty)
				{
					key = GetPublicKey(Assembly.GetExecutingAssembly());
				}
				// The token gives 8 bytes, which matches the DES key size.
				des.Key = key;

				if (decrypted == null)
				{
					if (DecryptedLen == int.MaxValue)
						decrypted.Capacity = (int)fileIn.Length;
					else
						decrypted.Capacity = DecryptedLen;
				}
				// Emptied, not only rewound, so a shorter image keeps no bytes of an earlier one.
				decrypted.SetLength(0);
				decrypted.Position = 0;

				ICryptoTransform transform = des.CreateDecryptor();
				int inputBlockSize = transform.InputBlockSize;
				byte[] outBlock = new byte[transform.OutputBlockSize];
				byte[] inBlock = new byte[transform.InputBlockSize];
				int pos = (int)fileIn.Position;
				// All blocks but the last go through TransformBlock. The remainder goes to
				// TransformFinalBlock so the padding is removed.
				for (; pos + inputBlockSize < fileIn.Length; pos += inputBlockSize)
				{
					int blockRead = fileIn.Read(inBlock, 0, inputBlockSize);
					int written = transform.TransformBlock(inBlock, 0, inputBlockSize, outBlock, 0);
					decrypted.Write(outBlock, 0, written);
				}
				int lastRead = fileIn.Read(inBlock, 0, (int)(fileIn.Length - pos));
				byte[] finalBlock = transform.TransformFinalBlock(inBlock, 0, (int)(fileIn.Length - pos));
				decrypted.Write(finalBlock, 0, finalBlock.Length);
				transform.Dispose();
				des.Dispose();
				infile = decrypted;
				infile.Position = 0;
				result = decrypted;
			}

			if ((flags & 8) != 0)
			{
				if (inflated == null)
				{
					if (UncompressedLen == int.MinValue)
						inflated.Capacity = (int)infile.Length * 2;
					else
						inflated.Capacity = UncompressedLen;
				}
				inflated.SetLength(0);
				inflated.Position = 0;

				DeflateStream dstm = new DeflateStream(infile, CompressionMode.Decompress);
				int readbuf = 1000;
				byte[] msg = new byte[readbuf];
				int readmsg;
				do
				{
					readmsg = dstm.Read(msg, 0, readbuf);
					if (readmsg > 0)
					{
						inflated.Write(msg, 0, readmsg);
					}
				} while (readmsg > 0);
				result = inflated;
			}

			if (result != null)
			{
				return result.ToArray();
			}

			// With neither flag set, the remaining bytes are returned as they are.
			byte[] embed = new byte[fileIn.Length - fileIn.Position];
			int lastBytesRead = fileIn.Read(embed, 0, embed.Length);
			return embed;
		}
	}
	#endregion
}
