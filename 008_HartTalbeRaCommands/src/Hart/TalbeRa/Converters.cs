/*
 * Provides byte-order helpers: GetFloat and SetFloat move four-byte floats between a buffer and
 * BitConverter with the byte order reversed, int2bool maps positive ints to true, and bitConstans
 * holds single-bit masks.
 */
using System;

namespace Hart.TalbeRa
{
    class Converters
    {
        public static class bitConstans
        {
            public static byte[] Bit = { 1, 2, 4, 8, 0x10, 0x20, 0x40, 0x80 };
        }

        public static float GetFloat(byte[] buffer, int index)
        {
            byte[] buf = new byte[4];
            // Reads buffer[index] to buffer[index+3], so an index closer than four bytes to the
            // end throws IndexOutOfRangeException.
            buf[3] = buffer[index++];
            buf[2] = buffer[index++];
            buf[1] = buffer[index++];
            buf[0] = buffer[index++];
            return BitConverter.ToSingle(buf, 0);
        }

        public static void SetFloat(float value, byte[] buffer, int index)
        {
            byte[] buf = BitConverter.GetBytes(value);
            buffer[index++] = buf[3];
            buffer[index++] = buf[2];
            buffer[index++] = buf[1];
            buffer[index] = buf[0];
        }

        public static bool int2bool(int data)
        {
            // Zero and negative values both give false.
            if (data > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }


    }
}
