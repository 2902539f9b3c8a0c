/*
 * While the object is enabled, shows a randomly picked localized string from a list and switches
 * every _toggleSpeed seconds. With two or more entries, it never shows the same entry twice in a
 * row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextToggler : MonoBehaviour
{
    [SerializeField]
    private Text _text;

    [SerializeField]
    [Range(0f, 10f)]
    private float _toggleSpeed;

    [SerializeField]
    private List<string> _texts = new List<string>();

    private int _lastIndex = -1;

    private void OnEnable()
    {
        InvokeRepeating("ToggleText", 0f, _toggleSpeed);
    }

    private void OnDisable()
    {
        CancelInvoke("ToggleText");
    }

    private void ToggleText()
    {
        var index = Random.Range(0, _texts.Count);
        // With two entries and a last index of 0, this loops until it draws 1, so the two texts
        // alternate.
        while (index == _lastIndex && _texts.Count > 1)
        {
            index = Random.Range(0, _texts.Count);

        }
        _lastIndex = index;
        _text.text = Localization.Get(_texts[index]);
    }
}
