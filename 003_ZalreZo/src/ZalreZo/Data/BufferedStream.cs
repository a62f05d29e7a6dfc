#region – Using –

using System;
using System.IO;

#endregion

namespace ZalreZo.Data
{
    /// <summary>
    ///   Add buffering capabilities (read- and write-caching) to any existing stream.
    /// </summary>
    /// <remarks>
    ///   <para>
    ///     <see cref="T:BufferedStream" /> is a stream that adds buffering to another stream, such as <see cref="T:NetworkStream" /> or
    ///     <see cref="T:FileStream" />. Buffering is a technique that increases the performance of a stream. A buffer is a block of
    ///     bytes in memory that caches data, thereby reducing the number of calls to the operating system. Buffers improve read
    ///     and write performance.
    ///   </para>
    ///   <para>
    ///     A <see cref="T:BufferedStream" /> can be created on any stream by using the <see cref="M:BufferedStream.#ctor" /> class constructor,
    ///     which wraps another stream and implements buffering for that stream. To create a buffered stream, you specify the
    ///     stream to wrap and, optionally, the size of the buffer or buffers used.
    ///   </para>
    /// </remarks>
    /// <example>
    ///   <code> C#
    /// // Before run this code, create directory D:\\MyDir and file D:\\MyDir\\MyFile.txt
    /// public class BufferedStreamSample
    /// {
    /// 	public static int Main(string[] args)
    /// 	{
    /// 		Stream stream = new FileStream(@"D:\\MyDir\\MyFile.txt", FileMode.Create);
    /// 		BufferedStream bufStream = new BufferedStream(stream);
    /// 		// Create nums array for test
    /// 		int[] nums = new int[10];
    /// 		for (int i = 0; i < 10; i++)
    /// 		{
    /// 			nums[i] = i;
    /// 		}
    /// 		// Write 10 blocks from nums to the stream
    /// 		for (int i = 0; i < 10; i++)
    /// 		{
    /// 			int[] mas = new int[10];
    /// 			for (int j = 0; j < 10; j++)
    /// 			{
    /// 				mas[j] = nums[j];
    /// 			}
    /// 			bufStream.Write(ToBytes(mas), 0, 10 * sizeof (int));
    /// 		}
    /// 		bufStream.Seek(0, SeekOrigin.Begin);
    /// 		Console.WriteLine("Begin of stream: " + ReadBlock(bufStream));
    /// 		// Seek to 5 block counting from end of stream
    /// 		bufStream.Seek(5*10*sizeof (int), SeekOrigin.End);
    /// 		Console.WriteLine("5 block counting from end of stream: " + ReadBlock(bufStream));
    /// 		// Seek to next 3 block counting from current position in stream
    /// 		bufStream.Seek(3*10*sizeof (int), SeekOrigin.Current);
    /// 		Console.WriteLine("3 block counting from current position of stream: " + ReadBlock(bufStream));
    /// 		bufStream.Close();
    /// 		Console.ReadLine();
    /// 		return 0;
    /// 	}
    /// 	static byte[] ToBytes(int[] value)
    /// 	{
    /// 		// Convert from int to byte
    /// 		byte[] res = new byte[value.Length*sizeof (int)];
    /// 		for (int i = 0; i < value.Length; i++)
    /// 		{
    /// 			Array.Copy(BitConverter.GetBytes(value[i]), 0, res, i*sizeof (int), sizeof (int));
    /// 		}
    /// 		return res;
    /// 	}
    /// 	static string ReadBlock(Stream stream)
    /// 	{
    /// 		// Read 10 integer
    /// 		byte[] buf = new byte[10*sizeof (int)];
    /// 		stream.Read(buf, 0, 10*sizeof (int));
    /// 		string res = null;
    /// 		for (int i = 0; i < 10; i++)
    /// 		{
    /// 			// Convert from byte to int
    /// 			res += BitConverter.ToInt32(buf, i*sizeof (int)) + " ";
    /// 		}
    /// 		return res;
    /// 	}
    /// }
    ///   </code>
    /// </example>
    public sealed class BufferedStream : Stream
    {
        #region Constructors and Destructors

        /// <summary>
        /// Hidden so that every instance has an inner stream and a buffer size, which the other
        /// members depend on.
        /// </summary>
        private BufferedStream()
        {
            // Prevent using
        }

        /// <summary>
        ///   Operator new for <see cref="T:System.IO.BufferedStream" /> class.
        /// </summary>
        /// <param name="stream">
        ///   Some stream.
        /// </param>
        public BufferedStream(Stream stream)
            : this(stream, DefaultBufferSize, false)
        {
        }

        /// <summary>
        ///   Operator new for <see cref="T:System.IO.BufferedStream" /> class.
        /// </summary>
        /// <param name="stream">
        ///   Some stream.
        /// </param>
        /// <param name="bufferSize">
        ///   Buffer size for stream.
        /// </param>
        public BufferedStream(Stream stream, int bufferSize, bool aPreAllocate)
        {
            // One buffer serves both caches, and only one cache is in use at a time. The read
            // cache is the bytes from mReadPos up to mReadLen; the write cache is mWriteLen bytes
            // not yet written, with the logical position at mWritePos. Before switching direction,
            // the active cache is flushed.
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            if (bufferSize <= 0)
            {
                throw new ArgumentOutOfRangeException("bufferSize");
            }

            mInternalStream = stream;
            mBufferSize = bufferSize;

            if (aPreAllocate)
            {
                // On OutOfMemoryException the requested size is halved and the allocation retried,
                // stopping below 8 bytes. Example: if 4096 fails and 2048 succeeds, mBufferSize
                // becomes 2048. Without preallocation the buffer is created on first use.
                while ((mBuffer == null) && (mBufferSize >= 8)) // break if we work old out of memory
                {
                    try
                    {
                        mBuffer = new byte[mBufferSize];
                    }
                    catch (OutOfMemoryException)
                    {
                        mBuffer = null;
                        mBufferSize = mBufferSize / 2;
                    }
                }

                if (mBuffer == null)
                    throw new Exception("Unable to allocate buffer!");
            }

            // A stream that can neither read nor write is treated as closed.
            if (!mInternalStream.CanRead && !mInternalStream.CanWrite)
            {
                throw new ArgumentException("stream is closed");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///   Disposing.
        /// </summary>
        /// <param name="disposing">
        ///   If set to <c>true</c>, then disposing.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Pending writes are flushed before the inner stream is closed. The inner finally
            // closes it even if Flush throws. The outer finally clears the references so every
            // later call takes its "closed" path.
            try
            {
                if (disposing && (mInternalStream != null))
                {
                    try
                    {
                        Flush();
                    }
                    finally
                    {
                        mInternalStream.Close();
                    }
                }
            }
            finally
            {
                mInternalStream = null;
                mBuffer = null;

                base.Dispose(disposing);
            }
        }

        /// <summary>
        ///   Clears all buffers for this stream and causes any buffered data to be written to the underlying device.
        /// </summary>
        public override void Flush()
        {
            if (mInternalStream == null)
            {
                throw new Exception("Stream cannot be flushed, it is closed!");
            }

            // With no pending write, unread read-ahead is given back by seeking the inner stream
            // backwards. This is only possible when it can seek; otherwise the read-ahead bytes
            // are simply dropped.
            if (mWriteLen > 0)
            {
                FlushWrite();
            }
            else if (mReadPos < mReadLen && mInternalStream.CanSeek)
            {
                FlushRead();
            }

            mReadPos = 0;
            mReadLen = 0;
        }

        private void FlushRead()
        {
            // mReadPos - mReadLen is zero or negative. Example: 4096 bytes buffered and 100
            // consumed gives a seek of -3996, back to the logical position.
            if ((mReadPos - mReadLen) != 0)
            {
                mInternalStream.Seek(mReadPos - mReadLen, SeekOrigin.Current);
            }

            mReadPos = 0;
            mReadLen = 0;
        }

        private void FlushWrite()
        {
            // The whole filled area is written, even when a Seek moved mWritePos back inside it.
            // Afterwards the inner stream is moved back to mWritePos. Example: 100 bytes buffered
            // and a seek to 40 writes 100 bytes, then seeks -60.
            mInternalStream.Write(mBuffer, 0, mWriteLen);
            mInternalStream.Flush();
            if ((mWritePos - mWriteLen) != 0)
            {
                mInternalStream.Seek(mWritePos - mWriteLen, SeekOrigin.Current);
            }

            mWritePos = 0;
            mWriteLen = 0;
        }

        /// <summary>
        ///   Sets the length of this stream to the given value.
        /// </summary>
        /// <param name="value">
        ///   The new length of the stream.
        /// </param>
        public override void SetLength(long value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///   Reads a block of bytes from the stream and writes the data in a given buffer.
        /// </summary>
        /// <param name="array">
        ///   When this method returns, contains the specified byte array with the values between
        ///   offset and (offset + count - 1) replaced by the bytes read from the current source.
        /// </param>
        /// <param name="offset">
        ///   The byte offset in array at which the read bytes will be placed.
        /// </param>
        /// <param name="count">
        ///   The maximum number of bytes to read.
        /// </param>
        /// <returns>
        ///   The total number of bytes read into the buffer. This might be less than the number
        ///   of bytes requested if that number of bytes are not currently available, or zero
        ///   if the end of the stream is reached.
        /// </returns>
        public override int Read(byte[] array, int offset, int count)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array", "ArgumentNull_Buffer");
            }

            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset", "ArgumentOutOfRange_NeedNonNegNum");
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count", "ArgumentOutOfRange_NeedNonNegNum");
            }

            if (array.Length - offset < count)
            {
                throw new ArgumentException("Argument_InvalidOffLen");
            }

            if (mInternalStream == null)
            {
                throw new Exception("Stream cannot be read, it is closed!");
            }

            // num is the count of unread bytes still in the read cache.
            int num = mReadLen - mReadPos;
            if (num == 0)
            {
                if (!mInternalStream.CanRead)
                {
                    throw new Exception("Stream does not support reading!");
                }

                // Pending writes must reach the inner stream before its position is used for
                // reading and the buffer is reused.
                if (mWriteLen > 0)
                {
                    FlushWrite();
                }

                // Requests at least as large as the buffer skip it and go straight to the inner
                // stream.
                if (count >= mBufferSize)
                {
                    int result = mInternalStream.Read(array, offset, count);
                    mReadPos = 0;
                    mReadLen = 0;

                    return result;
                }

                if (mBuffer == null)
                    mBuffer = new byte[mBufferSize];

                num = mInternalStream.Read(mBuffer, 0, mBufferSize);
                // The inner stream returned 0, meaning end of stream, so no buffer state is set
                // up.
                if (num == 0)
                {
                    return 0;
                }

                mReadPos = 0;
                mReadLen = num;
            }

            if (num > count)
            {
                num = count;
            }

            Buffer.BlockCopy(mBuffer, mReadPos, array, offset, num);
            mReadPos = mReadPos + num;

            // Whatever the buffer could not supply is read directly. The inner stream is then past
            // everything buffered, so the cache is emptied. The total can still be less than
            // count.
            if (num < count)
            {
                int num2 = mInternalStream.Read(array, offset + num, count - num);
                num += num2;
                mReadPos = 0;
                mReadLen = 0;
            }

            return num;
        }

        /// <summary>
        ///   Reads a byte from this stream and advances the position within the stream
        ///   by one byte.
        /// </summary>
        /// <returns>
        ///   The unsigned byte cast to an integer, or -1 if at the end of the stream.
        /// </returns>
        public override int ReadByte()
        {
            if (mInternalStream == null)
            {
                throw new Exception("Stream is closed!");
            }

            // The CanRead check only runs when nothing is buffered, so bytes already cached can
            // still be read.
            if (mReadLen == 0 && !mInternalStream.CanRead)
            {
                throw new Exception("Stream does not support reading!");
            }

            if (mReadPos == mReadLen)
            {
                if (mWriteLen > 0)
                {
                    FlushWrite();
                }

                if (mBuffer == null)
                    mBuffer = new byte[mBufferSize];

                mReadLen = mInternalStream.Read(mBuffer, 0, mBufferSize);
                mReadPos = 0;
            }

            // Still equal after a refill means the inner Read returned 0, i.e. end of stream.
            if (mReadPos == mReadLen)
            {
                return -1;
            }

            return mBuffer[mReadPos++];
        }

        /// <summary>
        ///   Sets the position within the current stream.
        /// </summary>
        /// <param name="offset">
        ///   A byte offset relative to the origin parameter.
        /// </param>
        /// <param name="origin">
        ///   A value of type SeekOrigin indicating the reference point used to obtain the new position.
        /// </param>
        /// <returns>
        ///   The new position within the current stream.
        /// </returns>
        public override long Seek(long offset, SeekOrigin origin)
        {
            if (mInternalStream == null)
            {
                throw new Exception("Stream is closed!");
            }

            if (!mInternalStream.CanSeek)
            {
                throw new Exception("Stream does not support seeking!");
            }

            // With no read cache, the inner position is the start of the unwritten write cache.
            if (mReadLen == 0) // NO READ - CACHE - ONLY WRITE
            {
                // if we do not read from the stream while seeking, we only have to deal with write operations

                long initialPosition = mInternalStream.Position;
                long targetPosition = offset;

                switch (origin)
                {
                    case SeekOrigin.Current: // from pos
                        targetPosition = Position + offset;
                        break;

                    case SeekOrigin.End: // from end
                        targetPosition = Length + offset;
                        break;
                }

                // cpl is the target's offset inside the write cache. Example: 100 bytes pending at
                // inner position 1000 and Seek(1040, Begin) give cpl 40. mWritePos moves to 40
                // with no I/O, and later writes overwrite the cached bytes.
                int cpl = (int)(targetPosition - initialPosition);
                if ((0 <= cpl) && (cpl <= mWriteLen))
                {
                    mWritePos = cpl;
                    return targetPosition;
                }

                // Out of range: after flushing, the inner position equals the old logical
                // position, so the original offset and origin still apply.
                if (mWriteLen > 0)
                {
                    FlushWrite();
                }

                return mInternalStream.Seek(offset, origin);
            }

            // After this branch there is no pending write.
            if (mWriteLen > 0) // WRITE - CACHE IN USE -> MUST FLUSH WRITE STUFF
            {
                FlushWrite();
            }
            else if (origin == SeekOrigin.Current)
            {
                // Reverse out pre-buffered data
                offset -= (mReadLen - mReadPos);
            }

            // curPos is the logical position before seeking. The inner stream is ahead of it by
            // the unread bytes.
            long curPos = mInternalStream.Position + (mReadPos - mReadLen);
            long num = mInternalStream.Seek(offset, origin);

            // Same position: unread bytes are moved to the front of the buffer. The inner stream
            // is then moved forward past them, so it again sits at the end of the cached data.
            if (curPos == num)
            {
                if (mReadPos > 0)
                {
                    Buffer.BlockCopy(mBuffer, mReadPos, mBuffer, 0, mReadLen - mReadPos);
                    mReadLen -= mReadPos;
                    mReadPos = 0;
                }

                if (mReadLen > 0)
                {
                    mInternalStream.Seek(mReadLen, SeekOrigin.Current);
                }

                return num;
            }

            // The target lies inside the cached window, strictly after its start and before its
            // end. idx is measured from the current read position and may be negative. Example:
            // cache covers 0..4096 and curPos is 100; seeking to 300 gives idx 200, keeps 3796
            // bytes, and moves the inner stream from 300 to 4096.
            if ((curPos - mReadPos < num) && (num < (curPos + mReadLen - mReadPos)))
            {
                int idx = (int)(num - curPos);
                Buffer.BlockCopy(mBuffer, mReadPos + idx, mBuffer, 0, mReadLen - (mReadPos + idx));
                mReadLen -= mReadPos + idx;
                mReadPos = 0;
                if (mReadLen > 0)
                {
                    mInternalStream.Seek(mReadLen, SeekOrigin.Current);
                }

                return num;
            }

            // Target outside the cache: the cached bytes no longer match, so they are discarded.
            mReadPos = 0;
            mReadLen = 0;

            return num;
        }

        /// <summary>
        ///   Writes a block of bytes to this stream using data from a buffer.
        /// </summary>
        /// <param name="array">
        ///   The buffer to write data from.
        /// </param>
        /// <param name="offset">
        ///   The  index in array below which the data will be written.
        /// </param>
        /// <param name="count">
        ///   The number of bytes from array to write.
        /// </param>
        /// <exception cref="NotSupportedException">
        ///   The stream does not support writing.
        /// </exception>
        public override void Write(byte[] array, int offset, int count)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            if (array.Length - offset < count)
            {
                throw new ArgumentException("Argument_InvalidOffLen");
            }

            if (mInternalStream == null)
            {
                throw new Exception("Stream is closed!");
            }

            if (mWriteLen == 0)
            {
                if (!mInternalStream.CanWrite)
                {
                    throw new Exception("Stream does not support writing!");
                }

                // Unread read-ahead is given back first, so the write lands at the logical
                // position rather than after the prefetched bytes.
                if (mReadPos < mReadLen)
                {
                    FlushRead();
                }
                else
                {
                    mReadPos = 0;
                    mReadLen = 0;
                }
            }

            if (mWriteLen > 0)
            {
                // num is the room left after mWritePos. At 0 the buffer is full and is flushed
                // below.
                int num = mBufferSize - mWritePos;
                if (num > 0)
                {
                    if (num > count)
                    {
                        num = count;
                    }

                    Buffer.BlockCopy(array, offset, mBuffer, mWritePos, num);
                    mWritePos += num;
                    // After a Seek back inside the cache, mWritePos can be below mWriteLen. Taking
                    // the maximum keeps the bytes that were already cached after that point.
                    mWriteLen = Math.Max(mWriteLen, mWritePos);

                    if (count == num)
                    {
                        return;
                    }

                    offset += num;
                    count -= num;
                }

                FlushWrite();
            }

            // Remainders at least as large as the buffer go straight to the inner stream. A zero
            // count leaves the write cache empty.
            if (count >= mBufferSize)
            {
                mInternalStream.Write(array, offset, count);
            }
            else if (count != 0)
            {
                if (mBuffer == null)
                    mBuffer = new byte[mBufferSize];

                Buffer.BlockCopy(array, offset, mBuffer, 0, count);
                mWritePos = count;
                mWriteLen = count;
            }
        }

        /// <summary>
        ///   Writes a byte to the current position in the stream and advances the position within
        ///   the stream by one byte.
        /// </summary>
        /// <param name="value">
        ///   The byte to write to the stream.
        /// </param>
        public override void WriteByte(byte value)
        {
            if (mInternalStream == null)
            {
                throw new Exception("Stream is closed!");
            }

            if (mWriteLen == 0)
            {
                if (!mInternalStream.CanWrite)
                {
                    throw new Exception("Stream does not support writing!");
                }

                if (mReadPos < mReadLen)
                {
                    FlushRead();
                }
                else
                {
                    mReadPos = 0;
                    mReadLen = 0;
                }

                if (mBuffer == null)
                    mBuffer = new byte[mBufferSize];
            }

            // A full buffer is flushed before the byte is stored.
            if (mWritePos == mBufferSize)
            {
                FlushWrite();
            }

            mBuffer[mWritePos++] = value;
            mWriteLen = Math.Max(mWriteLen, mWritePos);
        }
        #endregion

        #region Properties

        /// <summary>
        ///   Gets a value indicating whether the current stream supports reading.
        /// </summary>
        public override bool CanRead
        {
            get { return ((mInternalStream != null) && mInternalStream.CanRead); }
        }

        /// <summary>
        ///   Gets a value indicating whether the current stream supports seeking.
        /// </summary>
        public override bool CanSeek
        {
            get { return ((mInternalStream != null) && mInternalStream.CanSeek); }
        }

        /// <summary>
        ///   Gets a value indicating whether the current stream supports writing.
        /// </summary>
        public override bool CanWrite
        {
            get { return ((mInternalStream != null) && mInternalStream.CanWrite); }
        }

        /// <summary>
        ///   Gets the length of the stream in bytes.
        /// </summary>
        public override long Length
        {
            get
            {
                if (mInternalStream == null)
                {
                    throw new Exception("Stream is closed!");
                }

                if (mWriteLen > 0)
                {
                    // Pending writes can extend the stream past its current end. The inner
                    // position is where they start. Example: length 1000, position 1000 and 50
                    // pending give 1050.
                    return Math.Max(mInternalStream.Length, mInternalStream.Position + mWriteLen);
                }

                return mInternalStream.Length;
            }
        }

        /// <summary>
        ///   Gets or sets the current position within the stream.
        /// </summary>
        public override long Position
        {
            get
            {
                if (mInternalStream == null)
                {
                    throw new Exception("Stream is closed!");
                }

                if (!mInternalStream.CanSeek)
                {
                    throw new Exception("Stream does not support seeking!");
                }

                // Unread read-ahead is subtracted and the write offset is added. The invariant
                // keeps at least one of the two at zero.
                return (mInternalStream.Position + ((mReadPos - mReadLen) + mWritePos));
            }
            set { throw new NotImplementedException(); }
        }
        #endregion

        #region Fields

        private const int DefaultBufferSize = 4096; // Default Length of buffer
        private byte[] mBuffer; // Buffer for the buffered stream
        // Total length of buffer
        private readonly int mBufferSize; // Buffer size for the buffered stream and total length of buffer

        // Filled area size in the buffer while reading data from stream
        private int mReadLen; // filled area size in bufer while reading data from stream
        // Current position in the buffer while reading data from stream
        private int mReadPos; // current position in bufer while reading data from stream
        // Stream, managed by this buffer

        private Stream mInternalStream;

        // Current position in the buffer while writing data to stream
        private int mWritePos;

        // Filled area size in the buffer while writing data to stream
        private int mWriteLen;
        #endregion
    }
}
