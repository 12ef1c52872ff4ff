namespace Borbolata_2._0.Services.Helpers
{
    /// <summary>
    /// Progress of a download: bytes received, total bytes (-1 when unknown) and percentage.
    /// </summary>
    public class DownloadProgress
    {
        public DownloadProgress(long bytesReceived, long totalBytes, int percentage)
        {
            BytesReceived = bytesReceived;
            TotalBytes = totalBytes;
            Percentage = percentage;
        }

        public long BytesReceived { get; private set; }

        public long TotalBytes { get; private set; }

        public int Percentage { get; private set; }
    }
}
