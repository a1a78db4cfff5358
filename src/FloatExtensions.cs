/*
 * Small float and angle helpers: fractional part, tolerant comparison, clamped arithmetic, and
 * wrapping of angles in degrees.
 */
using UnityEngine;

public static class FloatExtensions {

	public static float Fraction(this float f)
	{
		//Check for Infinity
		if (f > 9e+18f || f < -9e+18f)
		{
			return 0;
		}

		return f - (long)f;
	}

    /// <summary>
    /// Approximately means approximately ;)
    /// </summary>
	static public bool Approximately(this float value, float other)
    {
        return Mathf.Abs(value - other) < 0.00001f;
    }

    static public float SubtractToMinimum(this float value, float toSubtract, float minimum)
    {
        return Mathf.Max(value - toSubtract, minimum);
    }

    static public float AddToMaximum(this float value, float toAdd, float maximum)
    {
        return Mathf.Min(value + toAdd, maximum);
    }

    static public float AddWithinRange(this float value, float toAdd, float minimum, float maximum)
    {
        return Mathf.Max(Mathf.Min(value + toAdd, maximum), minimum);
    }

    static public float ToAngle(this Vector2 value)
    {
        return Mathf.Atan2(value.y, value.x) / Mathf.PI * 180;
    }

    static public float GetAngleDifference(this float value, float other)
    {
        // Gives the signed turn from other to value in degrees; 350 and 10 give -20.
        return (((value.NormalizeAngle() - other.NormalizeAngle()).NormalizeAngle() + 180) % 360) - 180;
    }

    static public float NormalizeAngle(this float value)
    {
        // Maps any angle in degrees into -180..180 through sine and cosine.
        return Mathf.Atan2(Mathf.Sin(value / 180 * Mathf.PI), Mathf.Cos(value / 180 * Mathf.PI)) * 180 / Mathf.PI;
    }

    static public float Pulse(float frequency, float min, float max, float t)
    {
        return (Mathf.Sin(frequency * t * Mathf.PI * 2) + 1) * 0.5f * (max - min) + min;
    }

	public static float ClampAngle(float angle, float min, float max) {
		// A single 360 step is applied on each side before clamping to min..max.
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);
	}
}
