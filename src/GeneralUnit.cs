using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Anything on the duel board that the duel server names by a GUID: the creatures (Champion,
/// Minion, Monster) and the board slots, which carry this component itself (decks 1 and 2, hands 3
/// and 4, graveyards 5 and 6, the board 7, activation positions 8 and 9, see FIELD_ELEMENTS and
/// CreatureManager). Setting generalUnitID registers the unit under that GUID, so GetGeneralUnit
/// finds it; a destroyed unit leaves the registry. While DuelInputManager offers targets, the
/// unit's button is interactable only if the unit is one of them, and a click hands the GUID to
/// DuelInputManager.selectTarget.
/// </summary>
public class GeneralUnit : MonoBehaviour
{
    private static Dictionary<int, GeneralUnit> _units = new Dictionary<int, GeneralUnit>();

    private int _generalUnitID;

    /// <summary>
    /// Returns null when no unit holds the GUID; logMissing reports that as an error, for callers
    /// that expect the unit to exist.
    /// </summary>
    public static GeneralUnit GetGeneralUnit(int guid, bool logMissing = false)
    {
        GeneralUnit unit;
        if (_units.TryGetValue(guid, out unit) && unit != null)
        {
            return unit;
        }
        if (logMissing)
        {
            Debug.LogError("No GeneralUnit with GUID " + guid);
        }
        return null;
    }

    /// <summary>
    /// A later unit set to the same GUID replaces the earlier one in the registry.
    /// </summary>
    public int generalUnitID
    {
        get { return _generalUnitID; }
        set
        {
            Unregister();
            _generalUnitID = value;
            _units[value] = this;
        }
    }

    /// <summary>
    /// The object that is moved and shown for this unit; a slot is its own visualization.
    /// </summary>
    public virtual GameObject visualization
    {
        get { return gameObject; }
    }

    protected virtual void Awake()
    {
        DuelInputManager.InputRequestDelegate += OnInputRequest;
        DuelInputManager.SelectRequestDelegate += OnSelectRequest;
        DuelInputManager.PeekRequestDelegate += OnSelectRequest;

        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnButtonClicked);
        }
    }

    protected virtual void OnDestroy()
    {
        Cleanup();
        Unregister();
    }

    /// <summary>
    /// Subclasses remove their own subscriptions here and then call the base.
    /// </summary>
    protected virtual void Cleanup()
    {
        DuelInputManager.InputRequestDelegate -= OnInputRequest;
        DuelInputManager.SelectRequestDelegate -= OnSelectRequest;
        DuelInputManager.PeekRequestDelegate -= OnSelectRequest;
    }

    private void Unregister()
    {
        GeneralUnit unit;
        if (_units.TryGetValue(_generalUnitID, out unit) && ReferenceEquals(unit, this))
        {
            _units.Remove(_generalUnitID);
        }
    }

    public virtual void OnButtonClicked()
    {
        DuelInputManager.selectTarget(_generalUnitID);
    }

    protected virtual void OnInputRequest(List<int> targets)
    {
        SetInteractable(targets);
    }

    protected virtual void OnSelectRequest(List<int> targets)
    {
        SetInteractable(targets);
    }

    /// <summary>
    /// A null or empty list leaves no unit interactable.
    /// </summary>
    private void SetInteractable(List<int> targets)
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.interactable = targets != null && targets.Contains(_generalUnitID);
        }
    }

    /// <summary>
    /// Units that can be hidden override this; a slot or champion stays as it is.
    /// </summary>
    public virtual void OnRevealGUID(bool reveal, int playerID)
    {
    }

    public virtual void OnRevealPeekGUID(bool reveal, int playerID)
    {
    }

    /// <summary>
    /// Runs after DuelMoveGUIDManager moved the unit from start to target. The base waits for the
    /// unit's own move clip, which the transition may have left running.
    /// </summary>
    public virtual IEnumerator MoveGUIDFinished(int start, int target)
    {
        Animation anim = GetComponent<Animation>();
        while (anim != null && anim.isPlaying)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Snaps the visualization back onto the unit, e.g. after a drag that did not play it.
    /// </summary>
    public void ResetVisualizationPosition()
    {
        visualization.transform.position = transform.position;
    }
}
