#region Using Statements and Directives
using System;
#endregion Using Statements and Directives

namespace Delta.Utilities.Compression
{
	#region General Bit Flags

	/// <summary>
	/// Combine members with bitwise OR, e.g. Encrypted | Descriptor = 0x0009. Method spans two bits
	/// (0x0006), so read it by masking: (flags &amp; Method) &gt;&gt; 1 gives 0 to 3.
	/// HasFlag(Method) is true only when both bits are set.
	/// </summary>
	[Flags]
	internal enum GeneralBitFlags
	{
		/// <summary>
		/// Bit 0 if set indicates the file is encrypted
		/// </summary>
		Encrypted		= 0x0001,
		/// <summary>
		/// Bits 1,2: Two bits defining the compression method (only for Method 6 Imploding and 8,9 Deflating)
		/// </summary>
		Method			= 0x0006,	// 2 bits
		/// <summary>
		/// Bit 3 if set indicates a trailing data desciptor is appended to the entry data
		/// </summary>
		Descriptor		= 0x0008,
		/// <summary>
		/// Bit 4 is reserved for use with method 8 for enhanced deflation
		/// </summary>
		Reserved		= 0x0010,
		/// <summary>
		/// Bit 5 if set indicates the file contains Pkzip compressed patched data. 
		/// Requires version 2.7 to extract
		/// </summary>
		Patched			= 0x0020,
		/// <summary>
		/// Bit 6 if set indicates strong encryption has been used for this entry.
		/// </summary>
		StrongEncryption	= 0x0040,
		/// <summary>
		/// Bit 12 is reserved for enhanced compression.
		/// </summary>
		EnhancedCompress	= 0x1000,
		/// <summary>
		/// Bit 13 if set indicates the central header is encrypted. This bit is only
		/// defined for encryption version 2 and later.  Version 1 has bits 6 and 13
		/// masked out for reserved use.
		/// </summary>
		HeaderMasked		= 0x2000,
	}

	#endregion
}
