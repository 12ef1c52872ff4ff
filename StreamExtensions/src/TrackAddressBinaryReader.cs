/*
 * Records the starting offset of each value read through the keyed methods, so callers can later
 * ask where a named field or array element lay. _position counts the bytes consumed through the
 * keyed methods and SkipBytes since construction or Reset, independent of the stream's own
 * position. Each keyed method reads through ExtendedBinaryReader first. It then stores the current
 * _position under a path built from the key and any indexes, and advances _position by the element
 * size.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace StreamExtensions
{
    public class TrackAddressBinaryReader: ExtendedBinaryReader
    {
        /// <summary>
        /// Keys are paths such as "header" or "table[1, 2]"; a repeated path is overwritten by the
        /// later read.
        /// </summary>
        private Dictionary<string, long> _addresses = new Dictionary<string, long>();
        private long _position;

        public TrackAddressBinaryReader(Stream input) : base(input) { }

        public TrackAddressBinaryReader(Stream input, System.Text.Encoding encoding) : base(input, encoding) { }

        public TrackAddressBinaryReader(Stream input, System.Text.Encoding encoding, bool leaveOpen) : base(input, encoding, leaveOpen) { }

        public override void SkipBytes(int count)
        {
            var buffer = ReadBytes(count);
            // Passing size 1 with the returned length advances by the bytes actually read, which
            // may be fewer than count at end of stream.
            IncPosition(1, buffer.Length);
        }

        public int[] ReadInt32s(int count, string key)
        {
            var result = base.ReadInt32s(count);
            AddArrayAddresses(result, 4, key);
            return result;
        }

        public uint[] ReadUInt32s(int count, string key)
        {
            var result = base.ReadUInt32s(count);
            AddArrayAddresses(result, 4, key);
            return result;
        }

        public ushort[] ReadUshorts(int count, string key)
        {
            var result = base.ReadUshorts(count);
            AddArrayAddresses(result, 2, key);
            return result;
        }

        public ushort[,] ReadUshorts(int rowCount, int columnCount, string key)
        {
            var result = base.ReadUshorts(rowCount, columnCount);
            AddArrayAddresses(result, 2, key);
            return result;
        }

        public ushort[,,] ReadUshorts(int surfaceCount, int rowCount, int columnCount, string key)
        {
            var result = base.ReadUshorts(surfaceCount, rowCount, columnCount);
            AddArrayAddresses(result, 2, key);
            return result;
        }

        public byte[] ReadBytes(int count, string key)
        {
            var result = base.ReadBytes(count);
            AddArrayAddresses(result, 1, key);
            return result;
        }

        public byte[,] ReadBytes(int rowCount, int columnCount, string key)
        {
            var result = base.ReadBytes(rowCount, columnCount);
            AddArrayAddresses(result, 1, key);
            return result;
        }

        public string ReadString(int count, string key)
        {
            // Each byte gets its own address, so the keys for a string are "name[0]", "name[1]"
            // and so on, not "name".
            var buffer = base.ReadBytes(count);
            AddArrayAddresses(buffer, 1, key);
            return this.ReaderEncoding.GetString(buffer);
        }

        public byte[] ReadToEnd(string key)
        {
            var result = base.ReadToEnd();
            AddArrayAddresses(result, 1, key);
            return result;
        }

        public byte ReadByte(string key)
        {
            var result = base.ReadByte();
            AddAddress(1, key);
            return result;
        }

        public short ReadInt16(string key)
        {
            var result = base.ReadInt16();
            AddAddress(2, key);
            return result;
        }

        public int ReadInt32(string key)
        {
            var result = base.ReadInt32();
            AddAddress(4, key);
            return result;
        }

        public long ReadInt64(string key)
        {
            var result = base.ReadInt64();
            AddAddress(8, key);
            return result;
        }

        public ushort ReadUInt16(string key)
        {
            var result = base.ReadUInt16();
            AddAddress(2, key);
            return result;
        }

        public uint ReadUInt32(string key)
        {
            var result = base.ReadUInt32();
            AddAddress(4, key);
            return result;
        }

        public ulong ReadUInt64(string key)
        {
            var result = base.ReadUInt64();
            AddAddress(8, key);
            return result;
        }

        public void Reset()
        {
            _addresses.Clear();
            _position = 0;
        }

        public long GetAddress(string key, params int[] indexes)
        {
            // The path must match the recorded form: GetAddress("m", 1, 2) looks up "m[1, 2]", and
            // a missing path throws KeyNotFoundException.
            return _addresses[CreatePath(key, indexes)];
        }

        private void AddArrayAddresses(System.Array array, int elementSize, string key)
        {
            var rank = array.Rank;
            // sizes holds the length of each dimension, and indexes starts at all zeros and is
            // stepped in row-major order.
            var sizes = Enumerable.Range(0, rank).Select(n => array.GetLength(n)).ToArray();
            var indexes = new int[rank];
            var lastIndex = rank - 1;
            // An empty array has no element to record, and the position stays.
            if (array.Length == 0)
                return;
            // Take a 2 by 3 ushort array read at _position 10: "m[0, 0]" gets 10 and "m[0, 1]"
            // gets 12, up to "m[1, 2]" at 20, and _position ends at 22.
            do
            {
                AddAddress(elementSize, key, indexes);
            } while (IncIndex(indexes, sizes, lastIndex));
        }

        private bool IncIndex(int[] index, int[] sizes, int lastIndex)
        {
            // Works like an odometer: trailing indexes already at their last value wrap to zero,
            // and the next index to the left is incremented. With sizes {2, 3}, {0, 2} becomes {1,
            // 0}, and {1, 2} becomes {2, 0}, which fails the check below and ends the walk.
            for (; lastIndex > 0 && index[lastIndex] == sizes[lastIndex] - 1; lastIndex--)
            {
                index[lastIndex] = 0;
            }
            index[lastIndex]++;
            return index[0] < sizes[0];
        }

        protected void AddAddress(int size, string key, params int[] indexes)
        {
            // The address is taken before advancing, so it marks the first byte of the value.
            _addresses[CreatePath(key, indexes)] = _position;
            IncPosition(size);
        }

        protected string CreatePath(string key, params int[] indexes)
        {
            var result = key;
            // Indexes are joined with ", ", giving "m[1, 2]"; with no indexes the key is used as
            // it is.
            if (indexes != null && indexes.Length > 0)
                result += "[" + string.Join(", ", indexes) + "]";
            return result;
        }

        protected void IncPosition(int size, params int[] counts)
        {
            int product = 1;
            if (counts != null)
                foreach (var count in counts)
                    product *= count;
            // Advances by size times the product of counts; with no counts the product is 1.
            _position += size * product;
        }
    }
}
