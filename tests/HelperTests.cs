/*
 * Checks the Helper functions on fixed inputs, each test calling one function directly and
 * comparing against worked values within three or four decimals.
 */
using BugAcademy;
using UnityEngine;
using Xunit;

namespace BugAcademy.Tests
{
	/// <summary>Helper's functions that carry a rule: angle wrapping, remainders, divisor guard, length clamp, validity.</summary>
	public class HelperTests : GameTest
	{
		[Fact]
		public void EulerAnglesDifferenceIsWrappedPerAxisToPlusMinus180()
		{
			// Per axis a minus b, then wrapped: 350 - 10 = 340 becomes -20, 10 - 350 = -340
			// becomes 20, and 180 - 0 = 180 becomes -180.
			Vector3 d = Helper.EulerAnglesDifference(new Vector3(350f, 10f, 180f), new Vector3(10f, 350f, 0f));
			Assert.Equal(-20f, d.x, 3);
			Assert.Equal(20f, d.y, 3);
			Assert.Equal(-180f, d.z, 3); // the range is half-open: +180 wraps to -180
			Assert.Equal(-180f, Helper.EulerAnglesDifference(new Vector3(-540f, 0f, 0f), Vector3.zero).x, 3);
		}

		[Fact]
		public void LoopAndRestStayInsideTheHalfOpenRangeForNegativeValues()
		{
			Assert.Equal(-90f, Helper.Loop(270f, -180f, 180f), 3);
			Assert.Equal(-180f, Helper.Loop(180f, -180f, 180f), 3);
			// A negative remainder is lifted by the divisor, so -1 + 5 gives 4.
			Assert.Equal(4f, Helper.Rest(-1f, 5f), 3);
			Assert.Equal(2f, Helper.Rest(7f, 5f), 3);
			Assert.Equal(0f, Helper.Rest(-1e-7f, 5f)); // -1e-7 + 5 rounds to 5, which is not below the divisor
		}

		[Fact]
		public void ModIsNeverNegative()
		{
			// Unlike C#'s % operator, which gives -1 for -1 % 8, the result lies in 0 to 7; -8
			// gives 0, not 8.
			Assert.Equal(7, Helper.Mod(-1, 8));
			Assert.Equal(0, Helper.Mod(-8, 8));
			Assert.Equal(1, Helper.Mod(9, 8));
		}

		[Fact]
		public void No0ReplacesOnlyZero()
		{
			Assert.Equal(1f, Helper.No0(0f));
			Assert.Equal(5f, Helper.No0(0f, 5f));
			Assert.Equal(-0.5f, Helper.No0(-0.5f));
		}

		[Fact]
		public void ClampShortensLongVectorsAndGivesTheSquaredLength()
		{
			float sqr;
			// The 3-4-5 vector is scaled to length 1, giving (0.6, 0.8) and sqr 1; a vector
			// already shorter comes back unchanged, with sqr 0.09 + 0.16 = 0.25.
			Vector3 v = Helper.Clamp(new Vector3(3f, 4f, 0f), 1f, out sqr);
			Assert.Equal(0.6f, v.x, 4);
			Assert.Equal(0.8f, v.y, 4);
			Assert.Equal(1f, sqr, 4);
			v = Helper.Clamp(new Vector3(0.3f, 0.4f, 0f), 1f, out sqr);
			Assert.Equal(new Vector3(0.3f, 0.4f, 0f), v);
			Assert.Equal(0.25f, sqr, 4);
		}

		[Theory]
		[InlineData(1f, -2f, true)]
		[InlineData(float.NaN, 0f, false)]
		[InlineData(0f, float.PositiveInfinity, false)]
		public void VectorIsValidRejectsNaNAndInfinity(float x, float z, bool valid)
		{
			Assert.Equal(valid, Helper.VectorIsValid(new Vector3(x, 0f, z)));
		}
	}
}
