using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One ability status icon in a player's status row (built by AbilityStatusManager). It shows the
/// status image and its count; holding it opens the ability pop-up, releasing closes it.
/// </summary>
public class DuelStatusAbility : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private RawImage _image;
    [SerializeField]
    private Text _countText;

    public uint PlayerID;
    public ushort CreatureID;
    public ushort AbilityID;
    public bool PopupUpper;
    public AbilityIcon Icon;
    /// <summary>
    /// The server's id of this status, by which updates find the icon.
    /// </summary>
    public uint id;

    public void SetImage(Texture texture)
    {
        _image.texture = texture;
    }

    public void SetCount(uint count)
    {
        _countText.text = count.ToString();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        CreatureInfo.ShowAbilityInfo(Icon, PlayerID, CreatureID, AbilityID, PopupUpper, _image.gameObject);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        CreatureInfo.CleanupInfo();
    }
}
