/*
 * Base for a published version. ToMemoryStream forwards the progress reporter and cancellation
 * token unchanged to the InternalToMemoryStream that each subclass implements.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Borbolata_2._0.Services.Helpers;

namespace Borbolata_2._0.Services.Software
{
    /// <summary>
    /// A published software version, its description and the way to get its file.
    /// </summary>
    public abstract class SoftwareInfo
    {
        protected SoftwareInfo(string versao, string description)
        {
            Versao = versao;
            Description = description;
        }

        public string Versao { get; private set; }

        public string Description { get; private set; }

        public Task<Stream> ToMemoryStream(IProgress<DownloadProgress> progress, CancellationToken ct)
        {
            // Returns the subclass's task as it is. Progress, cancellation and failures all come
            // from that implementation.
            return InternalToMemoryStream(progress, ct);
        }

        protected abstract Task<Stream> InternalToMemoryStream(IProgress<DownloadProgress> progress, CancellationToken ct);
    }
}
