namespace Borbolata_2._0.Services.File
{
    /// <summary>
    /// The file service FileServiceFactory creates.
    /// </summary>
    public class BinaryFormatterFileService : IFileService
    {
    }
}
