/*
 * Map-geometry tests that need no server. Tiles are built inactive through MapTile.Load with no
 * layers, so they carry bounds, size and position but download nothing. The tests check the 3×3
 * tile block around three places, MeshGenerator's triangulation of holed and extruded rings,
 * RadarView's snapping of a position to a cell centre, and that RewardsPage's reroll stays in the
 * loadout rolled before. Coordinates' world origin and the client database instance are static, so
 * each test sets the ones it reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mapbox.VectorTile.Geometry;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the map jobs rest on: the tile maths of Coordinates as MapTile places and bounds its
/// tiles, MeshGenerator's polygons, the radar's cell grid, and the portal's reroll.
/// </summary>
public class MapRuleTests
{
    [Fact]
    public void TheTileChosenForAPlaceHoldsItAndTheTilesAroundLieATileApartOnTheGround()
    {
        // These places lie in both hemispheres and on both sides of the zero meridian, so a sign
        // error in the tile maths shows up.
        foreach ((double lon, double lat) in new[] { (13.4060, 52.5212), (-58.3816, -34.6037), (151.2093, -33.8688) })
        {
            Coordinates place = new Coordinates(lon, lat, 0);
            Coordinates.setWorldOrigin(place);
            List<Vector2> indices = new List<Vector2>();
            // At zoom 16 with a ring of 1, indices receives the 3×3 block of nine tile indices and
            // the centre index is returned; Distinct rules out a repeated tile.
            Vector2 centre = place.adiacentNTiles(16, 1, indices);
            Assert.Equal(9, indices.Distinct().Count());
            MapTile tile = Tile((int)centre.x, (int)centre.y, 16);
            Assert.True(tile.GPSBounds.Contains(lon, lat));
            // Only the centre tile's GPS bounds may contain the place; each of the eight
            // neighbours must miss it.
            Assert.All(indices.Where(i => i != centre), i => Assert.False(Tile((int)i.x, (int)i.y, 16).GPSBounds.Contains(lon, lat)));

            // The player stands at the origin, inside the centre tile; east is +x, south is -z.
            Vector3 middle = tile.Coordinates.convertCoordinateToVector();
            float size = tile.RenderSize;
            Assert.InRange(Math.Abs(middle.x), 0f, size / 2);
            Assert.InRange(Math.Abs(middle.z), 0f, size / 2);
            // Index x+1 lies east, while index y+1 lies south, which is -z in world space; this is
            // why the south check below negates z.
            Vector3 east = Tile((int)centre.x + 1, (int)centre.y, 16).Coordinates.convertCoordinateToVector() - middle;
            Vector3 south = Tile((int)centre.x, (int)centre.y + 1, 16).Coordinates.convertCoordinateToVector() - middle;
            Assert.InRange(east.x / size, 0.99f, 1.01f);
            Assert.InRange(Math.Abs(east.z), 0f, 0.01f);
            Assert.InRange(-south.z / size, 0.99f, 1.01f);
            // The origin lies inside the centre tile, so the tile centre is at most half the
            // tile's diagonal away: √2/2 ≈ 0.707 of its size, rounded up to 0.71.
            Assert.InRange(tile.Coordinates.DistanceFromPoint(place), 0f, size * 0.71f);
        }
    }

    [Fact]
    public void APolygonWithAHoleIsCutIntoUpwardTrianglesCoveringItAndAnExtrudedOneGetsWalls()
    {
        MapTile tile = Tile(35208, 21492, 16);
        // Tile coordinates, y south: outer rings clockwise on the map, holes anticlockwise.
        var square = Ring((0, 0), (4096, 0), (4096, 4096), (0, 4096), (0, 0));
        // Tile units 0..4096 map onto four render units per side, 1024 to a unit. The square
        // covers 16 units², the hole 1, and the ell a 2×2 square minus a 1×1 corner, 3.
        var hole = Ring((1024, 1024), (1024, 2048), (2048, 2048), (2048, 1024), (1024, 1024));
        var ell = Ring((0, 0), (2048, 0), (2048, 1024), (1024, 1024), (1024, 2048), (0, 2048), (0, 0));
        float unit = tile.RenderSize / 4;

        // The hole winds the opposite way to the square, so it is cut out of the square rather
        // than forming its own mesh: two meshes remain, of 15 and 3 units².
        MeshGenerator.MeshData[] meshes = MeshGenerator.GetTriangulatedMeshes(tile, new List<List<Point2d<int>>> { square, hole, ell }, 0f, false, null);
        Assert.Equal(2, meshes.Length);
        Assert.Equal(15f, Area(meshes[0]) / (unit * unit), 3);
        Assert.Equal(3f, Area(meshes[1]) / (unit * unit), 3);
        // The hole's centre at tile point (1536, 1536) lands at x = 1.5 − 2 = −0.5 units and z = 2
        // − 1.5 = +0.5 units, with the tile centre at the mesh origin and tile y pointing south.
        // No triangle's centroid may lie within half a unit of it.
        Vector3 holeCentre = new Vector3(-0.5f * unit, 0f, 0.5f * unit);
        Assert.All(Triangles(meshes[0]), t => Assert.True(((t.a + t.b + t.c) / 3f - holeCentre).magnitude > unit * 0.5f));

        // Extruded to 12 with walls, the six-cornered ell gives 6 roof vertices plus 4 per wall,
        // 30 in all. It also gives 6 − 2 = 4 roof triangles plus 2 per wall, 16 in all. The roof
        // vertices come first, all at height 12.
        MeshGenerator.MeshData building = MeshGenerator.GetTriangulatedMeshes(tile, new List<List<Point2d<int>>> { ell }, 12f, true, null)[0];
        Assert.Equal(6 + 6 * 4, building.Positions.Length);
        Assert.Equal(4 + 6 * 2, building.Triangles.Length / 3);
        Assert.All(building.Positions.Take(6), p => Assert.Equal(12f, p.y));
    }

    [Fact]
    public void ARadarEventIsHighlightedInTheMiddleOfItsCellOnTheCurrentCellsGrid()
    {
        Coordinates.setWorldOrigin(new Coordinates(13.4060, 52.5212, 0));
        GameObject go = new GameObject("view");
        // Added to an inactive object, RadarView does not run its Awake; the test needs only the
        // control and its current cell.
        go.SetActive(false);
        RadarView view = go.AddComponent<RadarView>();
        // The current cell spans 13.404–13.408 in longitude (0.004°) and 52.52–52.5225 in latitude
        // (0.0025°), so its centre is at 13.406, 52.52125.
        view.Control = new RadarControl(new RadarModel()) { CurrentCell = new RPC_Data_Bounds { left = 13.404, bottom = 52.52, right = 13.408, top = 52.5225 } };
        Vector3 inside = view.GetCellPositionForCoordinates(new Coordinates(13.4079, 52.5201, 0));
        // This point lies east of 13.408 and south of 52.52, so it falls one cell east and one
        // cell south, centred at 13.410, 52.51875. LatLonToPosition takes latitude first.
        Vector3 southEast = view.GetCellPositionForCoordinates(new Coordinates(13.4091, 52.5196, 0));
        Assert.InRange((inside - Coordinates.LatLonToPosition(52.52125, 13.406)).magnitude, 0f, 0.01f);
        Assert.InRange((southEast - Coordinates.LatLonToPosition(52.51875, 13.410)).magnitude, 0f, 0.01f);
    }

    /// <summary>
    /// A map tile as MapManager loads one, here without a download (its object is inactive).
    /// </summary>
    private static MapTile Tile(int x, int y, int zoom)
    {
        GameObject go = new GameObject(x + "/" + y);
        go.SetActive(false);
        MapTile tile = go.AddComponent<MapTile>();
        // No layers, empty strings and an empty tile dictionary are enough to give the tile its
        // bounds, size and position.
        tile.Load(new Vector2I(x, y), zoom, new LayerConfig[0], "", "", new Dictionary<long, MapTile>());
        return tile;
    }

    private static List<Point2d<int>> Ring(params (int x, int y)[] points)
    {
        return points.Select(p => new Point2d<int>(p.x, p.y)).ToList();
    }

    private static IEnumerable<(Vector3 a, Vector3 b, Vector3 c)> Triangles(MeshGenerator.MeshData mesh)
    {
        // Triangles holds three indices into Positions for each triangle.
        for (int i = 0; i < mesh.Triangles.Length; i += 3)
        {
            yield return (mesh.Positions[mesh.Triangles[i]], mesh.Positions[mesh.Triangles[i + 1]], mesh.Positions[mesh.Triangles[i + 2]]);
        }
    }

    /// <summary>
    /// The ground area of the mesh's triangles; each must wind clockwise seen from above (its front
    /// face up).
    /// </summary>
    private static float Area(MeshGenerator.MeshData mesh)
    {
        float area = 0f;
        foreach ((Vector3 a, Vector3 b, Vector3 c) in Triangles(mesh))
        {
            // This is the y part of (b − a) × (c − a) in the x–z plane. It is negative for a
            // clockwise winding seen from above, and half its magnitude is the triangle's area.
            float cross = (b.x - a.x) * (c.z - a.z) - (b.z - a.z) * (c.x - a.x);
            Assert.True(cross < 0f, "a triangle faces down");
            area -= cross / 2f;
        }
        return area;
    }
    /// <summary>
    /// Loadout 1 holds the rolls 1-3, loadout 2 the rolls 4-5. After a first roll in loadout 2, a reroll
    /// (a new roll of 1-4, efficiency 100 %, no bonus) stays there, the roll of 3 at its border too.
    /// </summary>
    [Fact]
    public void APortalRerollNeverGivesALoadoutBelowTheOneRolledBefore()
    {
        RPC_LS_ClientDatabaseInit.instance = new RPC_LS_ClientDatabaseInit();
        RPC_LS_ClientDatabaseInit.instance.playerData.mEfficency = 10000;
        var booster = new RPC_DATA_Minigame_Booster();
        // Loadout 1 holds an item of value 1 and weight 3, loadout 2 one of value 2 and weight 2,
        // so typeValue tells which loadout was rolled.
        booster.mLoadouts[1] = new List<RPC_DATA_MinigameRewardItem> { Item(1, 3) };
        booster.mLoadouts[2] = new List<RPC_DATA_MinigameRewardItem> { Item(2, 2) };
        // SetMinigameReward is private and static, so the test reaches it by reflection.
        MethodInfo reroll = typeof(RewardsPage).GetMethod("SetMinigameReward", BindingFlags.NonPublic | BindingFlags.Static);
        int rerolls = 0;
        // The loop makes up to 1000 first rolls and stops after 40 of them land in loadout 2. The
        // final assert fails if fewer than 40 land there.
        for (int i = 0; i < 1000 && rerolls < 40; i++)
        {
            RewardsPage.SetRewardByBooster(booster, false);
            if (RewardsPage.RewardData[0].typeValue == 2)
            {
                RewardsPage.RerollCount = 1;
                reroll.Invoke(null, null);
                Assert.Equal(2, RewardsPage.RewardData[0].typeValue);
                rerolls++;
            }
        }
        Assert.Equal(40, rerolls);
    }

    private static RPC_DATA_MinigameRewardItem Item(int value, int weight)
    {
        var b = new RPC_Builder();
        // Writes the reward type, the value and, last, the weight into the stream; a builder in
        // READ state then parses it back into an item.
        b.Write_UINT1((byte)REWARD_TYPE.REWARD_TYPE_CURRENCY); b.Write_UINT2(1); b.Write_UINT2((ushort)value); b.Write_UINT2(0); b.Write_UINT4(0);
        b.Write_UINT2(1); b.Write_UINT2(1); b.Write_UINT1((byte)weight);
        return new RPC_DATA_MinigameRewardItem(new RPC_Builder(b.GetStream(), b.GetStream().Length, RPC_BUILDER_STATE.READ));
    }
}
