/*
 * Exposes an update file held by the update web service as a read-only stream, so callers can read
 * it like a local file. Each Read asks the client for the bytes from the current position onward
 * and then advances _index. _index is the only position state, and Seek and Position move it too.
 * The update result's Filesize bounds every read and seek.
 */
using System;
using System.Linq;
using System.IO;
using RENMENO.EvbeZa.Update;

namespace RENMENO.EvbeZa.Update.Internal
{
    class PortalStream : Stream
    {
        private Portal.UpdateWebServiceWCF _client;
        private string _susyId;
        private string _deviceId;
        private Portal.UpdateResult _updateResult;
        private long _index;

        public PortalStream(Portal.UpdateWebServiceWCF client, string susyId, string deviceId, Portal.UpdateResult updateResult)
        {
            _index = 0;
            _client = client;
            _susyId = susyId;
            _deviceId = deviceId;
            _updateResult = updateResult;
        }

        public override void Flush()
        {
            return;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            long diff = _index;

            switch (origin)
            {
                case SeekOrigin.Begin:
                    _index = offset;
                    break;
                case SeekOrigin.Current:
                    _index += offset;
                    break;
                case SeekOrigin.End:
                    _index = _updateResult.Update.Filesize + offset;
                    break;
            }

            // Keeps the position between 0 and Filesize; with Filesize 1000, Seek(-50, Begin)
            // gives 0 and Seek(20, End) gives 1000.
            _index = Math.Max(0, _index);
            _index = Math.Min(_updateResult.Update.Filesize, _index);

            // Returns the distance actually moved rather than the new position: from 900 with
            // Filesize 1000, Seek(200, Current) clamps to 1000 and returns 100.
            diff = _index - diff;
            return diff;
        }

        public override void SetLength(long value)
        {
            return;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Limits the request to what is left of the file: with Filesize 1000, position 900 and
            // count 256, only 100 bytes are fetched and copied, and at the end of the file this is
            // 0.
            long readcount = Math.Min((long)count, _updateResult.Update.Filesize - _index);
            Portal.DataResult dataResult = _client.GetUpdate(_susyId, _deviceId, _updateResult.Update.Version.ToString(), (int)_index, true, (int)readcount, true);

            for (int i = 0; i < readcount; i++)
            {
                buffer[i + offset] = dataResult.Data[i];
            }

            _index += readcount;

            return (int)readcount;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            return;
        }

        public override bool CanRead
        {
            // Turns false once the position reaches Filesize.
            get { return _index < _updateResult.Update.Filesize; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override long Length
        {
            get { return _updateResult.Update.Filesize; }
        }

        public override long Position
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }
    }
}
