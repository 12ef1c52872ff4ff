namespace Borbolata_2._0.Services.Firmware
{
    /// <summary>
    /// Service that talks to the controller's firmware; FirmwareServiceFactory holds one while a
    /// device is connected.
    /// </summary>
    public interface IFirmwareService
    {
    }
}
