// Stand-in for the HidLibrary package, which the package registry does not serve. It also
// stands in for the device: a HidDevice made here is plugged in until Remove is called, and every
// output report written to it comes back as an input report (a loopback). An output report's
// first byte is its report ID slot; the echoed input report carries the bytes after it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace HidLibrary
{
    public interface IHidDevice
    {
        HidDeviceData Read(int timeout);

        bool Write(byte[] data, int timeout);
    }

    public class HidDeviceData
    {
        public enum ReadStatus { Success, WaitTimedOut, WaitFail, NoDataRead, ReadError, NotConnected }

        public HidDeviceData(ReadStatus status) : this(new byte[0], status) { }

        public HidDeviceData(byte[] data, ReadStatus status)
        {
            Data = data;
            Status = status;
        }

        public byte[] Data { get; private set; }

        public ReadStatus Status { get; private set; }
    }

    public class HidDevice : IHidDevice
    {
        internal static readonly List<HidDevice> Plugged = new List<HidDevice>();

        private readonly BlockingCollection<byte[]> _inputReports = new BlockingCollection<byte[]>();

        public HidDevice(int vendorId, int productId)
        {
            VendorId = vendorId;
            ProductId = productId;
            lock (Plugged) Plugged.Add(this);
        }

        public int VendorId { get; private set; }

        public int ProductId { get; private set; }

        public bool IsConnected
        {
            get { lock (Plugged) return Plugged.Contains(this); }
        }

        public event Action Removed;

        /// <summary>
        /// Unplugs the device; later reads answer NotConnected and writes fail.
        /// </summary>
        public void Remove()
        {
            lock (Plugged) Plugged.Remove(this);
            Removed?.Invoke();
        }

        /// <summary>
        /// Waits up to timeout milliseconds (-1 waits forever) for an input report.
        /// </summary>
        public HidDeviceData Read(int timeout)
        {
            if (!IsConnected)
                return new HidDeviceData(HidDeviceData.ReadStatus.NotConnected);
            byte[] report;
            return _inputReports.TryTake(out report, timeout)
                ? new HidDeviceData(report, HidDeviceData.ReadStatus.Success)
                : new HidDeviceData(HidDeviceData.ReadStatus.WaitTimedOut);
        }

        public bool Write(byte[] data, int timeout)
        {
            if (!IsConnected)
                return false;
            _inputReports.Add(data.Skip(1).ToArray());
            return true;
        }
    }

    public static class HidDevices
    {
        public static IEnumerable<HidDevice> Enumerate(int vendorId, params int[] productIds)
        {
            lock (HidDevice.Plugged)
                return HidDevice.Plugged.Where(n => n.VendorId == vendorId && productIds.Contains(n.ProductId)).ToList();
        }
    }
}
