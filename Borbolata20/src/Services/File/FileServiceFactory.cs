namespace Borbolata_2._0.Services.File
{
    /// <summary>
    /// Singleton creating single instance of the IFileService
    /// </summary>
    class FileServiceFactory
    {
        private static FileServiceFactory _instance;
        private IFileService _fileService;

        /// <summary>
        /// static instance of factory that instantiates
        /// the factory if it was not previously 
        /// instantiated and then returns its instance
        /// </summary>
        public static FileServiceFactory Instance
        {
            get
            {
                // Created on first access, and every later access returns the same factory.
                return _instance ?? (_instance = new FileServiceFactory());
            }
        }

        /// <summary>
        /// FileService instance instantiated by factory
        /// </summary>
        public IFileService FileService
        {
            get
            {
                // The BinaryFormatterFileService is created on first read and then reused for the
                // factory's lifetime.
                return _fileService ?? (_fileService = new BinaryFormatterFileService());
            }
        }
    }
}
