using UnityEngine;
using System.Globalization;

/// <summary>
/// Small helpers shared by the battle and the menus.
/// </summary>
public static class Common
{
	/// <summary>
	/// Height of the plane the balls move on (a new ball is placed at y = 5.4).
	/// </summary>
	public const float BALL_HEIGHT = 5.4f;

	/// <summary>
	/// Where the ray meets the horizontal plane at ball height.
	/// </summary>
	public static Vector3 RayToWorldPositionOnBallHight(Ray ray)
	{
		float t = (BALL_HEIGHT - ray.origin.y) / ray.direction.y;
		return ray.origin + ray.direction * t;
	}

	/// <summary>
	/// Turn around the y axis from one direction to the other, 0 to 360 degrees.
	/// </summary>
	public static float Angle360(Vector3 from, Vector3 to)
	{
		float angle = (Mathf.Atan2(to.x, to.z) - Mathf.Atan2(from.x, from.z)) * Mathf.Rad2Deg;
		if (angle < 0)
		{
			angle += 360f;
		}
		return angle;
	}

	/// <summary>
	/// Zero-padded number, e.g. (7, 3) gives "007".
	/// </summary>
	public static string CovertIntToString(int value, int digits)
	{
		return value.ToString("D" + digits);
	}

	/// <summary>
	/// Major.minor of iOS from "iPhone OS 8.1.2"; -1 on any other system.
	/// </summary>
	public static float getIOSVersion()
	{
		string os = SystemInfo.operatingSystem;
		if (!os.StartsWith("iPhone OS "))
		{
			return -1f;
		}
		string[] parts = os.Substring(10).Split('.');
		return float.Parse(parts[0] + "." + (parts.Length > 1 ? parts[1] : "0"), CultureInfo.InvariantCulture);
	}
}
