/*
 * Stores bytes in the wrapped stream as pairs of ASCII hexadecimal characters. Write turns each
 * byte into two characters, high nibble first, and Read decodes character pairs back into bytes.
 * Counts therefore differ by a factor of two between the caller and the wrapped stream.
 */
namespace StreamExtensions
{
    public class ASCIIStream : StreamDecorator
    {
        public ASCIIStream(System.IO.Stream stream) : base(stream) { }

        #region Methods

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Each requested byte needs two characters, so count bytes ask the base Read for count
            // * 2 characters, and the method returns the number of pairs decoded.
            int bufferLength = count * 2;
            byte[] tempBuffer = new byte[bufferLength];
            int readLength = base.Read(tempBuffer, 0, bufferLength);
            // A partial read can stop between the two characters of a byte, so the second one is
            // read too; at the end of the stream a lone character is dropped.
            if (readLength % 2 != 0)
                readLength += base.Read(tempBuffer, readLength, 1);
            int index = 0;
            while (index + 1 < readLength)
            {
                buffer[offset++] = ConvertByteBack(tempBuffer[index++], tempBuffer[index++]);
            }
            return readLength / 2;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            int bufferLength = count * 2;
            byte[] tempBuffer = new byte[bufferLength];
            byte b;
            int index = 0;
            while (index < bufferLength)
            {
                b = buffer[offset++];
                tempBuffer[index++] = ConvertByteAlto(b);
                tempBuffer[index++] = ConvertByteBaixo(b);
            }
            base.Write(tempBuffer, 0, bufferLength);
        }

        private byte ConvertByteAlto(byte b)
        {
            return ConvertByteBaixo(b >> 4);
        }

        /// <summary>
        /// Values 0 to 9 map to '0' to '9' (0x30 + n), and 10 to 15 map to 'A' to 'F', since 0x37 +
        /// 10 = 0x41. For 0xAF the high nibble 10 gives 0x41 and the low nibble 15 gives 0x46.
        /// </summary>
        private byte ConvertByteBaixo(int b)
        {
            int nibble = (b & 0xf);
            if (nibble <= 9)
            {
                return (byte)(nibble + 0x30);
            }
            return (byte)(nibble + 0x37);
        }

        private byte ConvertByteBack(byte alto, byte baixo)
        {
            int b = ConvertByteBack(alto);
            b = b << 4 | ConvertByteBack(baixo);
            return (byte)b;
        }

        private int ConvertByteBack(byte b)
        {
            // This is the inverse of the mapping in ConvertByteBaixo: 0x37 gives 7 and 0x46 gives
            // 15.
            if (b <= 0x39)
            {
                return (b - 0x30);
            }
            return (b - 0x37);
        }

        #endregion
    }
}
