/*
 * Converts between bytes and characters one for one by casting, so byte values 0–255 map to the
 * characters with the same codes. GetString also removes zero bytes and trims surrounding
 * whitespace, and GetBytes keeps only the low 8 bits of each character.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace BoldReports.Util.Shape
{
    [DataContract]
    #region ASCIIEncoder class

    /// <summary>
    /// This class converts a character array into a byte array.
    /// </summary>
    internal class ASCIIEncoder
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ASCIIEncoder()
        {

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The function returns a ASCII string after converting an array of
        /// bytes into an array of characters.
        /// </summary>
        public static char GetChar(byte byteArray)
        {
            char c = (char)byteArray;
            return c;
        }

        /// <summary>
        /// The function returns a ASCII string after converting an array of
        /// bytes into an array of characters.
        /// </summary>
        public static String GetString(byte[] byteArray)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i <= byteArray.Length - 1; i++)
            {
                // Zero bytes are skipped wherever they occur, not only as trailing padding.
                if (!(byteArray[i] == 0))
                {
                    sb.Append((char)byteArray[i]);
                }
            }
            // Bytes for "AB " followed by zero bytes become "AB".
            return sb.ToString().Trim();
        }

        /// <summary>
        /// The function converts to a char array into a byte array.
        /// </summary>
        public static byte[] GetBytes(char[] chars)
        {
            byte[] byteArray = new byte[chars.Length];

            for (int i = 0; i <= chars.Length - 1; i++)
            {
                // A character above 255 is truncated to its low byte by the cast.
                byteArray[i] = (byte)chars[i];
            }
            return byteArray;
        }

        #endregion
    }

    #endregion
}
