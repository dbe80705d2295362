// Stand-in for WindowsPhoneBugFix.ExternalStorageFileWrapper: a Stream that hands every call on to the SD card file's stream.
using System.IO;

namespace WindowsPhoneBugFix
{
	public class ExternalStorageFileWrapper : Stream
	{
		readonly Stream inner;

		public ExternalStorageFileWrapper(Stream stream) { inner = stream; }

		public override bool CanRead => inner.CanRead;
		public override bool CanSeek => inner.CanSeek;
		public override bool CanWrite => inner.CanWrite;
		public override long Length => inner.Length;

		public override long Position
		{
			get => inner.Position;
			set => inner.Position = value;
		}

		public override void Flush() => inner.Flush();
		public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
		public override long Seek(long offset, SeekOrigin origin) => inner.Seek(offset, origin);
		public override void SetLength(long value) => inner.SetLength(value);
		public override void Write(byte[] buffer, int offset, int count) => inner.Write(buffer, offset, count);

		protected override void Dispose(bool disposing)
		{
			if (disposing) inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
