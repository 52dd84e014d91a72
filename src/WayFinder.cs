using UnityEngine;

/// <summary>
/// Field areas enemies move in: area 0 is the middle back of the field, 1 the left and 2 the right
/// side. Each enemy keeps to the area rectNum.
/// </summary>
public class WayFinder : MonoBehaviour
{
	public static EnemyRect[] enemyRect = new EnemyRect[]
	{
		new EnemyRect(-14f, 62f, 14f, 38f),
		new EnemyRect(-34f, 50f, -14f, 20f),
		new EnemyRect(14f, 50f, 34f, 20f),
	};

	public int rectNum;

	/// <summary>
	/// A random point inside this enemy's area.
	/// </summary>
	public Vector3 NextPoint()
	{
		EnemyRect r = enemyRect[rectNum];
		return new Vector3(Random.Range(r.left, r.right), EnemyBase.Y_OFFSET, Random.Range(r.bottom, r.top));
	}
}
