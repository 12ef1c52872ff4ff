/*
 * Wraps a stream and, after each Read, reports how far Position has reached through Length as a
 * whole percentage, sending a value only when it differs from the last one sent.
 */
using System;

namespace StreamExtensions
{
    public class ProgressStream : StreamDecorator
    {
        private int _lastProgress = -1;
        private IProgress<int> _progress;

        public ProgressStream(System.IO.Stream stream, IProgress<int> progress) : base(stream)
        {
            _progress = progress;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int result = base.Read(buffer, offset, count);
            long length = this.Length;
            // For example, Position 512 of Length 2048 gives 25, and an empty stream reports 100.
            long progress = length > 0 ? (this.Position * 100) / (length) : 100;
            if (progress != _lastProgress)
            {
                _lastProgress = (int)progress;
                _progress.Report(_lastProgress);
            }
            return result;
        }
    }
}
