using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The radar's 3D scene, instantiated from a prefab by the radar page and the radar tutorial step.
/// It holds the map and point-of-interest managers, the player's figure at the world origin, the
/// orbiting camera and one weather effect per WEATHER_TYPS. Unless LoadPosition pins it to a place
/// first, it follows the device: every GPS update moves the world origin to the player and loads
/// the tiles around.
/// </summary>
public class RadarView : SingletonMonobehaviour<RadarView>
{
    [SerializeField]
    private RadarCamera _radarCamera;

    [SerializeField]
    private PopUpBase _player;

    [SerializeField]
    private MapManager _mapManager;

    [SerializeField]
    private PointsOfInterestManager _pointsOfInterestManager;

    /// <summary>
    /// Indexed by WEATHER_TYPS; an entry may be empty.
    /// </summary>
    [SerializeField]
    private GameObject[] _weatherParticles;

    private RadarControl _control;
    private bool _fixedPosition;
    /// <summary>
    /// The provider followed since Start, null while the view is pinned to a place.
    /// </summary>
    private IGPSProvider _gps;
    private bool _weatherActive;

    public RadarCamera RadarCamera
    {
        get { return _radarCamera; }
    }

    /// <summary>
    /// The player's figure; its Visible animation shows and hides it.
    /// </summary>
    public PopUpBase Player
    {
        get { return _player; }
    }

    /// <summary>
    /// The radar data shown: its weather picks the weather effect, its current cell the cell grid.
    /// </summary>
    public RadarControl Control
    {
        set
        {
            if (_control != null)
            {
                _control.EventWeatherChanged -= OnWeatherChanged;
            }
            _control = value;
            _control.EventWeatherChanged += OnWeatherChanged;
            if (_weatherActive)
            {
                ShowWeather(_control.Weather);
            }
        }
    }

    /// <summary>
    /// Runs after the code that instantiated the view, so a LoadPosition made there keeps the view
    /// off the GPS.
    /// </summary>
    private void Start()
    {
        if (!_fixedPosition)
        {
            _gps = RadarManager.gps;
            _gps.EventCoordinatesChanged += OnGpsUpdate;
            LoadCoordinates(RadarManager.PlayerLocation);
        }
    }

    protected override void CleanUp()
    {
        if (_gps != null)
        {
            _gps.EventCoordinatesChanged -= OnGpsUpdate;
        }
        if (_control != null)
        {
            _control.EventWeatherChanged -= OnWeatherChanged;
        }
    }

    /// <summary>
    /// Shows the map around a fixed place instead of the device's position.
    /// </summary>
    public void LoadPosition(float lon, float lat)
    {
        _fixedPosition = true;
        LoadCoordinates(new Coordinates(lon, lat, 0));
    }

    private void OnGpsUpdate(double oldLon, double oldLat, double newLon, double newLat)
    {
        LoadCoordinates(new Coordinates(newLon, newLat, 0));
    }

    private void LoadCoordinates(Coordinates position)
    {
        // A zero position is no fix yet (as RadarManager and GPSMovement treat it).
        if (position.longitude == 0 && position.latitude == 0)
        {
            return;
        }
        _mapManager.OnGpsUpdate(position);
        _pointsOfInterestManager.OnGpsUpdate(position);
    }

    public void LockInput()
    {
        _radarCamera.DisableInput = true;
    }

    public void ReleaseInput()
    {
        _radarCamera.DisableInput = false;
    }

    /// <summary>
    /// Moves the camera's zoom (1 fully in, 0 fully out) to the target within duration seconds.
    /// </summary>
    public IEnumerator StartCameraZoom(float targetZoom, float duration)
    {
        float startZoom = _radarCamera.NormalizedZoom;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            _radarCamera.NormalizedZoom = Mathf.Lerp(startZoom, targetZoom, time / duration);
            yield return null;
        }
        _radarCamera.NormalizedZoom = targetZoom;
    }

    /// <summary>
    /// Starts showing the weather effect, called once the loading screen has gone; from then on it
    /// follows the weather of the radar data.
    /// </summary>
    public void WeatherActivateParticle()
    {
        _weatherActive = true;
        ShowWeather(_control.Weather);
    }

    private void OnWeatherChanged(WEATHER_TYPS oldWeather, WEATHER_TYPS newWeather)
    {
        if (_weatherActive)
        {
            ShowWeather(newWeather);
        }
    }

    private void ShowWeather(WEATHER_TYPS weather)
    {
        for (int i = 0; i < _weatherParticles.Length; i++)
        {
            if (_weatherParticles[i] != null)
            {
                _weatherParticles[i].SetActive(i == (int)weather);
            }
        }
    }

    /// <summary>
    /// The world position of the centre of the radar cell holding the coordinates. The cells form a
    /// grid of the current cell's size, aligned with it.
    /// </summary>
    public Vector3 GetCellPositionForCoordinates(Coordinates coordinates)
    {
        RPC_Data_Bounds cell = _control.CurrentCell;
        double lon = cell.left + (Math.Floor((coordinates.longitude - cell.left) / cell.Width) + 0.5) * cell.Width;
        double lat = cell.bottom + (Math.Floor((coordinates.latitude - cell.bottom) / cell.Height) + 0.5) * cell.Height;
        return Coordinates.LatLonToPosition(lat, lon);
    }
}
