/*
 * Fills one reward slot: Init writes the Elo threshold and portal sprite, shows or hides the
 * decoration, and marks a reached slot with the check mark and the reached background.
 */
using UnityEngine;
using UnityEngine.UI;

public class EloRewardViewHolder : MonoBehaviour
{
    [SerializeField] private Image _backgroundReference;
    [SerializeField] private Sprite _reachedBackground;
    [SerializeField] private Image _checker;
    [SerializeField] private Image _portalRefernce;
    [SerializeField] private Image _decorationReference;
    [SerializeField] private Text _elo;

    public void Init(
        uint elo,
        Sprite portalImage,
        Sprite decoration,
        bool reached)
    {

        _elo.text = elo.ToString();
        _portalRefernce.sprite = portalImage;
        _decorationReference.sprite = decoration;
        _decorationReference.SetNativeSize();

        // A null decoration hides the decoration object, and Init only ever deactivates it here.
        if(decoration == null)
        {
            _decorationReference.gameObject.SetActive(false);
        }

        if (reached)
        {
            _checker.gameObject.SetActive(true);
            _backgroundReference.sprite = _reachedBackground;
        }
        else
        {
            // An unreached slot only hides the check mark; the background keeps whatever sprite it
            // already had.
            _checker.gameObject.SetActive(false);
        }
    }
}
