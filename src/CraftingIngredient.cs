/*
 * Holds references to an ingredient slot's icon, check mark and background for other code to set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftingIngredient : MonoBehaviour
{
    public Image icon;
    public Image check;
    public RawImage background;
}
