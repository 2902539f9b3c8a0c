/*
 * Base view for one reward, bound through the Control property. Setting Control stops coroutines,
 * chooses the visible objects through the RewardStateSelector, enables the view and refreshes it.
 * While enabled, the view listens to RewardEvents for add start, add end and hide, and subclasses
 * override those hooks. On hide it disables itself, credits the reward to the account unless in
 * the minigame, and destroys any tier effect spawned under the icon.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RewardStateSelector))]
[RequireComponent(typeof(RewardEvents))]
public class RewardView<T> : MonoBehaviour
    where T : RewardControl
{
    private GameObject _currencyRewardReference;

    [SerializeField]
    private Text _name;
    [SerializeField]
    private RawImage _icon;
    [SerializeField]
    private Text _countText;

    private GameObject _activeEffect;

    private int _count;
    protected Text Name { get { return _name; } set { _name = value; } }
    protected RawImage Icon { get { return _icon; } set { _icon = value; } }
    protected Text CountText { get { return _countText; } set { _countText = value; } }
    protected int Count
    {
        get { return _count; }
        set
        {
            _count = value;

            if (CountText != null)
            {
                // The "0" format prints the integer as plain digits, e.g. 1500 as 1500 with no
                // separators.
                CountText.text = _count.ToString("0");
            }
        }
    }
    private RewardStateSelector _stateSelector;
    protected RewardStateSelector StateSelector { get { return _stateSelector ?? (_stateSelector = GetComponent<RewardStateSelector>()); } set { _stateSelector = value; } }

    private RewardEvents _animatorEvents;
    protected RewardEvents AnimatorEvents { get { return _animatorEvents ?? (_animatorEvents = GetComponent<RewardEvents>()); } set { _animatorEvents = value; } }

    private T _control;
    public T Control
    {
        get
        {
            return _control;
        }
        set
        {
            StopAllCoroutines();
            // value must be non-null; its type picks the visible objects before the view is
            // enabled, and enabling attaches the event listeners.
            StateSelector.SetState((REWARD_TYPE)value.Type, value.SubType);
            this.enabled = true;
            OnControlChanged(_control, _control = value);
        }
    }

    protected virtual GameObject GetEffectPrefab(int tier)
    {
        return RewardsPage.Instance.GetEffect(tier);
    }

    protected virtual void OnControlChanged(T oldControl, T newControl)
    {
        Refresh();
    }

    protected virtual void OnNameChanged(string oldName, string newName)
    {
        Name.text = newName;
    }

    protected virtual void OnCountChanged(int oldCount, int newCount)
    {
        Count = newCount;
    }

    protected virtual void OnTypeValueChange(int oldValue, int newValue)
    {
        // The previous effect is destroyed first, so at most one effect sits under the icon.
        if (_activeEffect)
        {
            Destroy(_activeEffect);
        }

        GameObject prefab = GetEffectPrefab(newValue);
        // A tier with no prefab leaves the icon without an effect.
        if (prefab)
        {
            _activeEffect = Instantiate(prefab, Icon.transform) as GameObject;
        }
    }

    public virtual void Refresh()
    {
        // Each value is replayed as an unchanged pair, so the change handlers redraw from the
        // current control.
        OnNameChanged(Control.Name, Control.Name);
        OnCountChanged(Control.CountMin, Control.CountMin);
        OnTypeValueChange(Control.TypeValue, Control.TypeValue);
    }

    protected void Show()
    {
        AnimatorEvents.Show();
    }

    protected virtual void OnAddRewardStart()
    {
    }

    protected virtual void OnAddRewardStop()
    {
    }

    protected virtual void OnRewardHidden()
    {
        // Disabling removes the animator listeners, so no later add or hide reaches this view
        // until a new control is set.
        this.enabled = false;

        if (!RewardsPage.IsMinigame)
        {
            RPC_LS_ClientDatabaseInit.instance.AddRewardsToAccount(Control.Model, GAME_PAGES.REWARDS);
        }

        if (_activeEffect)
        {
            Destroy(_activeEffect);
        }
    }

    private void Awake()
    {
        // The view starts disabled, so no listeners are attached until a control is assigned.
        this.enabled = false;
    }

    private void OnEnable()
    {
        AnimatorEvents.EventStartAdd.AddListener(OnAddRewardStart);
        AnimatorEvents.EventEndAdd.AddListener(OnAddRewardStop);
        AnimatorEvents.EventHide.AddListener(OnRewardHidden);
    }

    private void OnDisable()
    {
        AnimatorEvents.EventStartAdd.RemoveListener(OnAddRewardStart);
        AnimatorEvents.EventEndAdd.RemoveListener(OnAddRewardStop);
        AnimatorEvents.EventHide.RemoveListener(OnRewardHidden);
    }
}
