using System;
using System.Text;
using System.Collections.Generic;

namespace CaptchaService
{
    /// <summary>
    /// A segment of a byte array.
    /// </summary>
    public class ByteSegment
    {
        private byte[] bytes;
        private int offset;
        private int length;

        /// <summary>
        /// Initializes a new instance of the <see cref="ByteSegment"/> class.
        /// </summary>
        /// <param name="bytes">Bytes.</param>
        /// <param name="offset">Offset.</param>
        /// <param name="length">Length.</param>
        public ByteSegment(byte[] bytes, int offset, int length)
        {
            if (bytes == null)
                throw new ArgumentNullException("bytes");

            this.bytes = bytes;

            if (offset > bytes.Length || offset < 0)
                throw new ArgumentOutOfRangeException("offset");

            this.offset = offset;

            if (offset + length > bytes.Length || length < 0)
                throw new ArgumentOutOfRangeException("length");

            this.length = length;
        }

        /// <summary>
        /// Gets the bytes.
        /// </summary>
        /// <value>The bytes.</value>
        public byte[] Bytes
        {
            get { return this.bytes; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public bool IsEmpty
        {
            get
            {
                return this.bytes == null
                    || this.length == 0;
            }
        }

        /// <summary>
        /// Converts to a string using UTF8 encoding.
        /// </summary>
        public string ToUtf8String()
        {
            return this.GetString(Encoding.UTF8);
        }

        /// <summary>
        /// Converts to a string using the given encoding.
        /// </summary>
        private string GetString(Encoding encoding)
        {
            if (this.IsEmpty)
                return String.Empty;

            else
                return encoding.GetString(this.bytes, this.offset, this.length);
        }

        /// <summary>
        /// Gets the data from the chunk as a byte array.
        /// </summary>
        public byte[] CopyBytes()
        {
            byte[] copy = new byte[this.length];

            if (this.length > 0)
                System.Buffer.BlockCopy(this.bytes, this.offset, copy, 0, this.length);

            return copy;
        }

        /// <summary>
        /// Finds the index of the first occurence of the specified character within this chunk.
        /// </summary>
        /// <returns>The index of first occurence of the character, or -1 if the character could not be found.</returns>
        public int IndexOf(char value)
        {
            return this.IndexOf(value, 0);
        }

        /// <summary>
        /// Finds the index of the first occurence of the specified character within this chunk.
        /// </summary>
        /// <param name="startIndex">The offest to begin searching at.</param>
        /// <returns>The index of first occurence of the character, or -1 if the character could not be found.</returns>
        private int IndexOf(char value, int startIndex)
        {
            for (int i = startIndex; i < this.length; i++)
            {
                if (this[i] == (byte)value)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Returns a subset of this chunk as a new instance.
        /// </summary>
        public ByteSegment Slice(int start)
        {
            return this.Slice(start, this.length - start);
        }

        /// <summary>
        /// Returns a subset of this chunk as a new instance.
        /// </summary>
        /// <param name="start">The offset.</param>
        /// <param name="count">The length.</param>
        private ByteSegment Slice(int start, int count)
        {
            return new ByteSegment(this.bytes, this.offset + start, count);
        }

        /// <summary>
        /// Splits the chunk along the given separator character.
        /// </summary>
        public ByteSegment[] Split(char separator)
        {
            List<ByteSegment> parts = new List<ByteSegment>();

            int position = 0;

            while (position < this.length)
            {
                int index = this.IndexOf(separator, position);

                if (index < 0)
                    break;

                parts.Add(this.Slice(position, index - position));

                position = index + 1;

                // skip over repeating separators
                while (position < this.length && this[position] == (byte)separator)
                    ++position;
            }

            // only return last token if it is not whitespace
            if (position < this.length)
                parts.Add(this.Slice(position));

            return parts.ToArray();
        }

        /// <summary>
        /// Gets the byte at the given index within this chunk.
        /// </summary>
        /// <param name="index">Index.</param>
        private byte this[int index]
        {
            get { return this.bytes[this.offset + index]; }
        }
    }
}
