/*
 * Helpers that assign a new value through a ref only when it differs from the current one, and
 * return true only when an assignment happened.
 */
using UnityEngine;

namespace UiParticles
{
	internal static class SetPropertyUtility
	{
        public static bool SetColor(ref Color currentValue, Color newValue)
        {
            // Channels are compared with exact float equality, so any tiny difference counts as a
            // change.
            if (
                currentValue.r == newValue.r &&
                currentValue.g == newValue.g &&
                currentValue.b == newValue.b &&
                currentValue.a == newValue.a) return false;

            currentValue = newValue;
            return true;
        }

        public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
		{
            if (currentValue.Equals(newValue)) return false;

			currentValue = newValue;
			return true;
		}

	    public static bool SetClass<T>(ref T currentValue, T newValue) where T : class
	    {
	        // Two nulls count as equal, and Equals is only called on a non-null current value.
	        if ((currentValue == null && newValue == null) || ((currentValue != null) && currentValue.Equals(newValue))) return false;

            currentValue = newValue;
	        return true;
	    }
	}
}
