/*
 * Static math helpers: sine and cosine that take degrees, and a clamped linear remap from one
 * range to another.
 */
using UnityEngine;

public class MathUtils {
	//----------------------------------------------------------------
	public static float CosEx( float Deg ){
		return Mathf.Cos( Mathf.Deg2Rad * Deg );
	}

	public static float SinEx( float Deg ){
		return Mathf.Sin( Mathf.Deg2Rad * Deg );
	}

	//----------------------------------------------------------------
	public static float Map( float num, float min1, float max1, float min2, float max2 ){
		if( num < min1 ){
			return min2;
		}else if( num > max1 ){
			return max2;
		}
		// Example: Map(5, 0, 10, 100, 200) gives ratio 0.5 and returns 150. Inputs below min1 or
		// above max1 return min2 or max2.
		float ratio_0_to_1 = ( num - min1 ) / ( max1 - min1 );
		float ret = ratio_0_to_1 * ( max2 - min2 ) + min2;
		return ret;
	}
}
