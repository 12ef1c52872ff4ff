/*
 * Presents an HID device as a Stream: each Read takes one report from the device, and each Write
 * sends the given bytes as one report with a zero byte in front. The stream cannot seek and has no
 * length or position. ReadTimeout and WriteTimeout are plain stored values passed straight to the
 * device calls.
 */
using System.IO;
using HidLibrary;

namespace StreamExtensions
{
    public class HidStream : System.IO.Stream
    {
        public HidStream(IHidDevice device) : base()
        {
            if (device is null)
                throw new System.ArgumentNullException(nameof(device));
            Device = device;
        }

        public IHidDevice Device { get; private set; }

        /// <summary>
        /// Nothing is buffered here, because Write hands each report to the device at once.
        /// </summary>
        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new System.InvalidOperationException();
        }

        public override void SetLength(long value)
        {
            throw new System.InvalidOperationException();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            HidDeviceData reportData = Device.Read(ReadTimeout);
            if (reportData.Status == HidDeviceData.ReadStatus.NotConnected || reportData.Status == HidDeviceData.ReadStatus.ReadError)
            {
                throw new System.InvalidOperationException();
            }
            else if (reportData.Status == HidDeviceData.ReadStatus.NoDataRead || reportData.Status == HidDeviceData.ReadStatus.WaitFail || reportData.Status == HidDeviceData.ReadStatus.WaitTimedOut)
            {
                // When no data arrives, a positive ReadTimeout throws TimeoutException, which
                // ExtendedBinaryReader.ReadToEnd treats as the end. A timeout of zero or less
                // returns 0, the usual end-of-stream signal.
                if (ReadTimeout > 0)
                    throw new System.TimeoutException();
                else
                    return 0;
            }
            else
            {
                // Only the first count bytes of the report are copied, so the rest of a longer
                // report is lost and not kept for the next Read.
                var length = System.Math.Min(reportData.Data.Length, count);
                System.Array.Copy(reportData.Data, 0, buffer, offset, length);
                return length;
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // The extra byte at index 0 holds zero, the report-ID slot that HID output reports
            // begin with, and the data follows from index 1.
            byte[] report = new byte[count + 1];
            report[0] = 0;
            System.Array.Copy(buffer, offset, report, 1, count);
            Device.Write(report, WriteTimeout);
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { throw new System.InvalidOperationException(); }
        }

        public override long Position
        {
            get { throw new System.InvalidOperationException(); }
            set { throw new System.InvalidOperationException(); }
        }

        public override int ReadTimeout { get; set; }

        public override int WriteTimeout { get; set; }
    }
}
