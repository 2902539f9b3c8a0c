/*
 * Holds a named point whose x value is read as longitude and y value as latitude; the
 * parameterless constructor starts with an empty name at position 0, 0.
 */
using UnityEngine;

public class DEV_GeoPosition
{
	private string _name;

	private double _xAsLon;
	private double _yAsLat;
	
	public DEV_GeoPosition ()
    {
		_name	= string.Empty;
		_xAsLon	= 0.0f;
		_yAsLat	= 0.0f;
	}
	
	public DEV_GeoPosition (string name, double xAsLon, double yAsLat)
    {
		_name	= name;
		_xAsLon	= xAsLon;
		_yAsLat	= yAsLat;
	}

	public string Name {
		get {
			return _name;
		}
		set {
			_name = value;
		}
	}
	
	public double xAsLon {
		get { return _xAsLon;	}
		set { _xAsLon = value;	}
	}
	
	public double yAsLat {
		get { return _yAsLat;	}
		set { _yAsLat = value;	}
	}
}
