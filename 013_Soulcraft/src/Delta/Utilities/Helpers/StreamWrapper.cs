/*
 * Exposes a window of SubLength bytes starting at SubStart inside another stream as a stream of
 * its own, with positions counted from the window start. Every read and write first re-seeks the
 * base stream to SubStart + SubPosition, so several wrappers can share one base stream without
 * disturbing each other's positions. Reads stop at the window end, but writes are not limited to
 * it.
 */
using System;
using System.IO;

namespace Delta.Utilities.Helpers;
public class StreamWrapper : Stream
{
	private readonly Stream baseStream;
	public long SubStart;
	public long SubLength;
	public long SubPosition;

	public override long Length => SubLength;

	public override bool CanRead => baseStream.CanRead;
	public override bool CanSeek => baseStream.CanSeek;
	public override bool CanTimeout => baseStream.CanTimeout;
	public override bool CanWrite => baseStream.CanWrite;
	public override long Position
	{
		get => SubPosition;
		set => Seek(value, SeekOrigin.Begin);
	}
	public long RemainingBytes => SubLength - SubPosition;

	public StreamWrapper(Stream setBaseStream, long setStart, long setLength)
	{
		baseStream = setBaseStream;
		SubStart = setStart;
		SubLength = setLength;
		SubPosition = 0;
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		switch (origin)
		{
			case SeekOrigin.Begin:
				baseStream.Seek(SubStart + offset, SeekOrigin.Begin);
				SubPosition = offset;
				break;
			case SeekOrigin.Current:
				SubPosition += offset;
				baseStream.Seek(SubStart + SubPosition, SeekOrigin.Begin);
				break;
			case SeekOrigin.End:
				SubPosition = SubLength + offset;
				baseStream.Seek(SubStart + SubPosition, SeekOrigin.Begin);
				break;
		}
		return SubPosition;
	}
	public int ReadAll(byte[] buffer)
	{
		// Reads from the window start and leaves SubPosition unchanged. The buffer must hold
		// SubLength bytes, and SubLength must fit in an int.
		baseStream.Seek(SubStart, SeekOrigin.Begin);
		return baseStream.Read(buffer, 0, (int)SubLength);
	}
	public override int Read(byte[] buffer, int offset, int count)
	{
		Seek(SubPosition, SeekOrigin.Begin);
		// With SubLength 100, SubPosition 90 and count 32, this reads at most 10 bytes.
		count = Math.Min(count, (int)RemainingBytes);
		if (count <= 0)
			return 0;
		int n = baseStream.Read(buffer, offset, count);
		SubPosition += n;
		return n;
	}
	public override void Write(byte[] buffer, int offset, int count)
	{
		Seek(SubPosition, SeekOrigin.Begin);
		baseStream.Write(buffer, offset, count);
		SubPosition += count;
	}
	public override void Flush() => baseStream.Flush();
	public override void SetLength(long value) => baseStream.SetLength(value);
}
