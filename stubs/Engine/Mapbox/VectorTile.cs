// Stand-in for the map plugin's vector tile reader (Mapbox.VectorTile): decodes a vector tile (spec v2, protobuf).
using System;
using System.Collections.Generic;
using Google.Protobuf;
using Mapbox.VectorTile.Geometry;

namespace Mapbox.VectorTile
{
    public class VectorTile
    {
        private readonly List<VectorTileLayer> _layers = new List<VectorTileLayer>();

        public VectorTile(byte[] data)
        {
            var input = new CodedInputStream(data);
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if (WireFormat.GetTagFieldNumber(tag) == 3) _layers.Add(new VectorTileLayer(input.ReadBytes().CreateCodedInput()));
                else input.SkipLastField();
            }
        }

        /// <summary>Null when the tile has no layer of that name.</summary>
        public VectorTileLayer GetLayer(string name) => _layers.Find(l => l.Name == name);

        // A packed (or unpacked) repeated uint32 field.
        internal static void ReadUInts(CodedInputStream input, uint tag, List<uint> into)
        {
            if (WireFormat.GetTagWireType(tag) != WireFormat.WireType.LengthDelimited) { into.Add(input.ReadUInt32()); return; }
            var packed = input.ReadBytes().CreateCodedInput();
            while (!packed.IsAtEnd) into.Add(packed.ReadUInt32());
        }
    }

    public class VectorTileLayer
    {
        private readonly List<VectorTileFeature> _features = new List<VectorTileFeature>();

        public string Name { get; private set; }
        public ulong Extent { get; private set; } = 4096;
        public List<string> Keys { get; } = new List<string>();
        /// <summary>string, float, double, long (int64, uint64 and sint64 values) or bool.</summary>
        public List<object> Values { get; } = new List<object>();

        internal VectorTileLayer(CodedInputStream input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (WireFormat.GetTagFieldNumber(tag))
                {
                    case 1: Name = input.ReadString(); break;
                    case 2: _features.Add(new VectorTileFeature(this, input.ReadBytes().CreateCodedInput())); break;
                    case 3: Keys.Add(input.ReadString()); break;
                    case 4: Values.Add(ReadValue(input.ReadBytes().CreateCodedInput())); break;
                    case 5: Extent = input.ReadUInt32(); break;
                    default: input.SkipLastField(); break;
                }
            }
        }

        public int FeatureCount() => _features.Count;

        public VectorTileFeature GetFeature(int index) => _features[index];

        private static object ReadValue(CodedInputStream input)
        {
            object value = null;
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (WireFormat.GetTagFieldNumber(tag))
                {
                    case 1: value = input.ReadString(); break;
                    case 2: value = input.ReadFloat(); break;
                    case 3: value = input.ReadDouble(); break;
                    case 4: value = input.ReadInt64(); break;
                    case 5: value = (long)input.ReadUInt64(); break;
                    case 6: value = input.ReadSInt64(); break;
                    case 7: value = input.ReadBool(); break;
                    default: input.SkipLastField(); break;
                }
            }
            return value;
        }
    }

    public class VectorTileFeature
    {
        private readonly List<uint> _geometry = new List<uint>();

        public VectorTileLayer Layer { get; }
        public ulong Id { get; private set; }
        public GeomType GeometryType { get; private set; }
        /// <summary>Pairs of indices into Layer.Keys and Layer.Values.</summary>
        public List<int> Tags { get; } = new List<int>();

        internal VectorTileFeature(VectorTileLayer layer, CodedInputStream input)
        {
            Layer = layer;
            var tags = new List<uint>();
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (WireFormat.GetTagFieldNumber(tag))
                {
                    case 1: Id = input.ReadUInt64(); break;
                    case 2: VectorTile.ReadUInts(input, tag, tags); break;
                    case 3: GeometryType = (GeomType)input.ReadEnum(); break;
                    case 4: VectorTile.ReadUInts(input, tag, _geometry); break;
                    default: input.SkipLastField(); break;
                }
            }
            tags.ForEach(t => Tags.Add((int)t));
        }

        /// <summary>Throws when the feature has no value for the key.</summary>
        public object GetValue(string key)
        {
            int keyIndex = Layer.Keys.IndexOf(key);
            for (int i = 0; i + 1 < Tags.Count; i += 2)
                if (Tags[i] == keyIndex) return Layer.Values[Tags[i + 1]];
            throw new KeyNotFoundException("Feature has no value for key '" + key + "'");
        }

        public Dictionary<string, object> GetProperties()
        {
            var properties = new Dictionary<string, object>();
            for (int i = 0; i + 1 < Tags.Count; i += 2) properties[Layer.Keys[Tags[i]]] = Layer.Values[Tags[i + 1]];
            return properties;
        }

        /// <summary>
        /// The geometry in tile coordinates, one list of points per part: each MoveTo starts a part,
        /// LineTo extends it, and ClosePath repeats a polygon ring's first point at its end.
        /// </summary>
        public List<List<Point2d<T>>> Geometry<T>()
        {
            var parts = new List<List<Point2d<T>>>();
            List<Point2d<T>> part = null;
            int x = 0, y = 0;
            for (int i = 0; i < _geometry.Count;)
            {
                uint command = _geometry[i] & 7, count = _geometry[i++] >> 3;
                if (command == 7)
                {
                    if (GeometryType == GeomType.POLYGON && part != null && part.Count > 0) part.Add(part[0]);
                    continue;
                }
                for (uint n = 0; n < count; n++)
                {
                    x += ZigZag(_geometry[i++]);
                    y += ZigZag(_geometry[i++]);
                    if (command == 1) parts.Add(part = new List<Point2d<T>>());
                    part.Add(new Point2d<T>((T)Convert.ChangeType(x, typeof(T)), (T)Convert.ChangeType(y, typeof(T))));
                }
            }
            return parts;
        }

        private static int ZigZag(uint n) => (int)(n >> 1) ^ -(int)(n & 1);
    }
}
