/*
 * Holds a fixed table of 101 SecureLong values, indexed 0 to 100, behind a lazily built static
 * property. The table is filled on the first read of GoldDropScaler, and every later read returns
 * that same array. There is therefore no separate initialisation step and no call order to
 * respect.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Level;

namespace Soulcraft.Helpers
{
	/// <summary>
	/// Helper class for droppings.
	/// </summary>
	public class DroppingHelper
	{
		/// <summary>
		/// Encrypted scaler.
		/// </summary>
		private static SecureLong[] goldDropScaler;

		/// <summary>
		/// Read only part of the encrypted scaler.
		/// </summary>
		public static SecureLong[] GoldDropScaler
		{
			// Callers receive the cached array itself. An element written through it changes the
			// value that every later reader sees. Indexes outside 0 to 100 throw
			// IndexOutOfRangeException.
			get
			{
				// Null marks the not-yet-built state. The static field starts as null, so only the
				// first access takes this branch.
				if(goldDropScaler == null)
				{
					// Size 101 covers indexes 0 to 100 inclusive. The integer literals below
					// become SecureLong through an implicit conversion, as the assignments
					// require.
					goldDropScaler = new SecureLong[101];
					// Every slot from 0 to 100 is assigned in index order, so none is left at its
					// default value.
					goldDropScaler[0] = 100;
					goldDropScaler[1] = 100;
					goldDropScaler[2] = 100;
					goldDropScaler[3] = 100;
					goldDropScaler[4] = 100;
					goldDropScaler[5] = 102;
					goldDropScaler[6] = 104;
					goldDropScaler[7] = 106;
					goldDropScaler[8] = 108;
					goldDropScaler[9] = 114;
					goldDropScaler[10] = 111;
					goldDropScaler[11] = 116;
					goldDropScaler[12] = 113;
					goldDropScaler[13] = 118;
					goldDropScaler[14] = 115;
					goldDropScaler[15] = 121;
					goldDropScaler[16] = 117;
					goldDropScaler[17] = 123;
					goldDropScaler[18] = 119;
					goldDropScaler[19] = 125;
					goldDropScaler[20] = 121;
					goldDropScaler[21] = 127;
					goldDropScaler[22] = 123;
					goldDropScaler[23] = 129;
					goldDropScaler[24] = 125;
					goldDropScaler[25] = 132;
					goldDropScaler[26] = 127;
					goldDropScaler[27] = 134;
					goldDropScaler[28] = 129;
					goldDropScaler[29] = 136;
					goldDropScaler[30] = 131;
					goldDropScaler[31] = 138;
					goldDropScaler[32] = 133;
					goldDropScaler[33] = 140;
					goldDropScaler[34] = 135;
					goldDropScaler[35] = 143;
					goldDropScaler[36] = 137;
					goldDropScaler[37] = 145;
					goldDropScaler[38] = 139;
					goldDropScaler[39] = 147;
					goldDropScaler[40] = 141;
					goldDropScaler[41] = 149;
					goldDropScaler[42] = 143;
					goldDropScaler[43] = 151;
					goldDropScaler[44] = 145;
					goldDropScaler[45] = 154;
					goldDropScaler[46] = 147;
					goldDropScaler[47] = 156;
					goldDropScaler[48] = 149;
					goldDropScaler[49] = 158;
					goldDropScaler[50] = 151;
					goldDropScaler[51] = 160;
					goldDropScaler[52] = 153;
					goldDropScaler[53] = 162;
					goldDropScaler[54] = 155;
					goldDropScaler[55] = 165;
					goldDropScaler[56] = 157;
					goldDropScaler[57] = 167;
					goldDropScaler[58] = 159;
					goldDropScaler[59] = 169;
					goldDropScaler[60] = 161;
					goldDropScaler[61] = 171;
					goldDropScaler[62] = 163;
					goldDropScaler[63] = 173;
					goldDropScaler[64] = 165;
					goldDropScaler[65] = 176;
					goldDropScaler[66] = 167;
					goldDropScaler[67] = 178;
					goldDropScaler[68] = 169;
					goldDropScaler[69] = 180;
					goldDropScaler[70] = 171;
					goldDropScaler[71] = 182;
					goldDropScaler[72] = 173;
					goldDropScaler[73] = 184;
					goldDropScaler[74] = 175;
					goldDropScaler[75] = 187;
					goldDropScaler[76] = 177;
					goldDropScaler[77] = 189;
					goldDropScaler[78] = 179;
					goldDropScaler[79] = 191;
					goldDropScaler[80] = 181;
					goldDropScaler[81] = 193;
					goldDropScaler[82] = 183;
					goldDropScaler[83] = 195;
					goldDropScaler[84] = 185;
					goldDropScaler[85] = 198;
					goldDropScaler[86] = 187;
					goldDropScaler[87] = 200;
					goldDropScaler[88] = 189;
					goldDropScaler[89] = 202;
					goldDropScaler[90] = 191;
					goldDropScaler[91] = 204;
					goldDropScaler[92] = 193;
					goldDropScaler[93] = 206;
					goldDropScaler[94] = 195;
					goldDropScaler[95] = 209;
					goldDropScaler[96] = 197;
					goldDropScaler[97] = 211;
					goldDropScaler[98] = 199;
					goldDropScaler[99] = 213;
					goldDropScaler[100] = 201;
				}
				return goldDropScaler;
			}
		}
	}
}
