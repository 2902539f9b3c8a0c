/*
 * Holds inspector-set pairs of text and background colors for shop parts. Serializable lets each
 * PartColors appear in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class PartColors
{
    public Color textColor;

    public Color backgroundColor;
}

public class ShopPartColorsHolder : MonoBehaviour
{
    public PartColors blackOnOrange;

    public PartColors purpleOnBlack;

    public PartColors hardCurrencyNormalColors;
    public PartColors hardCurrencyHighlightedColors;
}
