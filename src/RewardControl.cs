/*
 * Wraps a RewardItem model so that every property write raises an event with the old and new
 * value, which lets views react to changes. Subclasses supply only the display Name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class RewardControl
{
    public abstract string Name { get; }

    /// <summary>
    /// Each event starts as an empty delegate, so invoking it never needs a null check.
    /// </summary>
    public System.Action<REWARD_TYPE, REWARD_TYPE> EventTypeChanged = delegate { };
    public System.Action<int, int> EventCountMinChanged = delegate { };
    public System.Action<int, int> EventSubTypeChanged = delegate { };
    public System.Action<int, int> EventTypeValueChanged = delegate { };

    public RewardControl(RewardItem model)
    {
        Model = model;
    }

    public RewardItem Model { get; private set; }

    public REWARD_TYPE Type
    {
        get { return Model.type; }
        // The old value is read as the first argument before the assignment in the second one
        // runs, so handlers get (old, new), e.g. 3 then 5.
        set { EventTypeChanged(Model.type, Model.type = value); }
    }

    public int CountMin
    {
        get { return Model.count; }
        set { EventCountMinChanged(Model.count, Model.count = value); }
    }

    public int SubType
    {
        get { return Model.subType; }
        set { EventSubTypeChanged(Model.subType, Model.subType = value); }
    }

    public int TypeValue
    {
        get { return Model.typeValue; }
        set { EventTypeValueChanged(Model.typeValue, Model.typeValue = value); }
    }
}
