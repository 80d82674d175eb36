/*
 * Provides static assertion checks that throw AssertException when a condition fails, so a test
 * stops at its first failed check. Equal and NotEqual share IsEqual. IsEqual settles nulls first
 * and then requires identical runtime types. After that it tries IComparable<T>, IComparable,
 * IEquatable<T>, element-by-element enumeration and finally Equals. Throws runs a delegate and
 * passes only when that delegate raises the given exception type or a subtype. The nested Tests
 * class exercises each assertion, often wrapping a failing check in Throws to confirm it raises
 * AssertException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Delta.Utilities.Testing
{
	/// <summary>Summary description for Assert.  Provides basic unit testing functionality.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Assert : IHideObjectMembersTesting
	{
		#region Basic Functionality
		/// <summary>
		/// Hides object's static Equals behind a forwarding version marked never-browsable; it
		/// performs no assertion and throws nothing.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new static bool Equals(object objA, object objB)
		{
			return object.Equals(objA, objB);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public new static bool ReferenceEquals(object objA, object objB)
		{
			return object.ReferenceEquals(objA, objB);
		}
		#endregion

		/// <summary>
		/// Used by both Equal and NotEqual; the first rule below that applies decides the result,
		/// and later rules are not tried.
		/// </summary>
		private static bool IsEqual<T>(T A, T B)
		{
			Type valueType = typeof(T);
			// The null checks only run for reference types and nullable value types, since other
			// value types can never be null.
			if (!valueType.IsValueType || Nullable.GetUnderlyingType(valueType) != null) // Reference or nullable types
			{
				// default(T) is null here, so two nulls count as equal and exactly one null as
				// unequal, before GetType could be called on a null value.
				object defaultInstance = default(T);
				if (object.Equals(A, defaultInstance))
				{
					if (object.Equals(B, defaultInstance))
						return true;
					else
						return false;
				}
				else if (object.Equals(B, defaultInstance))
					return false;
			}

			// Runtime types must match exactly: Equal<object>(1, 1L) fails because Int32 differs
			// from Int64, even though the values agree.
			if (A.GetType() != B.GetType())
				return false;

			// If IComparable of type
			IComparable <T>compA = A as IComparable<T>;
			// IComparable<T> is checked before IEquatable<T>, so a type offering both is judged by
			// CompareTo returning zero; strings and doubles are decided here.
			if (compA != null)
				return compA.CompareTo(B) == 0;

			// If IComparable
			IComparable compAIC = A as IComparable;
			if (compAIC != null)
				return compAIC.CompareTo(B) == 0;

			// If IEquatible of type
			IEquatable<T> typeEquatible = A as IEquatable<T>;
			if (typeEquatible != null)
				return typeEquatible.Equals(B);

			// Check for IEnumerable
			IEnumerable testIsIEnum = A as IEnumerable;
			IEnumerable otherIsIEnum = B as IEnumerable;
			if (testIsIEnum != null && otherIsIEnum != null)
			{
				// Arrays and lists are not enumerators themselves, so they fall back to their
				// IList enumerator; an IEnumerable that is neither an enumerator nor an IList is
				// compared with Equals.
				IEnumerator testEnumerator = A as IEnumerator;
				IEnumerator otherEnumerator = B as IEnumerator;
				if (testEnumerator == null || otherEnumerator == null)
				{
					IList testList = A as IList;
					IList otherList = B as IList;
					if (testList == null || otherList == null)
						return A.Equals(B);
					else
					{
						testEnumerator = testList.GetEnumerator();
						otherEnumerator = otherList.GetEnumerator();
					}
				}
				// Steps both sequences together and compares elements with object.Equals. For
				// example, {2,3,4,5} against {2,3,4} matches three pairs, then only the first
				// sequence advances, so the result is false.
				while (true)
				{
					bool testValid = testEnumerator.MoveNext();
					bool otherValid = otherEnumerator.MoveNext();
					if (!(testValid && otherValid)) // if not both valid
						return testValid == otherValid; // return true if both are invalid, false otherwise
					else if (!object.Equals(testEnumerator.Current, otherEnumerator.Current))
						return false; // Not a match
				}
			}

			// If IEquitable / Object ( neither IEnumerable )
			return A.Equals(B);
		}

		public static void Equal<T>(T firstValue, T secondValue)
		{
			if (!IsEqual(firstValue, secondValue))
				throw new AssertException("The two values were not equal: '" + firstValue + "' was not equal to '" + secondValue + "'.");
		}

		public static void NotEqual<T>(T firstValue, T secondValue)
		{
			if (IsEqual(firstValue, secondValue))
				throw new AssertException("The two values were equal, but they should be different: '" + firstValue + "' was equal to '" + secondValue + "'!");
		}

		public static void NearlyEqual(float firstValue, float secondValue)
		{
			// The default tolerance is 0.0001, so 1.000020 and 1.000010 pass while 1.2 and 1.1
			// fail.
			NearlyEqual(firstValue, secondValue, 0.0001f);
		}

		public static void NearlyEqual(float firstValue, float secondValue, float maxDifference)
		{
			float difference = Math.Abs(secondValue - firstValue);
			// A difference exactly equal to maxDifference passes, since only a strictly greater
			// difference throws.
			if (difference > maxDifference)
				throw new AssertException("The two values were not nearly equal: '" + firstValue + "' and '" + secondValue + "' (max. difference is '" + maxDifference + "')");
		}

		/// <summary>
		/// Exception thrown if valueToCheck is not in between lowerLimit and upperLimit.
		/// If lowerLimit is bigger than upperLimit, an ArgumentException is thrown.
		/// </summary>
		public static void Between(float valueToCheck, float lowerLimit, float upperLimit)
		{
			if (lowerLimit > upperLimit)
				throw new ArgumentException("Why is lowerLimit '" + lowerLimit + "' bigger than upperLimit '" + upperLimit + "'? Please make sure lowerLimit is a smaller value than upperLimit.");
			// Both limits are inclusive, and equal limits are accepted, in which case only that
			// exact value passes.
			if (valueToCheck < lowerLimit ||
				valueToCheck > upperLimit)
				throw new AssertException("The value '" + valueToCheck + "' is not in between '" + lowerLimit + "' and '" + upperLimit + "'.");
		}

		public static void Contains<T>(T fullString, T expectedInString)
		{
			string strFullString = fullString as string;
			string strExpectedString = expectedInString as string;
			// If either argument is not a string, null included, an ArithmeticException is thrown
			// before any comparison.
			if (strExpectedString == null || strFullString == null)
				throw new ArithmeticException("You are only allowed to call this method with 2 strings");

			// Both sides are lowercased, so the match ignores case, e.g. "HI" is found in "chin".
			if (!strFullString.ToLower().Contains(strExpectedString.ToLower()))
				throw new AssertException("The string '" + expectedInString + "' was expected to be found in '" + fullString + "', but it is just not in there.");
		}

		/// <summary>
		/// Checks if "provided array" contains "expected value" somewhere.
		/// </summary>
		public static void Contains<T>(IEnumerable<T> someArray, T expectedValue)
		{
			if (someArray == null)
				throw new NullReferenceException("Provided array is null!\nArray needs to be initialized for checking 'Contains'.");

			// Unlike the string overload, an element must equal expectedValue as a whole, so "hi"
			// is not found in {"hi there", "whattup"}.
			foreach (var item in someArray)
				if (item.Equals(expectedValue))
					return;

			throw new AssertException("The value '" + expectedValue + "' was expected to be found in the array '" + someArray +
						  "', but it is just not in there.");
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public delegate void ThrowsDelegate();

		public static void Throws(Type exceptionType, ThrowsDelegate testCode)
		{
			try
			{
				testCode();
			}
			catch (Exception e)
			{
				// Accepts the exact type or any subtype, so expecting Exception passes for a
				// NullReferenceException; any other exception becomes the inner exception of the
				// AssertException.
				if (!exceptionType.Equals(e.GetType()) && !exceptionType.IsAssignableFrom(e.GetType()))
					throw new AssertException("Expected an '" + exceptionType + "', but got an '" + e.GetType() + "'", e);
				return;
			}
			// This sits after the try block so the handler above cannot catch it; reaching it
			// means testCode returned normally.
			throw new AssertException("Expected an '" + exceptionType + "', but the code succeeded.");
		}

		public static void True(bool expectedTrueValue)
		{
			True(expectedTrueValue, null);
		}

		public static void True(bool expectedTrueValue, string why)
		{
			// The reason is appended after a colon only when one is given, so a null why leaves
			// the message unchanged.
			if (!expectedTrueValue)
				throw new AssertException("The value was not 'true' as expected" + (why != null ? ": " + why : ""));
		}

		public static void False(bool expectedFalseValue)
		{
			False(expectedFalseValue, null);
		}

		public static void False(bool expectedFalseValue, string why)
		{
			if (expectedFalseValue)
				throw new AssertException("The value was not 'false' as expected" + (why != null ? ": " + why : ""));
		}

		public static void Null(object expectedNullValue)
		{
			if (expectedNullValue != null)
				throw new AssertException("The value was expected to be 'null': " + expectedNullValue);
		}

		public static void NotNull(object expectedValue)
		{
			if (expectedValue == null)
				throw new AssertException("The value was expected not to be 'null'!");
		}

		/// <summary>
		/// To locally run the tests we have here.
		/// </summary>
		private class Tests
		{
			/// <summary>
			/// Each test method stops at its first failed check; the
			/// Throws(typeof(AssertException), ...) lines confirm that the wrapped assertion really
			/// fails.
			/// </summary>
			public void Equal()
			{
				Assert.Equal(3d, 3d);
				Assert.Equal<object>(null,null);
				Assert.Equal("Test", "Test");

				Assert.Throws(typeof(AssertException), delegate { Assert.Equal(3d, 1d); });

				// Two separate arrays with equal elements pass through the IList branch of
				// IsEqual, so reference identity is not needed.
				Assert.Equal(new float[] { 0x02, 0x03, 0x04, 0x05 }, new float[] { 0x02, 0x03, 0x04, 0x05 });
			}

			public void NotEqual()
			{
				Assert.NotEqual(1, 3);
				Assert.NotEqual<object>(new object(), null);
				Assert.NotEqual("TEst", "Test");

				Assert.Throws(typeof(AssertException), delegate { Assert.NotEqual("Test", "Test"); });
			}

			/// <summary>
			/// Just checks like you say for a "real number system".
			/// </summary>
			public void NearlyEqual()
			{
				Assert.NearlyEqual(1, 1);
				Assert.NearlyEqual(1.25f, 1.25f);
				Assert.NearlyEqual(1.000020f, 1.000010f);
				// Asin of Sin of 0.5 can differ from 0.5 by rounding, and the default tolerance
				// covers that difference.
				Assert.NearlyEqual((float) Math.Asin(Math.Sin(0.5)), 0.5f);

				Assert.Throws(typeof(AssertException), delegate { Assert.NearlyEqual(1.2f, 1.1f); });
			}

			public static void Contains()
			{
				Assert.Contains("Chin contain the word hi", "hi");

				Assert.Throws(typeof(AssertException), delegate { Assert.Contains("a", "b"); });
				// Argument order matters: the long sentence is not inside "hi", so this check
				// fails.
				Assert.Throws(typeof(AssertException), delegate { Assert.Contains("hi", "Chin contain the word hi"); });

				// array - integer 
				Assert.Contains(new[] { 1, 2, 3 }, 1);

				// string array 
				Assert.Contains(new[] { "a", "b", "c" }, "b");

				// list - integer 
				List<int> list = new List<int>();
				list.Add(359);
				list.Add(984);
				Assert.Contains(list, 984);

				Assert.Throws(typeof(AssertException), delegate { Assert.Contains(list, 123); });
				Assert.Throws(typeof(AssertException), delegate { Assert.Contains(new[] { "hi there", "whattup" }, "hi"); });
			}

			public static void Throws()
			{
				Assert.Throws(typeof(NullReferenceException), delegate { throw new NullReferenceException("Shit happens"); });
				Assert.Throws(typeof(NullReferenceException), delegate { object testVariable = null; testVariable.ToString(); });
				
				Assert.Throws(typeof(AssertException), delegate { Assert.Equal(1, 2); });

				Assert.Throws(typeof(AssertException), delegate
				{
					// String concatenation throws nothing, so the inner Throws fails with
					// AssertException, which the outer Throws expects.
					Assert.Throws(typeof(Exception), delegate { string variable = "abc"; variable = variable += "def"; });
				});
				Assert.Throws(typeof(AssertException), delegate
				{
					// A NullReferenceException is not an InvalidOperationException, so the inner
					// Throws raises an AssertException.
					Assert.Throws(typeof(InvalidOperationException), delegate { throw new NullReferenceException("Again?"); });
				});

				Assert.Throws(typeof(Exception), delegate { throw new NullReferenceException("Seems we like this one .."); });
			}

			public void True()
			{
				Assert.True(true, "True is always true");
				Assert.True(1 == 1, "Self build equal check");

				Assert.Throws(typeof(AssertException), delegate { Assert.True(false, "Self build equal check failing"); });
			}

			public void False()
			{
				Assert.False(false, "False is always false");
				Assert.False(1 == 2, "Self build non-equal check");

				Assert.Throws(typeof(AssertException), delegate { Assert.False(true, "Self build non-equal check failing"); });
			}

			public void Between()
			{
			    Assert.Between(1, 0, 2);
				Assert.Between(54.43f, 50, 60);

				Assert.Throws(typeof(AssertException), delegate { Assert.Between(44.43f, 50, 60); });
			}

			public void Null()
			{
				Assert.Null(null);

				string testString = null;
				Assert.Null(testString);

				Assert.Throws(typeof (AssertException), delegate { Assert.Null("Hi"); });
			}

			public void NotNull()
			{
				Assert.NotNull("Hi");

				string testString = "nag nag";
				Assert.NotNull(testString);

				Assert.Throws(typeof (AssertException), delegate { Assert.NotNull(null); });
			}
		}
	}


	/// <summary>
	/// Thrown by every failed assertion; the two-argument constructor lets Throws keep an
	/// unexpected exception as the inner exception.
	/// </summary>
	public class AssertException : Exception
	{
		public AssertException(string setMessage) : base(setMessage)
		{
		}

		public AssertException(string setMessage, Exception setInnerException) : base(setMessage, setInnerException)
		{
		}
	}
}
