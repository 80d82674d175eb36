#region Using Statements and Directives

#endregion Using Statements and Directives

namespace Delta.Utilities.Compression
{
	#region CompressionMethod enumeration

	/// <summary>
	/// The kind of compression used for an entry in an archive
	/// </summary>
	public enum CompressionMethod
	{
		/// <summary>
		/// A direct copy of the file contents is held in the archive
		/// </summary>
		Stored		= 0,
		/// <summary>
		/// Common Zip compression method using a sliding dictionary
		/// of up to 32KB and secondary compression from Huffman/Shannon-Fano trees
		/// </summary>
		Deflated	= 8,
	}

	#endregion CompressionMethod enumeration
}
