/*
 * Checks the engine's own Assert and PerformanceTester. True claims pass, and false ones throw
 * AssertException, including Throws when the delegate throws nothing. Profile calls its delegate
 * once more than the count it times.
 */
using Delta.Utilities.Testing;
using Xunit;
using DeltaAssert = Delta.Utilities.Testing.Assert;

namespace Soulcraft.Tests.Utilities
{
	public class TestingTests
	{
		[Fact]
		public void AssertPassesOnTrueClaimsAndThrowsOnFalseOnes()
		{
			DeltaAssert.Equal(4, 2 + 2);
			// Within its default tolerance, 1.00001 counts as 1.
			DeltaAssert.NearlyEqual(1.0f, 1.00001f);
			DeltaAssert.Contains(new[] { 1, 2, 3 }, 2);
			DeltaAssert.Throws(typeof(System.InvalidOperationException),
				delegate { throw new System.InvalidOperationException(); });

			Xunit.Assert.Throws<AssertException>(() => DeltaAssert.Equal(4, 5));
			Xunit.Assert.Throws<AssertException>(() => DeltaAssert.True(false));
			// The value comes first, then the lower and upper bound; 5 lies outside 0 to 1.
			Xunit.Assert.Throws<AssertException>(() => DeltaAssert.Between(5f, 0f, 1f));
			Xunit.Assert.Throws<AssertException>(() => DeltaAssert.Throws(typeof(System.InvalidOperationException), delegate { }));
		}

		[Fact]
		public void TwoNullNullableValuesAreEqual()
		{
			int? none = null;
			// Two nulls compare equal, while null against 5 throws.
			DeltaAssert.Equal(none, null);
			Xunit.Assert.Throws<AssertException>(() => DeltaAssert.Equal(none, 5));
		}

		[Fact]
		public void PerformanceTesterRunsTheDelegateAndMeasuresIt()
		{
			int calls = 0;
			int milliseconds = PerformanceTester.Profile(3, delegate
			{
				calls++;
				System.Threading.Thread.Sleep(20);
			});
			// One warm-up call that is not timed, then the three timed ones.
			Xunit.Assert.Equal(4, calls);
			// Three timed sleeps of 20 ms make 60 ms; the floor of 55 leaves room for timer
			// granularity, and the ceiling of 5000 for slow machines.
			Xunit.Assert.InRange(milliseconds, 55, 5000);
		}
	}
}
