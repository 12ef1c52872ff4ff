/*
 * Supplies a software entry whose contents come from an FTP address: the stored URI is downloaded
 * in full through the shared FTP helper, and the resulting bytes are wrapped in a memory stream.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Borbolata_2._0.Services.Helpers;

namespace Borbolata_2._0.Services.Software
{
    public class FtpSoftwareInfo : SoftwareInfo
    {
        private readonly string _uri;

        public FtpSoftwareInfo(string versao, string description, string uri) : base(versao, description)
        {
            _uri = uri;
        }

        protected override async Task<Stream> InternalToMemoryStream(IProgress<DownloadProgress> progress, CancellationToken ct)
        {
            byte[] bytes = await AlmetoFtpUtils.DownloadFile(_uri, progress, ct);
            return new MemoryStream(bytes);
        }
    }
}
