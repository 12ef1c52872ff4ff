/*
 * Checks the stream helpers: hex-text encoding over a wrapped stream, big-endian reading,
 * byte-offset tracking of named reads, progress reporting while reading, and a HID report stream
 * with a read timeout.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using HidLibrary;
using StreamExtensions;
using Xunit;

public class StreamExtensionsTests
{
    [Fact]
    public void ASCIIStreamStoresUpperCaseHexAndReadsBack()
    {
        var inner = new MemoryStream();
        var ascii = new ASCIIStream(inner);
        // Each byte is written as two uppercase hex characters, so 0xAF becomes "AF" and three
        // bytes take six characters.
        ascii.Write(new byte[] { 0x3C, 0xAF, 0x01 }, 0, 3);
        Assert.Equal("3CAF01", Encoding.ASCII.GetString(inner.ToArray()));

        // The inner stream is rewound, since ASCIIStream reads from the inner stream's current
        // position.
        inner.Position = 0;
        var buffer = new byte[3];
        Assert.Equal(3, ascii.Read(buffer, 0, 3));
        Assert.Equal(new byte[] { 0x3C, 0xAF, 0x01 }, buffer);

        // A wrapped stream that hands out three characters at a time splits a byte's pair.
        var parcial = new ASCIIStream(new LeituraParcial(Encoding.ASCII.GetBytes("3CAF01")));
        buffer = new byte[3];
        int lidos = 0, n;
        // Reads may return fewer bytes than asked, so the loop continues until one returns 0.
        // Three characters are one and a half bytes, so the reader has to carry half a byte
        // between calls.
        while ((n = parcial.Read(buffer, lidos, 3 - lidos)) > 0)
            lidos += n;
        Assert.Equal(new byte[] { 0x3C, 0xAF, 0x01 }, buffer);
    }

    private class LeituraParcial : MemoryStream
    {
        public LeituraParcial(byte[] dados) : base(dados) { }
        /// <summary>
        /// Each read returns at most 3 bytes, whatever was asked for.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 3));
    }

    [Fact]
    public void ExtendedBinaryReaderReadsBigEndianAndToEnd()
    {
        var reader = new ExtendedBinaryReader(new MemoryStream(new byte[] { 0x12, 0x34, 0x01, 0x02, 0x03, 0x04, 0xAA, 0xBB }));
        reader.Endian = Endian.BigEndian;
        // Big-endian puts the first byte highest: 0x12, 0x34 gives 0x1234. ReadToEnd then returns
        // the two bytes left.
        Assert.Equal(0x1234, reader.ReadUInt16());
        Assert.Equal(0x01020304, reader.ReadInt32());
        Assert.Equal(new byte[] { 0xAA, 0xBB }, reader.ReadToEnd());
    }

    [Fact]
    public void TrackAddressBinaryReaderRecordsScalarAndCellAddresses()
    {
        var reader = new TrackAddressBinaryReader(new MemoryStream(new byte[16]));
        // Addresses are byte offsets. versao takes 0..1 and two bytes are skipped, so mapa starts
        // at 4; ReadUshorts(0, ...) reads nothing. Cell (0,2) is at 4 + 2 x 2 = 8, and cell (1,2)
        // at 4 + (3 + 2) x 2 = 14.
        reader.ReadUInt16("versao");
        reader.SkipBytes(2);
        reader.ReadUshorts(0, "vazio");
        reader.ReadUshorts(2, 3, "mapa");
        Assert.Equal(0, reader.GetAddress("versao"));
        Assert.Equal(4, reader.GetAddress("mapa", 0, 0));
        Assert.Equal(8, reader.GetAddress("mapa", 0, 2));
        Assert.Equal(14, reader.GetAddress("mapa", 1, 2));
    }

    [Fact]
    public void ProgressStreamReportsPercentageAsReadingGoesOn()
    {
        var reports = new System.Collections.Generic.List<int>();
        // Reading 2048 bytes in 512-byte reads gives 25, 50, 75, 100. SyncProgress reports at
        // once, in order, where Progress<T> would post each report to the captured context.
        var progress = new ProgressStream(new MemoryStream(new byte[2048]), new SyncProgress<int>(reports.Add));
        var buffer = new byte[512];
        while (progress.Read(buffer, 0, buffer.Length) > 0) { }
        Assert.Equal(new[] { 25, 50, 75, 100 }, reports);
    }

    [Fact]
    public void HidStreamReadsBackAWrittenReportAndTimesOut()
    {
        var device = new HidDevice(0x1234, 1);
        try
        {
            // With a 50 ms ReadTimeout, the second read finds no report and throws
            // TimeoutException.
            var stream = new HidStream(device) { ReadTimeout = 50 };
            stream.Write(new byte[] { 1, 2, 3 }, 0, 3);
            var buffer = new byte[8];
            Assert.Equal(3, stream.Read(buffer, 0, buffer.Length));
            Assert.Equal(new byte[] { 1, 2, 3 }, buffer.Take(3));
            Assert.Throws<TimeoutException>(() => stream.Read(buffer, 0, buffer.Length));
        }
        finally
        {
            // The device is removed even when an assertion fails.
            device.Remove();
        }
    }

    private class SyncProgress<T> : IProgress<T>
    {
        private readonly Action<T> _report;
        public SyncProgress(Action<T> report) { _report = report; }
        public void Report(T value) { _report(value); }
    }
}
