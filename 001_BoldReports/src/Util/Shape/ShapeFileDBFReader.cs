/*
 * Reads the attribute table (.dbf, dBase) that stands beside a shape file. The file starts with a
 * 32-byte header (record count, header length and record length, little-endian), then one 32-byte
 * descriptor per field (name in 11 bytes, type letter, length) ended by 0x0D; each record follows
 * as a deletion flag byte and the fields' fixed-width text. Row n holds the attributes of shape
 * record n, so every row is kept. Values are trimmed text; a logical field gives True, False or ?.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace BoldReports.Util.Shape
{
    /// <summary>
    /// Reads the attribute rows of a shape file.
    /// </summary>
    [DataContract]
    internal class ShapeFileDBFReader
    {
        #region Constants

        /// <summary>
        /// Length of the file header and of each field descriptor in bytes.
        /// </summary>
        private const int DescriptorLength = 32;

        #endregion

        #region Public Properties

        /// <summary>
        /// Attribute rows read.
        /// </summary>
        [DataMember]
        public ShapeFileDBFData DBFData { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads every row of a .dbf file; a shape file without one keeps no rows.
        /// </summary>
        /// <param name="fileName">Path of the .dbf file</param>
        internal void ReadDBFData(string fileName)
        {
            this.DBFData = new ShapeFileDBFData() { DBFFields = new List<DBFValues>() };
            if (!File.Exists(fileName))
            {
                return;
            }

            byte[] data = File.ReadAllBytes(fileName);
            int recordCount = BitConverter.ToInt32(data, 4);
            int headerLength = BitConverter.ToUInt16(data, 8);
            int recordLength = BitConverter.ToUInt16(data, 10);

            List<string> names = new List<string>();
            List<char> types = new List<char>();
            List<int> lengths = new List<int>();
            for (int offset = DescriptorLength; offset + DescriptorLength <= headerLength && data[offset] != ShapeFileDBFValues.EndOfField; offset += DescriptorLength)
            {
                names.Add(ASCIIEncoder.GetString(data.Split(offset, offset + 11)));
                types.Add(char.ToUpperInvariant(ASCIIEncoder.GetChar(data[offset + 11])));
                lengths.Add(data[offset + 16]);
            }

            for (int row = 0; row < recordCount; row++)
            {
                int position = headerLength + row * recordLength;
                if (position + recordLength > data.Length || data[position] == ShapeFileDBFValues.EndOfData)
                {
                    break;
                }

                // The first byte is the deletion flag.
                position++;
                DBFValues values = new DBFValues();
                for (int field = 0; field < names.Count; field++)
                {
                    string value = types[field] == 'L' ? GetLogicalValue(data[position]) : ASCIIEncoder.GetString(data.Split(position, position + lengths[field]));
                    values.Add(new DBFFieldValues() { Key = names[field], Value = value });
                    position += lengths[field];
                }

                this.DBFData.DBFFields.Add(values);
            }
        }

        /// <summary>
        /// Returns the text of a logical field: T or Y is True, F or N is False, anything else is unknown.
        /// </summary>
        private static string GetLogicalValue(byte value)
        {
            char flag = char.ToUpperInvariant(ASCIIEncoder.GetChar(value));
            if (flag == ShapeFileDBFValues.True || flag == 'Y')
            {
                return bool.TrueString;
            }

            if (flag == ShapeFileDBFValues.False || flag == 'N')
            {
                return bool.FalseString;
            }

            return ShapeFileDBFValues.Unknown;
        }

        #endregion
    }
}
