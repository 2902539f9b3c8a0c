// Stand-in for the game's servers: the map tiles and points of interest served over http, from the data file's map.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Google.Protobuf;

namespace StandInServer
{
    /// <summary>
    /// The "map" of the data file's "world" section: per layer its features, each with properties and
    /// either a line or polygon rings (the first one outer, the others its holes) of [lon, lat]
    /// points; and the points of interest, each with a label and a place.
    /// </summary>
    public static class WorldMap
    {
        private const int Extent = 4096, Buffer = 64;

        private static JsonNode Map { get { return GameData.Data["world"]["map"]; } }

        /// <summary>
        /// A vector tile (spec 2, protobuf) of tile x, y at the zoom: one layer a layer of the map with
        /// the features whose box meets the tile, in tile coordinates (0 to 4096 from the tile's
        /// north-west corner, y south; a feature reaching out of the tile goes on beyond the edge),
        /// outer rings clockwise and holes anticlockwise as the spec has them.
        /// </summary>
        public static byte[] Tile(int zoom, int x, int y)
        {
            return Message(tile =>
            {
                foreach (KeyValuePair<string, JsonNode> layer in Map["layers"].AsObject())
                {
                    List<string> keys = new List<string>();
                    List<JsonNode> values = new List<JsonNode>();
                    List<byte[]> features = new List<byte[]>();
                    foreach (JsonNode feature in layer.Value.AsArray())
                    {
                        bool line = feature["line"] != null;
                        List<List<(int X, int Y)>> parts = (line ? new JsonArray(feature["line"].DeepClone()) : feature["rings"].AsArray())
                            .Select(part => part.AsArray().Select(p => ToTile((double)p[0], (double)p[1], zoom, x, y)).ToList()).ToList();
                        if (!parts[0].Any(p => p.X >= -Buffer) || !parts[0].Any(p => p.X <= Extent + Buffer) || !parts[0].Any(p => p.Y >= -Buffer) || !parts[0].Any(p => p.Y <= Extent + Buffer))
                            continue;
                        List<uint> tags = new List<uint>();
                        foreach (KeyValuePair<string, JsonNode> property in feature["properties"].AsObject())
                        {
                            if (!keys.Contains(property.Key))
                                keys.Add(property.Key);
                            int value = values.FindIndex(v => JsonNode.DeepEquals(v, property.Value));
                            if (value < 0)
                                values.Add(property.Value);
                            tags.Add((uint)keys.IndexOf(property.Key));
                            tags.Add((uint)(value < 0 ? values.Count - 1 : value));
                        }
                        features.Add(Message(f =>
                        {
                            f.WriteTag(1, WireFormat.WireType.Varint);
                            f.WriteUInt64((ulong)features.Count + 1);
                            Packed(f, 2, tags);
                            f.WriteTag(3, WireFormat.WireType.Varint);
                            f.WriteEnum(line ? 2 : 3);
                            Packed(f, 4, Geometry(parts, !line));
                        }));
                    }
                    if (features.Count == 0)
                        continue;
                    Bytes(tile, 3, Message(l =>
                    {
                        l.WriteTag(15, WireFormat.WireType.Varint);
                        l.WriteUInt32(2);
                        l.WriteTag(1, WireFormat.WireType.LengthDelimited);
                        l.WriteString(layer.Key);
                        features.ForEach(f => Bytes(l, 2, f));
                        keys.ForEach(k =>
                        {
                            l.WriteTag(3, WireFormat.WireType.LengthDelimited);
                            l.WriteString(k);
                        });
                        values.ForEach(v => Bytes(l, 4, Message(m =>
                        {
                            if (v.GetValueKind() == System.Text.Json.JsonValueKind.String)
                            {
                                m.WriteTag(1, WireFormat.WireType.LengthDelimited);
                                m.WriteString((string)v);
                            }
                            else if ((double)v == Math.Floor((double)v))
                            {
                                m.WriteTag(4, WireFormat.WireType.Varint);
                                m.WriteInt64((long)(double)v);
                            }
                            else
                            {
                                m.WriteTag(3, WireFormat.WireType.Fixed64);
                                m.WriteDouble((double)v);
                            }
                        })));
                        l.WriteTag(5, WireFormat.WireType.Varint);
                        l.WriteUInt32(Extent);
                    }));
                }
            });
        }

        /// <summary>
        /// The points of interest in tile x, y at the zoom, as the JSON array the client reads:
        /// [{ "label", "lon", "lat" }].
        /// </summary>
        public static string Pois(int zoom, int x, int y)
        {
            JsonArray pois = new JsonArray();
            foreach (JsonNode poi in Map["pois"].AsArray())
            {
                (int X, int Y) p = ToTile((double)poi["lon"], (double)poi["lat"], zoom, x, y);
                if (p.X >= 0 && p.X < Extent && p.Y >= 0 && p.Y < Extent)
                    pois.Add(poi.DeepClone());
            }
            return pois.ToJsonString();
        }

        /// <summary>
        /// Web Mercator: the place's tile coordinates relative to the north-west corner of tile x, y.
        /// </summary>
        private static (int X, int Y) ToTile(double lon, double lat, int zoom, int x, int y)
        {
            double n = Math.Pow(2, zoom), latRad = lat * Math.PI / 180;
            double tx = (lon + 180) / 360 * n, ty = (1 - Math.Log(Math.Tan(latRad) + 1 / Math.Cos(latRad)) / Math.PI) / 2 * n;
            return ((int)Math.Round((tx - x) * Extent), (int)Math.Round((ty - y) * Extent));
        }

        /// <summary>
        /// The spec's commands: per part a MoveTo, a LineTo of the other points and, for a ring, a
        /// ClosePath; parameters are zigzag deltas from the point before.
        /// </summary>
        private static List<uint> Geometry(List<List<(int X, int Y)>> parts, bool rings)
        {
            List<uint> g = new List<uint>();
            int cx = 0, cy = 0;
            for (int i = 0; i < parts.Count; i++)
            {
                List<(int X, int Y)> part = parts[i];
                if (rings)
                {
                    if (part[0] == part[part.Count - 1])
                        part.RemoveAt(part.Count - 1);
                    long area = 0;
                    for (int k = 0; k < part.Count; k++)
                        area += (long)part[k].X * part[(k + 1) % part.Count].Y - (long)part[(k + 1) % part.Count].X * part[k].Y;
                    if ((area > 0) != (i == 0))
                        part.Reverse();
                }
                for (int k = 0; k < part.Count; k++)
                {
                    if (k < 2)
                        g.Add(k == 0 ? 9u : (uint)(2 | (part.Count - 1) << 3));
                    g.Add(ZigZag(part[k].X - cx));
                    g.Add(ZigZag(part[k].Y - cy));
                    cx = part[k].X;
                    cy = part[k].Y;
                }
                if (rings)
                    g.Add(15);
            }
            return g;
        }

        private static uint ZigZag(int n)
        {
            return (uint)((n << 1) ^ (n >> 31));
        }

        private static byte[] Message(Action<CodedOutputStream> write)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                CodedOutputStream output = new CodedOutputStream(stream);
                write(output);
                output.Flush();
                return stream.ToArray();
            }
        }

        private static void Bytes(CodedOutputStream output, int field, byte[] bytes)
        {
            output.WriteTag(field, WireFormat.WireType.LengthDelimited);
            output.WriteBytes(ByteString.CopyFrom(bytes));
        }

        private static void Packed(CodedOutputStream output, int field, List<uint> values)
        {
            Bytes(output, field, Message(m => values.ForEach(m.WriteUInt32)));
        }
    }
}
