using UnityEngine;

/// <summary>
/// A 2D point or vector of the scene (screen position, speed, acceleration), kept as a class so
/// that null means "not set".
/// </summary>
public class Point
{
    public Vector2 point;

    public Point()
    {
    }

    public Point(float x, float y)
    {
        point = new Vector2(x, y);
    }

    public Point(Vector2 v)
    {
        point = v;
    }

    public float x
    {
        get { return point.x; }
        set { point.x = value; }
    }

    public float y
    {
        get { return point.y; }
        set { point.y = value; }
    }
}
