/*
 * Wraps a TutorialRewardData for the creature reward view. It turns locale keys into display
 * strings and exposes the model's fusion duplicates as the count. Setting Count writes the model
 * and raises EventCountChanged with the old and new values.
 */
using System;
using UnityEngine;

public class TutorialRewardCreatureControl
{
	// Fields
	public Action<int, int> EventCountChanged = delegate
	{
	};

	// Properties
	public TutorialRewardData Model { get; private set; }
	public int Count
	{
		get
		{
			return this.Model.fusionData.DuplicatesAvailable;
		}
		set
		{
			// The first argument is read before the assignment runs, and the assignment expression
			// yields the new value. A change from 2 to 5 raises (2, 5).
			this.EventCountChanged(this.Model.fusionData.DuplicatesAvailable, this.Model.fusionData.DuplicatesAvailable = value);
		}
	}
	public string Name => Localization.Get(this.Model.locaKeyName).ToUpper();
	public string Subtitle => Localization.Get(this.Model.locaKeySubName);
	public Color Color => this.Model.creatureColor;
	public CreatureFusionData FusionData => this.Model.fusionData;
	/// <summary>
	/// Index 0 gives the positive ability text and index 1 the negative one. Any other index gives
	/// null, which hides that ability row in the view.
	/// </summary>
	public string GetAbilityText(int index)
	{
		switch (index)
		{
			case 0:
				return Localization.Get(this.Model.posAbilityLocaKey);
			case 1:
				return Localization.Get(this.Model.negAbilityLocaKey);
			default:
				return null;
		}
	}
	public Texture Icon => this.Model.texture;
	public System.Collections.Generic.List<Sprite> FirstTimeMonsterData => Model.minions;
	public string[] AdvisorText => Model.advisorLocaKeys;
	public int EffectIndex => Model.EffectIndex;

	// Methods
	public TutorialRewardCreatureControl(TutorialRewardData model)
	{
		this.Model = model;
	}
}
