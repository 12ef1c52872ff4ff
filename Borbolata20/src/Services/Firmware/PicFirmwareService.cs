using System.IO;

namespace Borbolata_2._0.Services.Firmware
{
    /// <summary>
    /// Firmware service over the stream to the controller, the HID stream of the connected device.
    /// </summary>
    public class PicFirmwareService : IFirmwareService
    {
        public PicFirmwareService(Stream baseStream)
        {
            BaseStream = baseStream;
        }

        public Stream BaseStream { get; private set; }
    }
}
