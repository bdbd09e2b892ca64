/*
 * Byte helpers used by the block parsers. They combine bytes or single bits into numbers, copy a
 * byte range with bounds clamping, and split NUL-terminated text.
 */
using System;
using System.Collections.Generic;

namespace Mivatix.Slingshot.UDPReceive
{
    static class Helper
    {
        /// <summary>
        /// Treats byte1 as the high byte: 0x12 and 0x34 give 0x1234.
        /// </summary>
        public static uint ToInt(byte byte1, byte byte2)
        {
            return (uint)byte1 << 8 | (uint)byte2;
        }
        /// <summary>
        /// Builds a two-bit value with byte2 as the high bit, so (1, 0) gives 1 and (0, 1) gives 2.
        /// It is meant for inputs of 0 or 1.
        /// </summary>
        public static uint byteToUint(byte byte1, byte byte2)
        {
            uint temp;
            temp = byte2;
            temp <<= 1;
            temp += byte1;
            return temp;
        }
        /// <summary>
        /// Each byte is mapped to the char with the same code. Text after the last NUL is dropped,
        /// so "ab\0c" yields only "ab", and every extra NUL adds an empty string.
        /// </summary>
        public static List<string> stringSplitter(byte[] data, int amount)
        {
            var stringArray = new List<string>();
            string temp = "";

            foreach (var singleChar in data)
            {
                // Ascii NUL: 0x00 denotes the end of a separate string.

                if (singleChar == 0x00)
                {
                    stringArray.Add(temp);
                    temp = "";
                }
                // If end not found, keep building the temp.
                else temp += ((char)singleChar).ToString();
            }

            return stringArray;
        }
        /// <summary>
        /// Always returns an array of len bytes, or empty when len is negative. It copies only what
        /// fits in both arrays and leaves the rest zero. For example, asking for 10 bytes with 6
        /// left in src copies 6 and leaves 4 zeros, which stringSplitter then reads as terminators.
        /// </summary>
        public static byte[] memcpy(int dstOffset, byte[] src, int srcOffset, int len)
        {
            byte[] dst = new byte[Math.Max(len, 0)];
            int count = Math.Min(dst.Length - dstOffset, src.Length - srcOffset);
            for (int i = 0; i < count; i++)
            {
                dst[dstOffset + i] = src[srcOffset + i];
            }
            return dst;
        }
    }
}
