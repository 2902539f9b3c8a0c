/// <summary>
/// A pair of ints, such as a map tile index or a screen size. Equal pairs compare equal, so it can
/// key a dictionary.
/// </summary>
public struct Vector2I
{
    public int x;
    public int y;

    public Vector2I(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public override bool Equals(object obj)
    {
        return obj is Vector2I && this == (Vector2I)obj;
    }

    public override int GetHashCode()
    {
        return x * 397 ^ y;
    }

    public static bool operator ==(Vector2I a, Vector2I b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Vector2I a, Vector2I b)
    {
        return !(a == b);
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
}
