using HidLibrary;
using Almeto.Mvvm;
using StreamExtensions;
using System.Linq;

namespace Borbolata_2._0.Services.Firmware
{
    /// <summary>
    /// Singleton creating single instance of the IFirmwareService
    /// </summary>
    public class FirmwareServiceFactory : PropertyNotificationObject
    {
        /// <summary>
        /// Only devices with this vendor id and one of the ProductIds are enumerated, so adding a
        /// product id widens which devices can connect.
        /// </summary>
        private const int VendorId = 1240;
        private static readonly int[] ProductIds = { 60 };

        private static FirmwareServiceFactory _instance;
        private IFirmwareService _firmwareService;

        /// <summary>
        /// static instance of factory that instantiates
        /// the factory if it was not previously 
        /// instantiated and then returns its instance
        /// </summary>
        public static FirmwareServiceFactory Instance
        {
            get
            {
                return _instance ?? (_instance = new FirmwareServiceFactory());
            }
        }

        /// <summary>
        /// FirmwareService instance instantiated by factory
        /// </summary>
        public IFirmwareService FirmwareService
        {
            get
            {
                return _firmwareService;
            }
            private set
            {
                // The setter is private, so only connecting and removal in this class replace the
                // service.
                PropertyNotifier.SetAndRaiseIfNecessary(ref _firmwareService, value);
            }
        }

        /// <summary>
        /// If service for firmware is not available this
        /// methods returns false.
        /// </summary>
        public bool IsServiceAvailable
        {
            get
            {
                return FirmwareService != null;
            }
        }

        /// <summary>
        /// Attempts to connect a Hid device.
        /// </summary>
        /// <returns>
        /// True if device is connected
        /// False otherwise.
        /// </returns>
        public bool ConnectHidDevice()
        {
            var hidDevice = GetHidDevice();

            if (hidDevice != null)
            {
                // A service already connected is released first, with its stream and handler.
                OnCurrentHidDeviceRemoved();

                // Reads and writes time out after 1000 ms each instead of blocking on an
                // unresponsive device.
                var stream = new HidStream(hidDevice)
                {
                    WriteTimeout = 1000,
                    ReadTimeout = 1000
                };

                // The handler finds this device again through the service's HidStream, so the
                // service must wrap this stream for the unsubscribe to work.
                hidDevice.Removed += OnCurrentHidDeviceRemoved;
                FirmwareService = new PicFirmwareService(stream);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Called when hid device is removed from the system
        /// </summary>
        private void OnCurrentHidDeviceRemoved()
        {
            // Nothing is released unless the service is a PicFirmwareService over a HidStream with
            // a HidDevice, including when no service is connected.
            if ((FirmwareService as PicFirmwareService)?.BaseStream is HidStream hidStream)
            {
                if (hidStream.Device is HidDevice hidDevice)
                {
                    hidDevice.Removed -= OnCurrentHidDeviceRemoved;
                    // The service is cleared before its stream is disposed.
                    FirmwareService = null;
                    hidStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Refreshes the current service immediately, this method should be called after device
        /// reconnected due to new firmware upgrade.
        /// Case where handle is invalid is not handled and is not actively considered
        /// because it is a very rare case.
        /// </summary>
        public void RefreshHidService()
        {
            // Only a HID-backed service is checked; if the device still enumerates, the existing
            // service is kept as it is.
            if ((FirmwareService as PicFirmwareService)?.BaseStream is HidStream)
            {
                var hidDevice = GetHidDevice();
                if (hidDevice == null)
                {
                    OnCurrentHidDeviceRemoved();
                }
            }
        }

        /// <summary>
        /// Enumerator of all the devices with given VID and PID
        /// and get the first device if one or more have the same
        /// VID and PID.
        /// </summary>
        /// <returns>Returns the first Hid device with given VID and PID</returns>
        private HidDevice GetHidDevice()
        {
            // When several devices match, only the first is used; null when none match.
            return HidDevices.Enumerate(VendorId, ProductIds).FirstOrDefault();
        }
    }
}
