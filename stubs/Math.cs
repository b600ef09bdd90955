// Stand-in for Unity's maths (UnityEngine): vectors, rotations about z, Mathf and Random.
using System;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

// A turn about z only, in degrees.
public struct Quaternion
{
    float angle;

    public static Quaternion identity => new Quaternion();
    /// <summary>
    /// x and y are dropped; Unity's Euler keeps all three axes.
    /// </summary>
    public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = (z % 360 + 360) % 360 };
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
    public Vector3 eulerAngles => new Vector3(0, 0, angle);
    public static Quaternion operator *(Quaternion a, Quaternion b) => Euler(0, 0, a.angle + b.angle);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        float r = q.angle * MathF.PI / 180, cos = MathF.Cos(r), sin = MathF.Sin(r);
        return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
    }
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
}

public static class Random
{
    static System.Random random = new System.Random();
    /// <summary>
    /// Can never return max, unlike Unity's float Range, which includes it.
    /// </summary>
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}
