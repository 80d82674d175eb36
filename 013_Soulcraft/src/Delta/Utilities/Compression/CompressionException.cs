/*
 * Exception type for the compression utilities; its three constructors only forward to
 * ApplicationException.
 */
using System;

namespace Delta.Utilities.Compression
{
	public class CompressionException : ApplicationException
	{
		public CompressionException()
		  : base()
		{ }
		public CompressionException(string msg)
		  : base(msg)
		{ }
		public CompressionException(string message, Exception innerException)
		  : base(message, innerException)
		{ }
	}
}
