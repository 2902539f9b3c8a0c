/*
 * Swaps a button's image between a normal sprite and a selected sprite as its Selected flag is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeasonButton : MonoBehaviour
{
    [SerializeField]
    private Image _image;

    [SerializeField]
    private Sprite _normalSprite;

    [SerializeField]
    private Sprite _selectedSprite;

    private bool _selected;

    public bool Selected
    {
        get
        {
            return _selected;
        }

        // The sprite changes only through this setter, so the image follows each assignment.
        set
        {
            _selected = value;
            if (_selected)
            {
                _image.sprite = _selectedSprite;
            }
            else
            {
                _image.sprite = _normalSprite;
            }
        }
    }
}
