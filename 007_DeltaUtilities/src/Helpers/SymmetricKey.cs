/*
 * Holds a symmetric key and its initialization vector as byte arrays. Each property read builds a
 * new array, so changes to a returned array do not reach the stored bytes.
 */
using System;

namespace Delta.Utilities.Helpers
{

    public class SymmetricKey
    {
        private byte[] internalKey;
        private byte[] internalIV;

        public byte[] Key
        {
            get
            {
                // A fresh copy is made on every read; writing into the result leaves internalKey
                // unchanged.
                byte[] result = new byte[this.internalKey.Length];
                Array.Copy(this.internalKey, result, result.Length);
                return result;
            }
        }

        public byte[] InitializationVector
        {
            get
            {
                byte[] result = new byte[this.internalIV.Length];
                Array.Copy(this.internalIV, result, result.Length);
                return result;
            }
        }

		public SymmetricKey(byte[] key, byte[] iv)
		{
			// Both arrays are kept as passed in, without copying.
			this.internalKey = key;
			this.internalIV = iv;
		}
	}
}
