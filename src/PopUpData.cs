/*
 * Serializable popup entry: an order number, an image, and localization keys for the header and
 * body.
 */
using UnityEngine;

[System.Serializable]
public struct PopUpData
{
    public int orderID;
    public Texture2D image;
    public string locaHeaderKey;
    public string locaBodyKey;

    public PopUpData(int orderID)
    {
        this.orderID = orderID;
        this.image = null;
        this.locaHeaderKey = null;
        this.locaBodyKey = null;
    }
}
