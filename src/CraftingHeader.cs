/*
 * Write-only property that swaps the sprite shown by a serialized background Image.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CraftingHeader : MonoBehaviour {

    [SerializeField]
    private Image _background;

    public Sprite Background {
        set {
            _background.sprite = value;
        }
    }
}
