using System.Collections.Generic;
using System.Linq;
using Mapbox.VectorTile.Geometry;
using UnityEngine;

/// <summary>
/// Builds the mesh data of map features as plain arrays, so it can run on the tile's loading
/// thread. Feature points are tile coordinates as the vector tile stores them (0 to 4096 from the
/// north-west corner, y pointing south); they are laid on the ground plane (x east, z north) around
/// the tile's centre, where the tile's game object sits, scaled to the tile's RenderSize, so widths
/// and heights are metres. Triangles wind clockwise seen from their front, the engine's front face.
/// </summary>
public static class MeshGenerator
{
    private const float TileExtent = 4096f;

    public class MeshData
    {
        public Vector3[] Positions;
        public Vector3[] Normals;
        public int[] Triangles;
    }

    /// <summary>
    /// A flat strip of quads along the line, lineWidth plus outlineWidth wide. At each point the
    /// strip turns along the bisector of its two segments (mitred, at most twice as wide). At an end
    /// where exactly one other line part ends too (lineEnds), the part beyond counts as the next
    /// segment, so the two strips meet without a gap.
    /// </summary>
    public static MeshData CreateLineMesh(MapTile tile, List<Point2d<int>> points, float lineWidth, float outlineWidth, Dictionary<Point2d<int>, List<Point2d<int>>> lineEnds)
    {
        int count = points.Count;
        float halfWidth = (lineWidth + outlineWidth) * 0.5f;
        MeshData data = new MeshData();
        data.Positions = new Vector3[count * 2];
        data.Normals = new Vector3[count * 2];
        data.Triangles = new int[(count - 1) * 6];

        for (int i = 0; i < count; i++)
        {
            Vector2 point = ToGround(tile, points[i]);
            Vector2 prev = i > 0 ? ToGround(tile, points[i - 1]) : JoinedPoint(tile, points[0], points[1], point, lineEnds);
            Vector2 next = i < count - 1 ? ToGround(tile, points[i + 1]) : JoinedPoint(tile, points[i], points[i - 1], point, lineEnds);

            Vector2 dirIn = (point - prev).normalized;
            Vector2 dirOut = (next - point).normalized;
            Vector2 segment = dirOut == Vector2.zero ? dirIn : dirOut;
            Vector2 dir = (dirIn + dirOut).normalized;
            if (dir == Vector2.zero)
            {
                dir = segment;
            }

            Vector2 side = new Vector2(-dir.y, dir.x);
            float miter = Mathf.Max(0.5f, Vector2.Dot(side, new Vector2(-segment.y, segment.x)));
            Vector2 offset = side * (halfWidth / miter);

            data.Positions[i * 2] = ToVector3(point + offset, 0f);
            data.Positions[i * 2 + 1] = ToVector3(point - offset, 0f);
            data.Normals[i * 2] = Vector3.up;
            data.Normals[i * 2 + 1] = Vector3.up;

            if (i < count - 1)
            {
                int t = i * 6, v = i * 2;
                data.Triangles[t] = v;
                data.Triangles[t + 1] = v + 2;
                data.Triangles[t + 2] = v + 3;
                data.Triangles[t + 3] = v;
                data.Triangles[t + 4] = v + 3;
                data.Triangles[t + 5] = v + 1;
            }
        }

        return data;
    }

    /// <summary>
    /// One mesh per polygon. A ring whose points run clockwise in tile coordinates is an outer
    /// ring and starts a polygon; the anticlockwise rings after it are its holes (vector tile
    /// rules). Holes are bridged into the outer ring, which is then cut into triangles ear by ear.
    /// With extrude the face lies at height and walls run down to the ground along every ring;
    /// otherwise it lies flat on the ground. renderConfig is not needed for the shape.
    /// </summary>
    public static MeshData[] GetTriangulatedMeshes(MapTile tile, List<List<Point2d<int>>> rings, float height, bool extrude, RenderConfig renderConfig)
    {
        List<MeshData> meshes = new List<MeshData>();
        List<Vector2> outer = null;
        List<List<Vector2>> holes = new List<List<Vector2>>();

        foreach (List<Point2d<int>> ring in rings)
        {
            List<Vector2> points = new List<Vector2>(ring.Count);
            foreach (Point2d<int> point in ring)
            {
                points.Add(ToGround(tile, point));
            }
            if (points.Count > 1 && points[0] == points[points.Count - 1])
            {
                points.RemoveAt(points.Count - 1);
            }

            // Seen from above with north up the ground shows the tile as drawn, so outer rings
            // still run clockwise (negative area) and holes anticlockwise.
            float area = SignedArea(points);
            if (area < 0f)
            {
                if (outer != null)
                {
                    meshes.Add(BuildPolygon(outer, holes, extrude ? height : 0f, extrude));
                }
                outer = points;
                holes = new List<List<Vector2>>();
            }
            else if (area > 0f && outer != null)
            {
                holes.Add(points);
            }
        }

        if (outer != null)
        {
            meshes.Add(BuildPolygon(outer, holes, extrude ? height : 0f, extrude));
        }
        return meshes.ToArray();
    }

    private static MeshData BuildPolygon(List<Vector2> outer, List<List<Vector2>> holes, float height, bool extrude)
    {
        List<Vector2> polygon = outer;
        // Right-most holes first, each bridged from its right-most point (Eberly's order), so a
        // bridge finds the outline free of holes not yet merged.
        holes.Sort((a, b) => b.Max(p => p.x).CompareTo(a.Max(p => p.x)));
        for (int i = 0; i < holes.Count; i++)
        {
            polygon = Bridge(polygon, holes[i], holes);
        }

        List<int> triangles = Triangulate(polygon);
        List<Vector3> positions = new List<Vector3>();
        List<Vector3> normals = new List<Vector3>();
        foreach (Vector2 point in polygon)
        {
            positions.Add(ToVector3(point, height));
            normals.Add(Vector3.up);
        }

        if (extrude)
        {
            holes.Add(outer);
            foreach (List<Vector2> ring in holes)
            {
                for (int i = 0; i < ring.Count; i++)
                {
                    Vector2 from = ring[i];
                    Vector2 to = ring[(i + 1) % ring.Count];
                    Vector2 dir = (to - from).normalized;
                    Vector3 normal = new Vector3(-dir.y, 0f, dir.x);
                    int v = positions.Count;
                    positions.Add(ToVector3(from, 0f));
                    positions.Add(ToVector3(to, 0f));
                    positions.Add(ToVector3(to, height));
                    positions.Add(ToVector3(from, height));
                    normals.Add(normal);
                    normals.Add(normal);
                    normals.Add(normal);
                    normals.Add(normal);
                    triangles.AddRange(new int[] { v, v + 1, v + 2, v, v + 2, v + 3 });
                }
            }
        }

        MeshData data = new MeshData();
        data.Positions = positions.ToArray();
        data.Normals = normals.ToArray();
        data.Triangles = triangles.ToArray();
        return data;
    }

    /// <summary>
    /// Joins the hole into the clockwise polygon along a cut from the hole's right-most point to the
    /// nearest polygon point right of it that it can see (so the cut runs clear of the hole; it
    /// crosses no ring; the nearest point at all when none is free); the cut is walked both ways, so
    /// both of its ends appear twice.
    /// </summary>
    private static List<Vector2> Bridge(List<Vector2> polygon, List<Vector2> hole, List<List<Vector2>> holes)
    {
        int m = 0;
        for (int i = 1; i < hole.Count; i++)
        {
            if (hole[i].x > hole[m].x)
            {
                m = i;
            }
        }

        List<int> candidates = Enumerable.Range(0, polygon.Count).OrderBy(i => (polygon[i] - hole[m]).sqrMagnitude).ToList();
        int p = candidates.Where(i => polygon[i].x > hole[m].x && !CrossesRing(hole[m], polygon[i], polygon) && !holes.Any(h => CrossesRing(hole[m], polygon[i], h)))
            .DefaultIfEmpty(candidates[0]).First();

        List<Vector2> merged = new List<Vector2>(polygon.Count + hole.Count + 2);
        merged.AddRange(polygon.GetRange(0, p + 1));
        for (int i = 0; i <= hole.Count; i++)
        {
            merged.Add(hole[(m + i) % hole.Count]);
        }
        merged.AddRange(polygon.GetRange(p, polygon.Count - p));
        return merged;
    }

    private static bool CrossesRing(Vector2 a, Vector2 b, List<Vector2> ring)
    {
        for (int i = 0; i < ring.Count; i++)
        {
            Vector2 c = ring[i];
            Vector2 d = ring[(i + 1) % ring.Count];
            if (Cross(c, d, a) * Cross(c, d, b) < 0f && Cross(a, b, c) * Cross(a, b, d) < 0f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Ear clipping of a clockwise polygon: a convex corner with no other point inside its
    /// triangle is cut off, until one triangle is left. When a whole round finds no ear (broken
    /// data), the current corner is cut anyway so the loop ends.
    /// </summary>
    private static List<int> Triangulate(List<Vector2> polygon)
    {
        List<int> triangles = new List<int>();
        List<int> remaining = Enumerable.Range(0, polygon.Count).ToList();
        int current = 0, misses = 0;
        while (remaining.Count > 3)
        {
            int n = remaining.Count;
            current %= n;
            int a = remaining[(current + n - 1) % n], b = remaining[current], c = remaining[(current + 1) % n];
            if (misses >= n || IsEar(polygon, remaining, a, b, c))
            {
                triangles.AddRange(new int[] { a, b, c });
                remaining.RemoveAt(current);
                misses = 0;
            }
            else
            {
                current++;
                misses++;
            }
        }
        if (remaining.Count == 3)
        {
            triangles.AddRange(remaining);
        }
        return triangles;
    }

    private static bool IsEar(List<Vector2> polygon, List<int> remaining, int a, int b, int c)
    {
        Vector2 pa = polygon[a], pb = polygon[b], pc = polygon[c];
        if (Cross(pa, pb, pc) > 0f)
        {
            return false;
        }
        foreach (int i in remaining)
        {
            Vector2 q = polygon[i];
            if (q != pa && q != pb && q != pc && Cross(pa, pb, q) <= 0f && Cross(pb, pc, q) <= 0f && Cross(pc, pa, q) <= 0f)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Positive when a, b, c turn anticlockwise (x right, y up).
    /// </summary>
    private static float Cross(Vector2 a, Vector2 b, Vector2 c)
    {
        return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
    }

    private static float SignedArea(List<Vector2> ring)
    {
        float area = 0f;
        for (int i = 0; i < ring.Count; i++)
        {
            Vector2 a = ring[i];
            Vector2 b = ring[(i + 1) % ring.Count];
            area += a.x * b.y - b.x * a.y;
        }
        return area * 0.5f;
    }

    /// <summary>
    /// The end of a line, and the next point along the one other part that ends there; the end
    /// itself when it has none or meets several.
    /// </summary>
    private static Vector2 JoinedPoint(MapTile tile, Point2d<int> end, Point2d<int> inner, Vector2 endOnGround, Dictionary<Point2d<int>, List<Point2d<int>>> lineEnds)
    {
        List<Point2d<int>> neighbours;
        if (lineEnds.TryGetValue(end, out neighbours) && neighbours.Count == 2)
        {
            return ToGround(tile, neighbours[0].Equals(inner) ? neighbours[1] : neighbours[0]);
        }
        return endOnGround;
    }

    private static Vector2 ToGround(MapTile tile, Point2d<int> point)
    {
        return new Vector2((point.X / TileExtent - 0.5f) * tile.RenderSize, (0.5f - point.Y / TileExtent) * tile.RenderSize);
    }

    private static Vector3 ToVector3(Vector2 point, float height)
    {
        return new Vector3(point.x, height, point.y);
    }
}
