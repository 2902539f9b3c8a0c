/*
 * Represents one selectable point on the slider. A click shows the active texture and, unless the
 * element is already selected, raises the static eventSelectColorButton with its id. The
 * isSelected setter picks the active or inactive texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderElement : MonoBehaviour {
    [SerializeField]
    private int _id;
    [SerializeField]
    private RawImage _background;
    public Texture2D activeTex;
    public Texture2D inactiveTex;

    public void OnClickColorButton()
    {
        _background.texture = activeTex;
        if (!_isSelected)
            eventSelectColorButton(_id);
    }

    private bool _isSelected;
    public bool isSelected
    {
        get { return _isSelected; }
        set { _isSelected = value; if (_isSelected) { _background.texture = activeTex; } else { _background.texture = inactiveTex; } }
    }
    public int id { get { return _id; } }

    public delegate void SelectColorButtonDelegate(int id);
    /// <summary>
    /// Starts with an empty delegate so that raising it with no subscribers does not throw.
    /// </summary>
    public static event SelectColorButtonDelegate eventSelectColorButton = delegate (int id) { };
}
