using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Xunit;

namespace Soulcraft.Tests.Utilities
{
	public class HelperTests
	{
		private enum Quality
		{
			Normal,
			Rare,
		}

		[Fact]
		public void TextFormatsRoundTrip()
		{
			string[][] rows = { new[] { "Spine", "Hip" }, new[] { "Neck" } };
			Assert.Equal(rows, StringHelper.ArrayFromCSV(StringHelper.ToCSV(rows), true));
			Assert.Null(StringHelper.ArrayFromCSV("", true));
			Assert.Equal(new[] { 1, 20 }, "1,20".ConvertStringToIntArray());
			Assert.Equal("Fire", "Fire12".RemoveNumbersAtEnd());
			System.DateTime date = new System.DateTime(2014, 5, 6, 7, 8, 9);
			Assert.Equal(date, date.GetIsoDateTime().GetDateFromString());
			Assert.Equal("1.5 KB", 1536.WriteKbMbGbNumber());
		}

		[Fact]
		public void VersionsCompareByEachPartInTurn()
		{
			Assert.True(new System.Version(1, 10, 0).ToInt() > new System.Version(1, 9, 0).ToInt());
			Assert.True(new System.Version(2, 0, 0).ToInt() > new System.Version(1, 10, 12).ToInt());
		}

		[Fact]
		public void EnumsParseCountAndCheckFlags()
		{
			Assert.Equal(Quality.Rare, "rare".ToEnum<Quality>());
			Assert.Equal(Quality.Normal, "Epic".ToEnum<Quality>());
			Assert.Equal(2, EnumHelper.GetCount<Quality>());
			Assert.True(EnumHelper.IsFlagSet(System.AttributeTargets.Class | System.AttributeTargets.Field,
				System.AttributeTargets.Field));
			Assert.False(System.AttributeTargets.Class.IsFlagSet(System.AttributeTargets.Field));
		}

		[Fact]
		public void RandomValuesStayInTheirRanges()
		{
			for (int i = 0; i < 200; i++)
			{
				Assert.InRange(RandomHelper.RandomInt(3, 5), 3, 4);
				Assert.Equal(1, RandomHelper.GetRandomValueWithFactors(new List<int> { 0, 10, 0 }));
				Assert.InRange(new Range(2, 4).RandomValue, 2f, 4f);
			}
			Assert.Equal(4f, new Range(2, 4).GetValue(3));
			Assert.Equal(6f, new Range(2, 4).GetValueUnclamped(2));
			Assert.Equal(3, MathHelper.Round(2.5f));
			Assert.Equal(1.0f, MathHelper.Sin(90), 5);
		}
	}
}
