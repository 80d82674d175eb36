using System;

namespace Delta.Utilities.Helpers
{
	/// <summary>
	/// Holds a key and IV; the constructor keeps the caller's arrays without copying, so later
	/// changes to them show through Key and InitializationVector.
	/// </summary>
	public class SymmetricKey
	{
		private readonly byte[] internalKey;
		private readonly byte[] internalIV;


		public byte[] Key
		{
			get
			{
				// Always return a new array so no one messes with the array and messes it up.
				byte[] tmp = new byte[internalKey.Length];
				Array.Copy(internalKey, tmp, internalKey.Length);
				return tmp;
			}
		}

		public byte[] InitializationVector
		{
			get
			{
				// Always return a new array so no one messes with the array and messes it up.
				byte[] tmp = new byte[internalIV.Length];
				Array.Copy(internalIV, tmp, internalIV.Length);
				return tmp;
			}
		}

		public SymmetricKey(byte[] key, byte[] iv)
		{
			internalKey = key;
			internalIV = iv;
		}
	}
}
