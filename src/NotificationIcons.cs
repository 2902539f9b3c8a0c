/*
 * Serializable entry tying an INBOX_ITEM_TYPE to two icons, a header sprite and header text
 * colour.
 */
using System;
using UnityEngine;

[Serializable]
public struct NotificationIcons
{
    public INBOX_ITEM_TYPE type;
    public Sprite leftIcon;
    public Sprite rightIcon;
    public Sprite header;
    public Color headerTextColor;
}
