using UnityEngine;

/// <summary>
/// Cubic Bezier curve from a start point through two control points to an end point.
/// </summary>
public class Bezier
{
	private Vector3 p0;
	private Vector3 p1;
	private Vector3 p2;
	private Vector3 p3;

	public void CreatePath(Vector3 start, Vector3 control1, Vector3 control2, Vector3 end)
	{
		p0 = start;
		p1 = control1;
		p2 = control2;
		p3 = end;
	}

	/// <summary>
	/// Point at t (0 = start, 1 = end); t past 1 keeps following the curve's polynomial.
	/// </summary>
	public Vector3 BezierPathCalculation(float t)
	{
		float u = 1f - t;
		return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
	}
}
