using System;
using System.Text;

namespace Hart.Universal.DataTypes
{
    /// <summary>
    /// This class is used to pack an ASCII byte stream to a 3-bytes packed ASCII stream or unpack a 3-bytes packed ASCII stream to an ASCII byte stream.
    /// When the source is too short, the ASCII code 0x20 (space) is inserted.
    /// </summary>
    public class PackedAscii
    {
        /// <summary>
        /// Always a multiple of three long; each 3 bytes hold four 6-bit characters.
        /// </summary>
        private readonly byte[] _packedAscii;

        /// <summary>
        /// Constructs the class using ASCII string. Then call Buffer getter to obtain packed ASCII stream.
        /// </summary>
        /// <param name="ascii">Unpacked ASCII string <see cref="string"/>.</param>
        /// <param name="packedLength">Packed ASCII stream length <see cref="int"/> (should be multiple of three).</param>
        public PackedAscii(string ascii, int packedLength)
        {
            if (packedLength % 3 != 0)
            {
                throw new ArgumentException("packed.Length should be multiple of three bytes");
            }
            if (ascii == null)
            {
                throw new ArgumentNullException("ascii");
            }
            // Upper-casing first keeps letters inside the 6-bit set; only the low six bits of each
            // byte are kept.
            byte[] src = new UTF8Encoding().GetBytes(ascii.ToUpper());
            // Input longer than packedLength*4/3 characters is cut off, and shorter input is
            // padded with spaces.
            _packedAscii = new byte[packedLength];
            Pack(_packedAscii, src);
        }

        /// <summary>
        /// Constructs the class using packed ASCII byte array. Then call ToString method to obtain ASCII string.
        /// </summary>
        /// <param name="packed">Packed ASCII byte array <see cref="System.Byte"/>[] (length should be multiple of three).</param>
        public PackedAscii(byte[] packed)
        {
            // Throws NullReferenceException on null, unlike the string constructor.
            if (packed.Length % 3 != 0)
            {
                throw new ArgumentException("packed.Length should be multiple of three bytes");
            }

            _packedAscii = new byte[packed.Length];
            // Copied so later changes to the caller's array do not reach this instance.
            packed.CopyTo(_packedAscii, 0);
        }

        /// <summary>
        /// Constructs the class using packed ASCII byte array casting from index by length bytes. Then call ToString method to obtain ASCII string.
        /// </summary>
        /// <param name="packed">Packed ASCII byte array <see cref="System.Byte"/>[].</param>
        /// <param name="index">The zero-based index in packed at which casting begins <see cref="int"/>.</param>
        /// <param name="length">The number of bytes to be casted; should be multiple of three <see cref="int"/>.</param>
        public PackedAscii(byte[] packed, int index, int length)
        {
            if (length % 3 != 0)
            {
                throw new ArgumentException("length should be multiple of three bytes");
            }

            _packedAscii = new byte[length];
            // Array.Copy throws if index plus length goes past the end of packed.
            Array.Copy(packed, index, _packedAscii, 0, length);
        }

        /// <summary>
        /// Packed ASCII byte array.
        /// </summary>
        public byte[] Buffer { get { return _packedAscii; } }

        /// <summary>
        /// Converts explicitly packed ASCII byte array to instance of PackedAscii type.
        /// </summary>
        /// <param name="bytes">An array of packed ASCII bytes <see cref="Byte"/>[].</param>
        /// <returns>Instance of PackedAscii type <see cref="PackedAscii"/>.</returns>
        public static explicit operator PackedAscii(byte[] bytes)
        {
            return new PackedAscii(bytes);
        }

        /// <summary>
        /// Converts explicitly PackedAscii to packed ASCII byte array.
        /// </summary>
        /// <param name="packed">Instance of PackedAscii type <see cref="PackedAscii"/>.</param>
        /// <returns>An array of packed ASCII bytes <see cref="Byte"/>[].</returns>
        public static explicit operator byte[] (PackedAscii packed)
        {
            // Hands back the internal array and not a copy, so callers can change this instance.
            return packed.Buffer;
        }

        /// <summary>
        /// Converts explicitly PackedAscii to the unpacked ASCII string.
        /// </summary>
        /// <param name="packed">Instance of PackedAscii type <see cref="PackedAscii"/>.</param>
        /// <returns>Unpacked ASCII <see cref="string"/>.</returns>
        public static explicit operator string(PackedAscii packed)
        {
            return packed.ToString();
        }

        /// <summary>
        /// Returns the string after unpacking of ASCII.
        /// </summary>
        /// <returns>Unpacked ASCII <see cref="string"/>.</returns>
        public override string ToString()
        {
            // Four characters per 3 bytes: 12 packed bytes give 16 characters.
            int arrayLength = (_packedAscii.Length * 4) / 3;
            byte[] dst = new byte[arrayLength];
            Unpack(dst, _packedAscii);
            // Trailing spaces from padding are trimmed, so "AB" packed into 3 bytes reads back as
            // "AB".
            return new UTF8Encoding().GetString(dst, 0, dst.Length).TrimEnd();
        }

        /// <summary>
        /// Packs left six bits of unpacked ASCII bytes array to packed three bytes array.
        /// </summary>
        /// <param name="packed">An array of packed bytes <see cref="Byte"/>[].</param>
        /// <param name="src">Unpacked array of unpacked bytes <see cref="Byte"/>[].</param>
        private static void Pack(byte[] packed, byte[] src)
        {
            int i = 0;
            int j = 0;
            uint v = 0x0;
            while (true)
            {
                // Past the end of the input the array grows by four spaces, so padding goes on
                // until packed is full.
                if (i >= src.Length)
                {
                    Array.Resize(ref src, src.Length + 4);
                    Array.Copy(new byte[] { 0x20, 0x20, 0x20, 0x20 }, 0, src, i, 4);
                }

                // Adds the next 6-bit code into the low bits of the accumulator.
                v += ((uint)(src[i] & 0x3f));
                i++;

                // After every fourth character the 24 bits go out high byte first; v is not
                // cleared, but its old bits move above bit 31 after four more shifts.
                if (i % 4 == 0)
                {
                    byte[] vbytes = BitConverter.GetBytes(v);
                    packed[j++] = vbytes[2];
                    packed[j++] = vbytes[1];
                    packed[j++] = vbytes[0];
                    // Stops only on a group boundary, which works because packed.Length is a
                    // multiple of three.
                    if (j >= packed.Length)
                    {
                        break;
                    }
                }
                // The shift also runs after the group is written: 4 shifts of 6 make 24, so the
                // earlier group is pushed out of the 32-bit value.
                v <<= 6;
            }
        }

        /// <summary>
        /// Unpacks 3-bytes packed array to unpacked six bits bytes array.
        /// </summary>
        /// <param name="dst">Destinationn array where to unpack to <see cref="Byte"/>[].</param>
        /// <param name="packed">Source of packed ASCII <see cref="Byte"/>[].</param>
        /// <returns>Length of unpacked array <see cref="Int32"/>.</returns>
        private static int Unpack(byte[] dst, byte[] packed)
        {
            int pindex = 0;
            int dindex = 0;
            while (true)
            {
                if (pindex >= packed.Length)
                {
                    return dindex;
                }

                byte[] vbytes = new byte[4];
                // Rebuilds a little-endian uint from the big-endian 3 bytes; the top byte stays
                // zero.
                vbytes[2] = packed[pindex++];
                vbytes[1] = packed[pindex++];
                vbytes[0] = packed[pindex++];

                uint v = BitConverter.ToUInt32(vbytes, 0);

                // The first character sits in the highest six bits, matching the order used when
                // packing.
                foreach (int shift in new int[] { 18, 12, 6, 0 })
                {
                    if (dindex == dst.Length)
                    {
                        return dindex;
                    }

                    dst[dindex] = (byte)((v >> shift) & 0x3f);
                    // Codes 0x00-0x1F map to 0x40-0x5F (@, A-Z and symbols), and 0x20-0x3F stay as
                    // they are (space, digits, punctuation).
                    if ((dst[dindex] & 0x20) == 0x00)
                    {
                        dst[dindex] |= 0x40;
                    }
                    dindex++;
                }
            }
        }
    }
}
