// Stand-in for the map plugin's vector tile geometry types (Mapbox.VectorTile.Geometry).
using System;
using System.Collections.Generic;

namespace Mapbox.VectorTile.Geometry
{
    public enum GeomType { UNKNOWN = 0, POINT = 1, LINESTRING = 2, POLYGON = 3 }

    /// <summary>A point in tile coordinates; equal points are equal dictionary keys.</summary>
    public struct Point2d<T> : IEquatable<Point2d<T>>
    {
        public T X;
        public T Y;

        public Point2d(T x, T y) { X = x; Y = y; }

        public bool Equals(Point2d<T> other) => EqualityComparer<T>.Default.Equals(X, other.X) && EqualityComparer<T>.Default.Equals(Y, other.Y);
        public override bool Equals(object obj) => obj is Point2d<T> p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public override string ToString() => "(" + X + ", " + Y + ")";
    }
}
