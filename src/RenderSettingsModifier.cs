/*
 * Drives the scene's global ambient light and linear fog from inspector values, placing the fog
 * relative to the radar camera's current distance. Awake records the earlier ambient colour and
 * fog flag and hooks the camera's update event. Update reapplies every setting each frame and
 * again whenever that event fires. OnDestroy writes the two recorded values back and unhooks.
 */
using UnityEngine;

public class RenderSettingsModifier : MonoBehaviour 
{
    [SerializeField] private RadarCamera    _camera;
    [SerializeField] private Color          _ambientColor;
    [SerializeField] private bool           _fogEnabled         = false;
    [SerializeField] private Color          _fogColor;
    [SerializeField] private float          _fogStart;
    [SerializeField] private float          _fogEnd;
    
    private Color                           _initialAmbientColor;
    private bool                            _initialFogEnabled;
    
    private void Awake()
    {
        // Captured before anything is changed so OnDestroy can put them back. Fog mode, colour and
        // distances are not recorded.
        _initialAmbientColor        = RenderSettings.ambientSkyColor;
        _initialFogEnabled          = RenderSettings.fog;
        
        // _camera must be assigned in the inspector before Awake runs, since it is dereferenced
        // here.
        _camera.EventUpdated        += Update;
    }

    private void OnDestroy()
    {
        RenderSettings.ambientSkyColor  = _initialAmbientColor;
        RenderSettings.fog              = _initialFogEnabled;
        
        _camera.EventUpdated        -= Update;
    }
    
    public void Update()
    {

        RenderSettings.ambientSkyColor      = _ambientColor;
        RenderSettings.fog                  = _fogEnabled;
        RenderSettings.fogMode              = FogMode.Linear;
        RenderSettings.fogColor             = _fogColor;
        RenderSettings.fogStartDistance     = _camera.Distance + _fogStart;
        // _fogEnd is a length added past the start, not an absolute distance. With camera Distance
        // 10, _fogStart 2 and _fogEnd 5, the fog runs from 12 to 17.
        RenderSettings.fogEndDistance       = RenderSettings.fogStartDistance + _fogEnd;
    }
}
