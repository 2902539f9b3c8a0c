/*
 * Wraps a TutorialRewardData for the currency reward view. It works like the creature control but
 * adds a total-amount icon and a currency cap. Count still reads and writes the model's fusion
 * duplicates, and each write raises EventCountChanged with the old and new values.
 */
using System;
using UnityEngine;

public class TutorialRewardCurrencyControl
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
			// The old value is read before the assignment, so a change from 2 to 5 raises (2, 5).
			this.EventCountChanged(this.Model.fusionData.DuplicatesAvailable, this.Model.fusionData.DuplicatesAvailable = value);
		}
	}
	public string Name => Localization.Get(this.Model.locaKeyName).ToUpper();
	public string Subtitle => Localization.Get(this.Model.locaKeySubName);
	public Color Color => this.Model.creatureColor;
	public CreatureFusionData FusionData => this.Model.fusionData;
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
	public Texture CurrencyTotalIcon => this.Model.currencyTotalTexture;
	public System.Collections.Generic.List<Sprite> FirstTimeMonsterData => Model.minions;
	public string[] AdvisorText => Model.advisorLocaKeys;
	/// <summary>
	/// The view treats a cap of zero as no cap when it sets the total label.
	/// </summary>
	public int Cap => this.Model.currencyCap;
	public int EffectIndex => Model.EffectIndex;

	// Methods
	public TutorialRewardCurrencyControl(TutorialRewardData model)
	{
		this.Model = model;
	}
}
