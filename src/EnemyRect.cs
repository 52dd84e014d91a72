/*
 * Holds a flat rectangle's edges and returns its corners and centre at height EnemyBase.Y_OFFSET,
 * with top and bottom used as z.
 */
using UnityEngine;

public class EnemyRect {

    public float left;
    public float top;
    public float right;
    public float bottom;

    public EnemyRect(float l, float t, float r, float b) {
        left = l;
        top = t;
        right = r;
        bottom = b;
    }

    /// <summary>
    /// Corners v0 to v3 go round the rectangle: left-top, right-top, right-bottom, left-bottom.
    /// </summary>
    public Vector3 vec3v0() {
        return new Vector3(left, EnemyBase.Y_OFFSET, top);
    }

    public Vector3 vec3v1() {
        return new Vector3(right, EnemyBase.Y_OFFSET, top);
    }

    public Vector3 vec3v2() {
        return new Vector3(right, EnemyBase.Y_OFFSET, bottom);
    }

    public Vector3 vec3v3() {
        return new Vector3(left, EnemyBase.Y_OFFSET, bottom);
    }

    public Vector3 vec3center() {
        return new Vector3((left + right) / 2, EnemyBase.Y_OFFSET, (top + bottom) / 2);
    }

}
