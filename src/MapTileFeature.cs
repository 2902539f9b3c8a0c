/*
 * Copies each property of a vector tile feature into a serialized list of string pairs so it
 * appears in the Unity inspector; each Init call appends the properties again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mapbox.VectorTile;

public class MapTileFeature : MonoBehaviour 
{
	private VectorTileFeature _data;

	[SerializeField]
	private List<PropertyPair> properties = new List<PropertyPair>();

	public void Init(VectorTileFeature data)
	{
		_data = data;

		var props = data.GetProperties ();
		foreach (var kv in props)
			properties.Add (new PropertyPair () { Property = kv.Key, Value = kv.Value.ToString() });
	}

	[Serializable]
	private class PropertyPair
	{
		public string Property;
		public string Value;
	}
}
