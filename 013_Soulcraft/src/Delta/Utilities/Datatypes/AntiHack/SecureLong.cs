/*
 * Same scheme as the int version, applied to a long. The value is stored as two masked copies,
 * each XORed with its own random long and split into eight bytes. GetValue rebuilds both copies,
 * unmasks them and throws if they disagree. Converting from a long always builds a new instance
 * with fresh masks.
 */
using System;
using System.Runtime.InteropServices;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Datatypes.AntiHack
{
	/// <summary>
	/// Secure Long
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size=32)]
	public struct SecureLong
	{
		/// <summary>
		/// The eight data bytes take the even offsets 14 down to 0, and the check bytes take the
		/// odd offsets 15 down to 1. Together they fill bytes 0 to 15 before the masks.
		/// </summary>
		[FieldOffset(14)]
		private readonly byte data0;
		[FieldOffset(12)]
		private readonly byte data1;
		[FieldOffset(10)]
		private readonly byte data2;
		[FieldOffset(8)]
		private readonly byte data3;
		[FieldOffset(6)]
		private readonly byte data4;
		[FieldOffset(4)]
		private readonly byte data5;
		[FieldOffset(2)]
		private readonly byte data6;
		[FieldOffset(0)]
		private readonly byte data7;

		[FieldOffset(15)]
		private readonly byte check0;
		[FieldOffset(13)]
		private readonly byte check1;
		[FieldOffset(11)]
		private readonly byte check2;
		[FieldOffset(9)]
		private readonly byte check3;
		[FieldOffset(7)]
		private readonly byte check4;
		[FieldOffset(5)]
		private readonly byte check5;
		[FieldOffset(3)]
		private readonly byte check6;
		[FieldOffset(1)]
		private readonly byte check7;

		/// <summary>
		/// The masks occupy offsets 16 to 23 and 24 to 31, which exactly fills the 32-byte size
		/// declared for the struct.
		/// </summary>
		[FieldOffset(16)]
		private readonly long dataRandomizer;
		[FieldOffset(24)]
		private readonly long checkRandomizer;

		public SecureLong(long value)
		{
			dataRandomizer = RandomHelper.RandomLong();
			checkRandomizer = RandomHelper.RandomLong();

			long newData = value ^ dataRandomizer;
			byte[] newDataArr = BitConverter.GetBytes(newData);
			data0 = newDataArr[0];
			data1 = newDataArr[1];
			data2 = newDataArr[2];
			data3 = newDataArr[3];
			data4 = newDataArr[4];
			data5 = newDataArr[5];
			data6 = newDataArr[6];
			data7 = newDataArr[7];

			long newCheck = value ^ checkRandomizer;
			byte[] newCheckArr = BitConverter.GetBytes(newCheck);
			check0 = newCheckArr[0];
			check1 = newCheckArr[1];
			check2 = newCheckArr[2];
			check3 = newCheckArr[3];
			check4 = newCheckArr[4];
			check5 = newCheckArr[5];
			check6 = newCheckArr[6];
			check7 = newCheckArr[7];
		}

		public long GetValue()
		{
			byte[] d = new byte[8] {data0, data1, data2, data3, data4, data5, data6, data7};
			// Rebuilds the eight bytes in the order the constructor split them. The same machine
			// byte order is used both ways, so XOR with the same mask returns the original value.
			long dData = (BitConverter.ToInt64(d, 0)) ^ dataRandomizer;
			
			byte[] c = new byte[8] {check0, check1, check2, check3, check4, check5, check6, check7};
			long dCheck = (BitConverter.ToInt64(c, 0)) ^ checkRandomizer;
			
			if (dData != dCheck)
				throw new InvalidOperationException("Memory failure!");
			
			return dData;
		}

		/// <summary>
		/// Every assignment from a long draws two new masks, so the same number is laid out
		/// differently in memory each time.
		/// </summary>
		public static implicit operator SecureLong(long l)
		{
			return new SecureLong(l);
		}

		public static implicit operator long(SecureLong sl)
		{
			return sl.GetValue();
		}

		public override string ToString()
		{
			return GetValue().ToString();
		}
	}
}
