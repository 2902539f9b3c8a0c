using System;
using UnityEngine;

/// <summary>
/// How a kind of point of interest is shown: Label matches the label of the points sent for a
/// tile; the keys are localisation keys for the popup.
/// </summary>
[Serializable]
public class PoiConfig
{
    public string Label;
    public string NameKey;
    public string DescriptionKey;
    public Sprite Icon;
}
