/// <summary>
/// A pair of doubles; Coordinates.TileToWorldPos returns longitude in x and latitude in y.
/// </summary>
public struct Vector2Double
{
    public double x;
    public double y;

    public Vector2Double(double x, double y)
    {
        this.x = x;
        this.y = y;
    }
}
