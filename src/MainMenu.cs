/*
 * Slides the main menu in on enable and out on disable: the line moves between y 184 and -184, and
 * the buttons move between 0 and -368.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
    [SerializeField]
    private RectTransform _lineObject;
    [SerializeField]
    private RectTransform _buttonsObject;
	
    private void OnEnable()
    {
        _lineObject.anchoredPosition = new Vector2(0, 184);
        _buttonsObject.anchoredPosition = new Vector2(0, 0);
    }

    private void OnDisable()
    {
        _lineObject.anchoredPosition = new Vector2(0, -184);
        _buttonsObject.anchoredPosition = new Vector2(0, -368);
    }
}
