/*
 * Loads a string table from a manifest resource in the executing assembly and serves
 * length-prefixed UTF-16 strings from it by byte offset. StringTable's static constructor opens
 * the resource and passes the stream to ResourceDecoder. A flag byte in the stream's header tells
 * ResourceDecoder whether to DES-decrypt the payload, inflate it, do both or do neither, and the
 * resulting bytes become StringBytes. Decoding normally runs under the SyncRoot lock, and the
 * decrypt and inflate steps reuse static memory streams as buffers.
 */
namespace EmbeddedResources
{
    using System; 
    using System.Reflection; 


    internal class StringTable
    {
        internal static readonly byte[] StringBytes; 

        static StringTable()
        {
            if (StringBytes == null)
            {
                // The resource name is stored Base64-encoded and turned back into UTF-8 text
                // before the lookup.
                string s = "Q2F0RGF0YUNvbGxlY3RvciQ=";
                byte[] rgb = Convert.FromBase64String(s);
                s = System.Text.Encoding.UTF8.GetString(rgb, 0, rgb.Length);
                System.IO.Stream st = Assembly.GetExecutingAssembly().GetManifestResourceStream(s);
                
                // Runs once per AppDomain, and every ReadString call depends on StringBytes being
                // filled here.
                StringBytes = ResourceDecoder.DecodeWithFallback(97L, st);
            }
        }

        /// This class has only static members and should never be instantiated.
        public StringTable()
        {
        }

        /// <summary>
        /// The index is a byte offset into StringBytes, not a string number. The top bits of the
        /// first byte set the width of a big-endian length prefix: 0xxxxxxx gives 7 bits in one
        /// byte, 10xxxxxx gives 14 bits over two bytes, and 11xxxxxx gives 30 bits over four bytes.
        /// For example, the prefix 0x81 0x04 gives (0x01&lt;&lt;8)|0x04 = 260 bytes, which is 130
        /// chars starting at index+2.
        /// </summary>
        internal static string ReadString(int index)
        {
            int l = 0;
            if ((StringBytes[index] & 0x80) == 0)
            {
                l = StringBytes[index];
                index = index + 1;
            }
            else if ((StringBytes[index] & 0x40) == 0)
            {
                l = ((StringBytes[index] & ~0x80) << 8);
                l |= StringBytes[index + 1];
                index = index + 2;
            }
            else
            {
                l = ((StringBytes[index] & ~0xC0) << 24);
                l |= StringBytes[index + 1] << 16;
                l |= StringBytes[index + 2] << 8;
                l |= StringBytes[index + 3];
                index = index + 4;
            }

            // A zero length returns an empty string without calling the decoder.
            if (l < 1)
            {
                return string.Empty;
            }

            // The length counts bytes, so each char takes two; Encoding.Unicode is little-endian
            // UTF-16. Interning makes repeated reads of one entry share a single instance.
            string s = System.Text.Encoding.Unicode.GetString(StringBytes, index, l);
            return string.Intern(s);
        }
    }

    internal class ResourceDecoder
    {
        static ResourceDecoder()
        {
            // This static constructor avoids beforefieldinit optimization
            DecryptedStream = null;
            DecompressedStream = null;
            DecryptCapacity = Int32.MaxValue;
            DecompressCapacity = Int32.MinValue;
            DecryptedStream = new System.IO.MemoryStream(0);
            DecompressedStream = new System.IO.MemoryStream(0);
            
            SyncRoot = new object();
        }

        public ResourceDecoder()
        {
        }
        
        /// <summary>
        /// Lock used by DecodeSynchronized, because the two static memory streams below are reused
        /// by each decode.
        /// </summary>
        private static readonly object SyncRoot;
        private static readonly int DecryptCapacity;
        private static readonly int DecompressCapacity;
        private static readonly System.IO.MemoryStream DecryptedStream;
        private static readonly System.IO.MemoryStream DecompressedStream;
        private static readonly byte Seed;

        /// <summary>
        /// Returns the simple name, which is the part of FullName before the first comma, or the
        /// whole name if it has no comma.
        /// </summary>
        private static string GetAssemblyName(System.Reflection.Assembly assembly)
        {
            string s = assembly.FullName;

            int i = s.IndexOf(',');
            if (i >= 0)
            {
                s = s.Substring(0, i);
            }

            return s;
        }

        /// <summary>
        /// Parses the 16 hex digits after the 15-character marker as a long. On little-endian
        /// machines BitConverter yields the low byte first, so the reverse puts the bytes back in
        /// the order the digits were written. A missing marker, a token starting with 'n', or any
        /// parse error returns null.
        /// </summary>
        private static byte[] GetPublicKeyToken(System.Reflection.Assembly assembly)
        {
            try
            {
                string s = assembly.FullName;
                int i = s.IndexOf("PublicKeyToken=");

                if (i < 0) 
                { 
                    i = s.IndexOf("publickeytoken="); 
                }
                if (i < 0)
                {
                    return null;
                }

                // Move the pointer after the equal sign
                i = i + 15;
                if (s[i] == 'n' || s[i] == 'N')
                {
                    // Could be null, none or NULL
                    return null; // No snKey
                }

                string s2 = s.Substring(i, 16);
                long l = long.Parse(s2, System.Globalization.NumberStyles.HexNumber);
                byte[] rgb = BitConverter.GetBytes(l);
                Array.Reverse(rgb);
                return rgb;
            }
            catch
            {
            }
            return null;
        }

        internal static byte[] DecodeSynchronized(System.IO.Stream stream)
        {
            byte[] rgbretVal;
            object obj;
            // Holds the monitor for the whole decode so that concurrent callers cannot interleave
            // writes into the shared buffers.
            System.Threading.Monitor.Enter(obj = SyncRoot);

            try
            {
                rgbretVal = DecodeStream(97L, stream);
            }
    
            finally
            {
                System.Threading.Monitor.Exit(obj);
            }

            return rgbretVal;
        }

        /// <summary>
        /// If taking the lock raises HostProtectionException, the same stream is decoded without
        /// the lock.
        /// </summary>
        internal static byte[] DecodeWithFallback(long seed, System.IO.Stream stream)
        {
            try
            {
                return DecodeSynchronized(stream);
            }
            catch (System.Security.HostProtectionException)
            {
                // Full Trust could be restricted either at the app domain level
                return DecodeStream(97L, stream);
            }
        }

        /// <summary>
        /// Stream layout: three bytes are skipped, then a flag byte stored inverted. After the ~,
        /// bit 0x2 marks DES encryption and bit 0x8 marks deflate compression. For example, a flag
        /// byte of 0xF5 inverts to 0xFF0A, which has both bits set, so the stream is decrypted and
        /// then inflated. An empty stream reads -1, which inverts to zero, so neither branch runs.
        /// </summary>
        internal static byte[] DecodeStream(long seed, System.IO.Stream stream)
        {
            System.IO.Stream objInput = stream;
            System.IO.MemoryStream objDecompressed = null;

            int intIndex;            
            for (intIndex=1; intIndex<4; intIndex++)
            {
                int intStart = stream.ReadByte();
            }

            ushort codes;
            codes = (ushort) stream.ReadByte();
            codes=(ushort) ~codes;

            if ((codes & 0x2)!=0)
            {
                System.Security.Cryptography.DESCryptoServiceProvider dcspDecoder = new System.Security.Cryptography.DESCryptoServiceProvider();

                // Reads 8-byte prefix
                byte[] rgbKey = new byte[8];
                // The next eight bytes are the IV and the eight after them become the key. When
                // every one of the key bytes is zero, the assembly's public key token is used as
                // the key instead.
                int intNumBytes = stream.Read(rgbKey, 0, 8);
                dcspDecoder.IV = rgbKey;

                // Reads 8-byte suffix
                byte[] rgbSNToken = new byte[8];
                stream.Read(rgbSNToken, 0, 8);
                bool blnZeroTokens = true;

                // Look for all blank License Keys
                foreach (byte i in rgbSNToken)
                {
                    if (i!=0)
                    {
                        blnZeroTokens = false;
                        break;
                    }
                }

                if (blnZeroTokens)
                {
                    // Gets Public Key Token from assembly
                    rgbSNToken = GetPublicKeyToken(Assembly.GetExecutingAssembly());
                }

                // Uses suffix to get key for decryption
                dcspDecoder.Key = rgbSNToken;

                if (DecryptedStream==null)
                {
                    if (DecryptCapacity==Int32.MaxValue)
                    {
                        DecryptedStream.Capacity = (int) stream.Length;
                    }
                    else
                    {
                        DecryptedStream.Capacity = DecryptCapacity;
                    }
                }
                // Rewinds the shared buffer so that this decode writes from its start.
                DecryptedStream.Position = 0;

                System.Security.Cryptography.ICryptoTransform descdecrypt = dcspDecoder.CreateDecryptor();
                int intInputBlockSize = descdecrypt.InputBlockSize;
                int intOutputBlockSize = descdecrypt.OutputBlockSize;
                // Creates byte arrays for reading/writing bytes
                byte[] rgbBufferOut = new byte[descdecrypt.OutputBlockSize];
                byte[] rgbBufferIn = new byte[descdecrypt.InputBlockSize];

                // Reads blocks of bytes and writes them to
                //   decrypter stream.  The last
                //   block is a special case and only the
                //   number of bytes returned by the input stream

                int intPos;
                // Whole blocks are transformed only while at least one byte remains after them, so
                // the last 1 to 8 bytes always go to TransformFinalBlock, which removes the
                // padding. Example: with the payload at 20..59 and 8-byte blocks, blocks start at
                // 20, 28, 36 and 44, and the final 8 bytes start at 52.
                for (intPos=(int) stream.Position; intPos+intInputBlockSize < stream.Length; intPos+=intInputBlockSize)
                {
                    stream.Read(rgbBufferIn, 0, intInputBlockSize);

                    int intLen = descdecrypt.TransformBlock(rgbBufferIn, 0, intInputBlockSize, rgbBufferOut, 0);
                    DecryptedStream.Write(rgbBufferOut, 0, intLen);
                }

                int intNumEncryptedBlocksRead = stream.Read(rgbBufferIn, 0, (int) (stream.Length - intPos));
                
                byte[] rgbFinalBlock = descdecrypt.TransformFinalBlock(rgbBufferIn, 0, (int) (stream.Length - intPos));
                DecryptedStream.Write(rgbFinalBlock, 0, rgbFinalBlock.Length);

            // The decrypted bytes are the input to the inflate step, or the result if no inflating
            // follows.
            objInput = DecryptedStream;
            objInput.Position = 0;
            objDecompressed = DecryptedStream;
            }

            if ((codes & 0x8  )!=0)
            {
                if (DecompressedStream==null)
                {
                    if (DecompressCapacity==Int32.MinValue)
                    {
                        DecompressedStream.Capacity = (int) objInput.Length*2;
                    }
                    else
                    {
                        DecompressedStream.Capacity = DecompressCapacity;
                    }
                }
 
                DecompressedStream.Position=0;

                // Inflates from objInput, which is either the raw stream just past the header or
                // the decrypted buffer.
                System.IO.Compression.DeflateStream decompress = new System.IO.Compression.DeflateStream(objInput, System.IO.Compression.CompressionMode.Decompress);

                int intSize = 1000; 
                byte[] bDecompressed = new byte[intSize];

                int intCurrentSize;
                // Reads in chunks of 1000 bytes and stops after the first read that returns fewer
                // than 1000.
                do 
                {
                    intCurrentSize = decompress.Read(bDecompressed, 0, intSize);
                    if (intCurrentSize > 0)
                    {
                        DecompressedStream.Write(bDecompressed, 0, intCurrentSize);
                    }
                } while (intCurrentSize>=intSize);

                objDecompressed = DecompressedStream;
            }

            // When neither flag is set, the rest of the source stream after the header byte is
            // returned as stored.
            if (objDecompressed != null)
            {         // Reads decrypted,decompressed into a byte array
                return objDecompressed.ToArray();
            }
            else
            {       
                byte[] rgbretVal = new byte[stream.Length - stream.Position];
                int intCurrentBytesRead = stream.Read(rgbretVal, 0, rgbretVal.Length);                
                return rgbretVal;
            }
        }
    }
}
