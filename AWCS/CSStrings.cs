using System;
using System.Text;


namespace AWCS
{
    /// <summary>
    /// Byte-based string helpers for code page 949, where an ASCII character is one byte and a
    /// Hangul syllable is two, so "가a" has length 3.
    /// </summary>
    public class CSStrings
    {
        /// <summary>
        /// This is a left method implementation to support a byte language that is not English.
        /// </summary>
        /// <param name="stTarget">Character to be extracted</param>
        /// <param name="iByteSize">Number of bytes to extract from the left</param>
        public static String LeftB(String stTarget, int iByteSize)
        {
            // Byte positions are 1-based, so start 1 takes the leftmost iByteSize bytes.
            return CSStrings.MidB(stTarget, 1, iByteSize);
        }


        /// <summary>
        /// Pull the middle part
        /// </summary>
        /// <param name="iStart">Starting position(1 basis)</param>
        public static string MidB(string stTarget, int iStart)
        {
            Encoding ec = Encoding.GetEncoding(949);
            byte[] bt = ec.GetBytes(stTarget);
            return ec.GetString(bt, iStart - 1, bt.Length - iStart + 1);
        }

        /// <summary>
        /// Pull the middle part
        /// </summary>
        public static string MidB(string stTarget, int iStart, int iByteSize)
        {
            Encoding ec = Encoding.GetEncoding(949);
            byte[] bt = ec.GetBytes(stTarget);
            return ec.GetString(bt, iStart - 1, iByteSize);
        }        


        /// <summary>
        /// This is a method implementation to support Korean (code page 949).
        /// </summary>
        /// <param name="stTarget">Character to be extracted</param>
        /// <param name="iByteSize">Number of bytes to extract from the right</param>
        public static String RightB(String stTarget, int iByteSize)
        {
            Encoding enc = Encoding.GetEncoding(949);
            byte[] bt = enc.GetBytes(stTarget);
            return enc.GetString(bt, bt.Length - iByteSize, iByteSize);
        }

        /// <summary>
        /// This is a method implementation to support Korean (code page 949).
        /// Return the length of a string in byte units.
        /// </summary>
        public static String LenB(String stTarget)
        {
            return Encoding.GetEncoding(949).GetBytes(stTarget).Length.ToString();
        }

    }
}
