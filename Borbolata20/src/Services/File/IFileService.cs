namespace Borbolata_2._0.Services.File
{
    /// <summary>
    /// Service that FileServiceFactory hands out.
    /// </summary>
    public interface IFileService
    {
    }
}
