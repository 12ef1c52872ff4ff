/*
 * Extends BinaryReader with a selectable byte order for 16-, 32- and 64-bit integer reads, and
 * adds helpers that read arrays, fixed-length strings and whatever is left in the stream. The
 * constructors set Endian to the machine's order. The scalar overrides read through BinaryReader
 * when both the machine and Endian are little-endian; otherwise they read raw bytes and reverse
 * them. The array helpers pull one block with ReadBytes and slice it with BitConverter.
 */
namespace StreamExtensions
{
    public class ExtendedBinaryReader : System.IO.BinaryReader
    {
        /// <summary>
        /// Holds the encoding given to a constructor so that ReadString can decode with it; it is
        /// null when none was given.
        /// </summary>
        private System.Text.Encoding _encoding;

        public ExtendedBinaryReader(System.IO.Stream input) : base(input)
        {
            ToDefaultEndian();
        }

        public ExtendedBinaryReader(System.IO.Stream input, System.Text.Encoding encoding) : base(input, encoding)
        {
            ReaderEncoding = encoding;
            ToDefaultEndian();
        }

        public ExtendedBinaryReader(System.IO.Stream input, System.Text.Encoding encoding, bool leaveOpen) : base(input, encoding, leaveOpen)
        {
            ReaderEncoding = encoding;
            ToDefaultEndian();
        }

        public Endian Endian { get; set; }

        /// <summary>
        /// Endian starts here, so on a little-endian machine the reads behave like plain
        /// BinaryReader until Endian is changed.
        /// </summary>
        public void ToDefaultEndian()
        {
            this.Endian = System.BitConverter.IsLittleEndian ? Endian.LittleEndian : Endian.BigEndian;
        }

        /// <summary>
        /// Flips between the two orders; any value other than LittleEndian becomes LittleEndian.
        /// </summary>
        public void InvertEndian()
        {
            this.Endian = this.Endian == Endian.LittleEndian ? Endian.BigEndian : Endian.LittleEndian;
        }

        public virtual int[] ReadInt32s(int count)
        {
            // The whole block is read at once and cut into four-byte groups with BitConverter,
            // which decodes in the machine's byte order, not by the Endian property.
            int byteCount = count * 4;
            byte[] buffer = ReadBytes(byteCount);
            int i = 0;
            int[] result = new int[count];
            for (int j = 0; j < byteCount; j += 4)
                    result[i++] = System.BitConverter.ToInt32(buffer, j);
            return result;
        }

        public virtual uint[] ReadUInt32s(int count)
        {
            int byteCount= count * 4;
            byte[] buffer = ReadBytes(byteCount);
            int i = 0;
            uint[] result = new uint[count];
            for (int j = 0; j < byteCount; j += 4)
                result[i++] = System.BitConverter.ToUInt32(buffer, j);
            return result;
        }

        public virtual ushort[] ReadUshorts(int count)
        {
            int byteCount = count * 2;
            byte[] buffer = ReadBytes(byteCount);
            // The result is sized from the bytes actually returned, which can be fewer than
            // requested at end of stream; with 5 bytes, resultSize is 3.
            int size = buffer.Length;
            int resultSize = size / 2;
            if (size % 2 == 1)
                resultSize++;
            int i = 0;
            ushort[] result = new ushort[resultSize];
            int j;
            for (j = 0; (j + 1) < size; j += 2)
                result[i++] = System.BitConverter.ToUInt16(buffer, j);
            // An odd trailing byte becomes the last value on its own; for example, byte 0x7F gives
            // 0x007F.
            if (j < size)
                result[i] = buffer[j];
            return result;
        }

        public virtual ushort[,] ReadUshorts(int rowCount, int columnCount)
        {
            int size = rowCount * columnCount * 2;
            byte[] buffer = this.ReadBytes(size);
            // Starting at -2 lets the add inside the call yield offsets 0, 2, 4 and so on in
            // row-major order, so with 3 columns result[1, 0] comes from bytes 6 and 7.
            int contador = -2;
            ushort[,] result = new ushort[rowCount, columnCount];
            for (int j = 0; j < rowCount; j++)
                for (int k = 0; k < columnCount; k++)
                    result[j, k] = System.BitConverter.ToUInt16(buffer, contador = contador + 2);
            return result;
        }

        public virtual ushort[,,] ReadUshorts(int surfaceCount, int rowCount, int columnCount)
        {
            int size = surfaceCount * rowCount * columnCount * 2;
            byte[] buffer = this.ReadBytes(size);
            // Uses the same -2 start as above, with the last index varying fastest, so element [i,
            // j, k] comes from offset ((i * rowCount + j) * columnCount + k) * 2.
            int contador = -2;
            ushort[,,] result = new ushort[surfaceCount, rowCount, columnCount];
            for (int i = 0; i < surfaceCount; i++)
                for (int j = 0; j < rowCount; j++)
                    for (int k = 0; k < columnCount; k++)
                        result[i, j, k] = System.BitConverter.ToUInt16(buffer, contador = contador + 2);
            return result;
        }

        public virtual byte[,] ReadBytes(int rowCount, int columnCount)
        {
            int size = rowCount * columnCount;
            byte[] buffer = this.ReadBytes(size);
            int contador = 0;
            byte[,] result = new byte[rowCount, columnCount];
            for (int j = 0; j < rowCount; j++)
                for (int k = 0; k < columnCount; k++)
                    result[j, k] = buffer[contador++];
            return result;
        }

        public virtual string ReadString(int count)
        {
            // count is a byte count, not a character count, so a multi-byte encoding can yield
            // fewer characters.
            byte[] buffer = this.ReadBytes(count);
            return this.ReaderEncoding.GetString(buffer);
        }

        public virtual byte[] ReadToEnd()
        {
            using (var stream = new System.IO.MemoryStream())
            {
                // Reads in 4096-byte chunks until Read returns 0. A TimeoutException also ends the
                // loop and returns what was gathered so far; HidStream throws one when its
                // ReadTimeout is positive and no report arrives.
                byte[] buffer = new byte[4096];
                int bytesRead = -1;
                while (bytesRead != 0)
                {
                    try
                    {
                        bytesRead = this.Read(buffer, 0, buffer.Length);
                    }
                    catch (System.TimeoutException)
                    {
                        bytesRead = 0;
                    }
                    // On the final pass bytesRead is 0, so nothing is appended.
                    stream.Write(buffer, 0, bytesRead);
                }
                return stream.ToArray();
            }
        }

        public virtual void SkipBytes(int count)
        {
            // The bytes are read and dropped, so skipping also works on streams that cannot seek.
            ReadBytes(count);
        }
        
        public override short ReadInt16()
        {
            // For example, with Endian set to BigEndian on a little-endian machine, the bytes 00
            // 01 are reversed to 01 00 and read as 1, not 256.
            if (IsDefaultConversion())
                return base.ReadInt16();
            else
                return System.BitConverter.ToInt16(GetReversedBuffer(2), 0);
        }

        public override int ReadInt32()
        {
            if (IsDefaultConversion())
                return base.ReadInt32();
            else
                return System.BitConverter.ToInt32(GetReversedBuffer(4), 0);
        }

        public override long ReadInt64()
        {
            if (IsDefaultConversion())
                return base.ReadInt64();
            else
                return System.BitConverter.ToInt64(GetReversedBuffer(8), 0);
        }

        public override ushort ReadUInt16()
        {
            if (IsDefaultConversion())
                return base.ReadUInt16();
            else
                return System.BitConverter.ToUInt16(GetReversedBuffer(2), 0);
        }

        public override uint ReadUInt32()
        {
            if (IsDefaultConversion())
                return base.ReadUInt32();
            else
                return System.BitConverter.ToUInt32(GetReversedBuffer(4), 0);
        }

        public override ulong ReadUInt64()
        {
            if (IsDefaultConversion())
                return base.ReadUInt64();
            else
                return System.BitConverter.ToUInt64(GetReversedBuffer(8), 0);
        }

        protected System.Text.Encoding ReaderEncoding
        {
            get
            {
                // Falls back to Encoding.Default when no encoding was passed to a constructor.
                return _encoding is null ? System.Text.Encoding.Default : _encoding;
            }
            private set
            {
                _encoding = value;
            }
        }

        protected bool IsDefaultConversion()
        {
            // Only this combination matches BinaryReader's own little-endian reads; every other
            // combination goes through GetReversedBuffer.
            return System.BitConverter.IsLittleEndian && this.Endian == Endian.LittleEndian;
        }

        protected byte[] GetReversedBuffer(int size)
        {
            byte[] buffer = ReadBytes(size);
            // A short read at end of stream throws, as BinaryReader's own reads do.
            if (buffer.Length < size)
                throw new System.IO.EndOfStreamException();
            System.Array.Reverse(buffer);
            return buffer;
        }
    }
}
