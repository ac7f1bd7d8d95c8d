using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// Small math and vector functions shared by the game's behaviours.
	/// </summary>
	public static class Helper
	{
		/// <summary>
		/// Random vector with every axis in [-1, 1].
		/// </summary>
		public static Vector3 RandomVector()
		{
			return RandomVector(Vector3.one);
		}

		/// <summary>
		/// Random vector with every axis in [-range, range] of that axis.
		/// </summary>
		public static Vector3 RandomVector(Vector3 range)
		{
			return RandomVector(-range, range);
		}

		/// <summary>
		/// Random vector with every axis between min and max of that axis; Vector3Int arguments
		/// convert implicitly.
		/// </summary>
		public static Vector3 RandomVector(Vector3 min, Vector3 max)
		{
			return new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z));
		}

		/// <summary>
		/// Sine ease-out on 0..1: fast at the start, flat near 1.
		/// </summary>
		public static float EaseSineOut(float t)
		{
			return Mathf.Sin(t * Mathf.PI / 2f);
		}

		public static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
		}

		/// <summary>
		/// Shortens v to maxLength when it is longer; direction is kept.
		/// </summary>
		public static Vector3 Clamp(Vector3 v, float maxLength)
		{
			float sqrMagnitude;
			return Clamp(v, maxLength, out sqrMagnitude);
		}

		/// <summary>
		/// Same as Clamp, and gives the squared length of the result (at most maxLength squared).
		/// </summary>
		public static Vector3 Clamp(Vector3 v, float maxLength, out float sqrMagnitude)
		{
			sqrMagnitude = v.sqrMagnitude;
			if (sqrMagnitude > maxLength * maxLength)
			{
				v = v * (maxLength / Mathf.Sqrt(sqrMagnitude));
				sqrMagnitude = maxLength * maxLength;
			}
			return v;
		}

		/// <summary>
		/// False when any axis is NaN or infinite.
		/// </summary>
		public static bool VectorIsValid(Vector3 v)
		{
			return float.IsFinite(v.x) && float.IsFinite(v.y) && float.IsFinite(v.z);
		}

		/// <summary>
		/// Per-axis difference a - b in degrees, wrapped to [-180, 180), so 350 and 10 differ by -20.
		/// </summary>
		public static Vector3 EulerAnglesDifference(Vector3 a, Vector3 b)
		{
			return new Vector3(Loop(a.x - b.x, -180f, 180f), Loop(a.y - b.y, -180f, 180f), Loop(a.z - b.z, -180f, 180f));
		}

		/// <summary>
		/// Wraps value into [min, max); 270 in -180..180 gives -90.
		/// </summary>
		public static float Loop(float value, float min, float max)
		{
			return min + Rest(value - min, max - min);
		}

		/// <summary>
		/// Floating remainder in [0, divisor), also for negative values: Rest(-1, 5) is 4.
		/// </summary>
		public static float Rest(float value, float divisor)
		{
			float rest = Mathf.Repeat(value, divisor);
			return rest >= divisor ? 0f : rest;
		}

		/// <summary>
		/// Integer modulo in [0, divisor), also for negative values: Mod(-1, 8) is 7.
		/// </summary>
		public static int Mod(int value, int divisor)
		{
			int rest = value % divisor;
			return rest < 0 ? rest + divisor : rest;
		}

		/// <summary>
		/// Divisor guard: a zero value becomes 1.
		/// </summary>
		public static float No0(float value)
		{
			return No0(value, 1f);
		}

		public static float No0(float value, float replacement)
		{
			return value != 0 ? value : replacement;
		}

		/// <summary>
		/// Length of v (not squared), so distances compare linearly with a range.
		/// </summary>
		public static float LinearMagnitude(Vector3 v)
		{
			return v.magnitude;
		}

		/// <summary>
		/// Mathf.SmoothDamp on each channel, alpha included.
		/// </summary>
		public static Color SmoothDampColor(Color current, Color target, ref Color currentVelocity, float smoothTime)
		{
			float r = currentVelocity.r, g = currentVelocity.g, b = currentVelocity.b, a = currentVelocity.a;
			Color color = new Color(
				Mathf.SmoothDamp(current.r, target.r, ref r, smoothTime),
				Mathf.SmoothDamp(current.g, target.g, ref g, smoothTime),
				Mathf.SmoothDamp(current.b, target.b, ref b, smoothTime),
				Mathf.SmoothDamp(current.a, target.a, ref a, smoothTime));
			currentVelocity = new Color(r, g, b, a);
			return color;
		}
	}
}
