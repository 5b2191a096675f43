/*
 * Wraps another stream and runs MOK.I, with the constant 32, over each block of data that passes
 * through it. On a read it runs after the inner read, and on a write it runs before the inner
 * write. Seeking, length, position, timeouts, flushing and closing go straight to the wrapped
 * stream.
 */
using Syromex.Library;
using System.IO;
namespace Syromex.Library
{
	internal class MQK : Stream
	{
		public MQK(Stream I)
		{
			this.inner = I;
		}

		public override int Read(byte[] buffer, int index, int count)
		{
			// MOK.I gets only the num bytes the inner stream actually returned, not count, and is
			// skipped entirely at end of stream (0).
			int num = this.inner.Read(buffer, index, count);
			if (num > 0)
			{
				MOK.I(buffer, index, num, 32);
			}
			return num;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			// The range goes through MOK.I before it reaches the inner stream, the mirror image of
			// Read.
			MOK.I(buffer, offset, count, 32);
			this.inner.Write(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return this.inner.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			this.inner.SetLength(value);
		}

		public override bool CanRead
		{
			get
			{
				return this.inner.CanRead;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return this.inner.CanSeek;
			}
		}

		public override bool CanTimeout
		{
			get
			{
				return this.inner.CanTimeout;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return this.inner.CanWrite;
			}
		}

		public override void Close()
		{
			this.inner.Close();
		}

		public override void Flush()
		{
			this.inner.Flush();
		}

		public override long Position
		{
			get
			{
				return this.inner.Position;
			}
			set
			{
				this.inner.Position = value;
			}
		}

		public override long Length
		{
			get
			{
				return this.inner.Length;
			}
		}

		public override int ReadTimeout
		{
			get
			{
				return this.inner.ReadTimeout;
			}
			set
			{
				this.inner.ReadTimeout = value;
			}
		}

		public override int WriteTimeout
		{
			get
			{
				return this.inner.WriteTimeout;
			}
			set
			{
				this.inner.WriteTimeout = value;
			}
		}

		/// <summary>
		/// The wrapped stream, given in the constructor; Close closes it as well.
		/// </summary>
		private Stream inner;
	}
}
