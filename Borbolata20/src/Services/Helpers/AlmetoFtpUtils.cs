/*
 * Holds the FTP server locations and login used for firmware and software files, and downloads one
 * file fully into memory while forwarding progress to the caller. Cancellation is only checked
 * inside the progress handler, so a cancel request takes effect when the next progress event
 * arrives.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Borbolata_2._0.Services.Helpers
{
    public static class AlmetoFtpUtils
    {
        public const string ServidorPath = "ftp.company.example";
        public const string FirmwareDirectoryPath = "ftp://ftp.company.example/firmwares/";
        public const string SoftwareDirectoryPath = "ftp://ftp.company.example/softwares/SFI/";
        public const string SoftwareDescriptionDirectoryPath = "ftp://ftp.company.example/softwares/SFI//Descrições/";
        public const string FirmwareDescriptionFolderName = "Descrições/";

        public const string User = "<FTP_USER>";
        public const string Password = "<FTP_PASSWORD>";

        public static async Task<byte[]> DownloadFile(string uri, IProgress<DownloadProgress> progress, CancellationToken ct)
        {
            var request = new WebClient { Credentials = new NetworkCredential(User, Password) };
            // Each event is reported before the token is checked; CancelAsync ends the pending
            // download task without returning data.
            DownloadProgressChangedEventHandler handler = (s, e) =>
            {
                progress.Report(new DownloadProgress(e.BytesReceived, e.TotalBytesToReceive, e.ProgressPercentage));
                if (ct.IsCancellationRequested)
                {
                    request.CancelAsync();
                }
            };
            request.DownloadProgressChanged += handler;
            byte[] bytes = await request.DownloadDataTaskAsync(uri);
            // The handler is detached only after a completed download, releasing the closure over
            // progress and ct.
            request.DownloadProgressChanged -= handler;
            return bytes;
        }
    }
}
