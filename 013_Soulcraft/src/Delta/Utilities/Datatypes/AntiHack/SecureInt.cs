/*
 * Keeps an int masked twice in memory, with each copy XORed against its own random int drawn in
 * the constructor. On every read the value is unmasked and the two copies are cross-checked. The
 * implicit conversions send plain int assignments and reads through these same steps, so reading
 * the value can throw.
 */
using System;
using System.Runtime.InteropServices;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Datatypes.AntiHack
{
	/// <summary>
	/// Secure Int
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size=16)]
	public struct SecureInt
	{
		/// <summary>
		/// Data bytes sit at even offsets 6, 4, 2 and 0, and check bytes at the odd offsets 7, 5, 3
		/// and 1. The two masked copies are therefore interleaved rather than stored as two whole
		/// ints.
		/// </summary>
		[FieldOffset(6)]
		private readonly byte data0;
		[FieldOffset(4)]
		private readonly byte data1;
		[FieldOffset(2)]
		private readonly byte data2;
		[FieldOffset(0)]
		private readonly byte data3;

		[FieldOffset(7)]
		private readonly byte check0;
		[FieldOffset(5)]
		private readonly byte check1;
		[FieldOffset(3)]
		private readonly byte check2;
		[FieldOffset(1)]
		private readonly byte check3;

		[FieldOffset(8)]
		private readonly int dataRandomizer;
		[FieldOffset(12)]
		private readonly int checkRandomizer;

		public SecureInt(int value)
		{
			dataRandomizer = RandomHelper.RandomInt();
			checkRandomizer = RandomHelper.RandomInt();

			int newData = value ^ dataRandomizer;
			byte[] newDataArr = BitConverter.GetBytes(newData);
			data0 = newDataArr[0];
			data1 = newDataArr[1];
			data2 = newDataArr[2];
			data3 = newDataArr[3];

			int newCheck = value ^ checkRandomizer;
			byte[] newCheckArr = BitConverter.GetBytes(newCheck);
			check0 = newCheckArr[0];
			check1 = newCheckArr[1];
			check2 = newCheckArr[2];
			check3 = newCheckArr[3];
		}

		public int GetValue()
		{
			byte[] d = new byte[4] {data0, data1, data2, data3};
			// GetBytes and ToInt32 use the same machine byte order, so this undoes the
			// constructor's split. For example, value 5 with mask 3 is stored as 6, and 6 ^ 3
			// gives 5 back.
			int dData = (BitConverter.ToInt32(d, 0)) ^ dataRandomizer;
			
			byte[] c = new byte[4] {check0, check1, check2, check3};
			int dCheck = (BitConverter.ToInt32(c, 0)) ^ checkRandomizer;
			
			// If a single data, check or mask byte changed after construction, the two decoded
			// values differ and this throws.
			if (dData != dCheck)
				throw new InvalidOperationException("Memory failure!");
			
			return dData;
		}

		public static implicit operator SecureInt(int i)
		{
			return new SecureInt(i);
		}

		public static implicit operator int(SecureInt si)
		{
			return si.GetValue();
		}

		public override string ToString()
		{
			return GetValue().ToString();
		}
	}
}
