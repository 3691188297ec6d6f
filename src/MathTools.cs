/*
 * Static numeric helpers used across the app: formatting to n decimal places, tolerance
 * comparisons, index searches, a step lookup in a table, and 2D angle and vector math. changen
 * accepts new values of n only from 1 to 10. n drives both the round formats and the
 * isEqualDrawZero threshold, so changing it alters both. Values at or above infinite minus one
 * format as the infinity sign.
 */
using System;
using UnityEngine;

public class MathTools
{
	public static int n = 2;
	public static float zero = 0.000001f;
	public static float infinite = 10000000;

	public static bool changen(int result) {
		if (result < 1 || result > 10) {
			return false;
		} else {
			n = result;
			return true;
		}
	}

	public static string ConvertAscii(int asciiCode)
	{
		System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
		byte[] byteArray = new byte[] { (byte)asciiCode };
		string strCharacter = asciiEncoding.GetString(byteArray);
		return strCharacter;
	}
	/// <summary>
	/// Letters map to their alphabet position in either case: 'A' and 'a' give 1, and 'Z' gives 26.
	/// Any other character gives -1.
	/// </summary>
	public static int ConvertChar(char a) {
		int ascii = a;
		if (ascii > 64 && ascii <= 90) {
			return ascii - 64;
		}
		if (ascii > 96 && ascii <= 122) {
			return ascii - 96;
		}
		return -1;
	}

	public static string round(float number) {
		if (isinfinite (number)) {
			return "∞";
		} else if (isinfinite (-number)) {
			return "-∞";
		} else {
			// With n = 2, 3.14159f formats as "3.14".
			return number.ToString ("f" + n);
		}
	}
	public static string round(double number) {
		if (isinfinite (number)) {
			return "∞";
		} else if (isinfinite (-number)) {
			return "-∞";
		} else {
			return number.ToString ("f" + n);
		}
	}
	public static string roundAbs(double number) {
		number = Math.Abs (number);
		if (isinfinite (number)) {
			return "∞";
		} else {
			return number.ToString ("f" + n);
		}
	}

	public static float sqrtQuadSum (float a, float b) {
		return Mathf.Sqrt (a * a + b * b);
	}

	public static bool isEqualZero (float number) {
		if (Mathf.Abs( number ) < zero) {
			return true;
		} else {
			return false;
		}
	}

	public static bool isEqualDrawZero(float number) {
		// The loop makes decimalPlaces equal to 10^(n+1), so with n = 2 the threshold is 0.001,
		// one digit finer than round shows.
		float decimalPlaces = 10;

		for (int i = 0; i < n; i++) {
			decimalPlaces *= 10;
		}

		if (Mathf.Abs (number) < 1 / decimalPlaces) {
			return true;
		} else {
			return false;
		}
	}
	public static bool isEqualDrawZero(double number) {
		double decimalPlaces = 10;

		for (int i = 0; i < n; i++) {
			decimalPlaces *= 10;
		}

		if (Math.Abs (number) < 1 / decimalPlaces) {
			return true;
		} else {
			return false;
		}
	}
	public static bool isEqualZero(double number) {
		if (Math.Abs( number ) < zero) {
			return true;
		} else {
			return false;
		}
	}

	public static bool isinfinite (float number) {
		if (number >= infinite - 1) {
			return true;
		} else {
			return false;
		}
	}
	public static bool isinfinite (double number) {
		if (number >= infinite - 1) {
			return true;
		} else {
			return false;
		}
	}

	public static int getMinIndexInArray (double[] nums) {
		int index = 0;
		int length = nums.Length;

		for (int i = 1; i < length; i++) {
			// The 0.00001 tolerance lets a later near-equal value take over, so [1.0, 1.000005]
			// returns 1. An empty array returns 0.
			if (nums[i] < nums[index] + 0.00001)
				index = i;
		}

		return index;
	}

	public static int getMaxIndexInArray (double[] nums) {
		int index = 0;
		int length = nums.Length;

		for (int i = 1; i < length; i++) {
			if (nums[i] > nums[index] - 0.00001)
				index = i;
		}

		return index;
	}

	public static bool isContainsInArray (int num, int[] nums) {
		for (int i = 0; i < nums.Length; i++) {
			if (num == nums [i]) {
				return true;
			}
		}
		return false;
	}

	public static bool isEqual (float a, float b) {
		if (Mathf.Abs( a - b ) < 0.0000001f) {
			return true;
		} else {
			return false;
		}
	}
	public static bool isEqual (double a, double b) {
		if (Math.Abs( a - b ) < 0.0000001f) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Rows are (threshold, value) pairs in ascending order, and x picks the row whose next
	/// threshold is at least x. For {{0,5},{10,7},{20,9}}: x = 15 gives 7, x = 25 gives 9 and x =
	/// -3 gives 5. A table with no rows gives 0.
	/// </summary>
	public static float getValueInInterval (double[,] datas, double x) {
		for (int i = 0; i < datas.GetLength (0); i ++) {
			if (i + 1 == datas.GetLength (0)) {
				return (float)datas [i, 1];
			}
			if (x <= datas[i + 1, 0]) {
				return (float)datas [i, 1];
			}
		}
		return 0;
	}

	/// <summary>
	/// An inclusive range test with isEqual tolerance that works whichever of a and b is larger.
	/// </summary>
	public static bool isBetweenTwo (float a, float b, float number) {
		if (a < b) {
			if (number > a || MathTools.isEqual(number, a)) {
				if (number < b || MathTools.isEqual(number, b)) {
					return true;
				}
			}
		} else {
			if (number < a || MathTools.isEqual(number, a)) {
				if (number > b || MathTools.isEqual(number, b)) {
					return true;
				}
			}
		}
		return false;
	}

	public static float transformAngle (float angle) {
		// Converts degrees to radians with a seven-digit pi, so 90 gives about 1.5708.
		return angle / 180 * 3.1415926f;
	}
	public static float InverseTransformAngle (float radian) {
		return radian * 180 / 3.1415926f;
	}

	//角度单位为弧度
	public static Vector2 getUnitVector (float angle) {
		return new Vector2 (Mathf.Cos(angle), Mathf.Sin(angle));
	}

	//angle正为逆时针，负为顺时针
	public static Vector2 rotateVector (Vector2 vect, float angle) {
		// Only the direction of vect is used, so the result is always unit length: (3, 0) rotated
		// by π/2 gives about (0, 1).
		float vrotate = Mathf.Atan2 (vect.y, vect.x);
		float rrotate = vrotate + angle;
		return getUnitVector (rrotate);
	}

	/// <summary>
	/// Returns the unit vector at angle turned 90° counterclockwise.
	/// </summary>
	public static Vector2 getUnitNormalVector (float angle) {
		return new Vector2 (-Mathf.Sin(angle), Mathf.Cos(angle));
	}

	public static float getDistance (Vector2 p1, Vector2 p2) {
		return Mathf.Sqrt ((p1.x - p2.x) * (p1.x - p2.x) + (p1.y - p2.y) * (p1.y - p2.y));
	}

	// between 0 ~ 2PI
	public static float getPositiveAngle (Vector2 point, float x, float y) {
		float angle = Mathf.Atan2 (y - point.y, x - point.x);

		if (angle < 0) {
			angle += 2 * Mathf.PI;
		}
		return angle;
	}

	public static Vector2 getUnitVector(Vector2 p1, Vector2 p2) {
		var x = p2.x - p1.x;
		var y = p2.y - p1.y;

		// Points that coincide within the zero tolerance return Vector2.zero instead of dividing
		// by a near-zero length.
		if(isEqualZero(x) && isEqualZero(y))
			return Vector2.zero;

		var len = Mathf.Sqrt(x * x + y * y);
		return new Vector2(x / len, y / len);
	}
}
