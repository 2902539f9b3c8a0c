/*
 * Shows a champion in the duel UI: a portrait drawn through its own shader material, a life bar
 * with text, damage or heal popups and a skill icon. InitChampion fills these from server data and
 * subscribes to the turn-end and end-of-match events, which Cleanup unsubscribes again. Each HP
 * change runs UpdateChampionLifeCoroutine, which compares the new HP with oldPlayerLife, the last
 * value shown, to pick a damage, heal or zero-damage display and to animate the bar. While an
 * input request targets the living champion, a DragHandler on the icon lets the player drag it
 * onto the activation area. A drop there plays it to the middle of the screen; any other drop, or
 * a turn end, snaps it back.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class Champion : Creature {
	// The UI graphic for the champions health, used for colorization
	public Graphic icon;
	// The UI image thats the lifebar itself
	public Image lifeBar;

    // Champion skill info
    public Image skillIcon;
    public Sprite skillActive;
    public Sprite skillInactive;

    [HideInInspector]
	public bool clash;

	// Data recieved from the server
	// Damage that has to be displayed
	public GameObject damageVisualization;
	public GameObject healVisualization;
	public Text damageText;
	public Text healText;
	public Text lifeText;

    // Visualization information
	public override GameObject visualization
    {
			// Every visual operation inherited from Creature (movement, drag handlers, info
			// activator) acts on the icon's game object.
			get { return icon.gameObject; }
    }

    /// <summary>
    /// Last HP value applied to the bar; -1 means nothing has been shown yet, so the first update
    /// starts from a full bar and counts no damage.
    /// </summary>
    public int oldPlayerLife = -1;

    /// <summary>
    /// Set while a drag is in progress, so that a turn end can put an icon that is still being
    /// dragged back in place.
    /// </summary>
    private bool isDragging = false;

    /// <summary>
    /// Ends pending drag input at turn end: snaps back a half-dragged icon, unsubscribes both drag
    /// callbacks and destroys the handler, so the champion cannot be dropped outside its input
    /// window.
    /// </summary>
    private void OnTurnEnd(RPC_DS_Action_TurnEnd rpc)
    {
        if(isDragging)
        {
            ResetVisualizationPosition();
            isDragging = false;
        }
		if (visualization != null && visualization.GetComponent<DragHandler>() != null)
        {
            visualization.GetComponent<DragHandler>().OnDragEvent -= CheckForSuccessfulDrag;
            visualization.GetComponent<DragHandler>().OnEndDragEvent -= CheckForSuccessfulDragEnd;
            Destroy(visualization.GetComponent<DragHandler>());
        }
    }

    protected override void Cleanup()
    {
        // Removes the handlers added in InitChampion so the shared DuelManager events stop calling
        // into this object once it is torn down.
        DuelManager.GetActionEvent<RPC_DS_Action_TurnEnd>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_END).ActionEvent -= OnTurnEnd;
        DuelManager.GetActionEvent<RPC_DS_Action_EndOfMatch>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_ENDOFMATCH).ActionEvent -= OnEndOfMatch;

        base.Cleanup();
    }

    public void InitChampion(RPC_Data_DS_Champion rpc, Sprite championGraphic, Sprite championBackground) {
		creatureRPC = rpc;
		generalUnitID = rpc.GUID;
		// Copies the material so the shader properties set below change only this champion and not
		// every graphic sharing the original.
		icon.material = new Material(icon.material);
		
		// Chamion picture setting
        if(championGraphic != null)
        {
            icon.material.SetFloat("_EffectMonsterStrength", 1f);
            icon.material.SetTexture("_MonsterTex", championGraphic.texture);
            icon.material.SetFloat("_MonsterWidthMultiplier", 1.3195876288659793814432989690722F);
            icon.material.SetFloat("_MonsterHeightMultiplier", 1.1583710407239819004524886877828F);

        }

        if(championBackground != null)
        {
            icon.material.SetTexture("_Background", championBackground.texture);
        }

		lifeText.text = rpc.hpCurrent + " / " + rpc.hpMax;

		// isDamage is false and oldPlayerLife is still -1, so the coroutine counts no damage; the
		// first call only fills the bar and records the starting HP.
		StartCoroutine(UpdateChampionLifeCoroutine(rpc.hpCurrent, rpc.hpMax, rpc.GUID, false));
        icon.gameObject.AddComponent<CreatureInfoActivator>();
		DuelManager.GetActionEvent<RPC_DS_Action_TurnEnd>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_END).ActionEvent += OnTurnEnd;
        DuelManager.GetActionEvent<RPC_DS_Action_EndOfMatch>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_ENDOFMATCH).ActionEvent += OnEndOfMatch;
	}

	/// <summary>
	/// Forwards the update to the champion data of the player owning this unit. It then hides the
	/// skill icon if that data reports the ability as used, and otherwise shows the active sprite.
	/// </summary>
	public void UpdateChampion(RPC_DS_Action_UpdateChampion rpc)
    {
        // Update champion sprites etc. in the background
        DuelManager.init.getPlayerByID(DuelManager.init.getPlayerIDOfCreature(rpc.guidChampion)).champion.UpdateChampion(rpc);

        if(DuelManager.init.getPlayerByID(DuelManager.init.getPlayerIDOfCreature(rpc.guidChampion)).champion.abilityUsed)
        {
            skillIcon.gameObject.SetActive(false);
        }
        else
        {
            skillIcon.sprite = skillActive;
        }
    }

    public void UpdateChampion(RPC_DS_Action_ModifyHP rpc)
    {
        // Queues an ability visualization that carries the effect of the HP change, with this
        // unit's GUID as both source and target.
        DuelAbilityManager.abilityVisualizations.Add(new RPC_DS_Action_Ability(rpc.mGUID, rpc.mGUID, ABILITY_TARGET_ORDER.SEQUENZ, rpc.mEffect, rpc.mAllowMultipleEffects));

        // Update the champions lifebar with a coroutine for timed damage effect
        RPC_Data_DS_Player playerInfo = DuelManager.init.getPlayerByID(DuelManager.init.getPlayerIDOfCreature(rpc.mGUID));
        RPC_Data_DS_Champion championData = playerInfo.champion;

        // A negative delta becomes positive damage in the coroutine. mDelta -7 gives damageCount
        // 7, mDelta +4 gives a heal of 4, and mDelta 0 counts as damage and shows the
        // zero-hitpoints text.
        StartCoroutine(UpdateChampionLifeCoroutine(championData.hpCurrent, championData.hpMax, championData.GUID, rpc.mDelta <= 0, rpc.mDelta));
    }

    // Champions lifebar coroutine for sequence playing
    public void UpdateChampionLife(int damage)
    {
        // Derives the new HP from the last shown value: oldPlayerLife 30 and damage 6 give current
        // 24 and a damage count of 6. No GUID is passed, so this path never shakes the screen.
        StartCoroutine(UpdateChampionLifeCoroutine(oldPlayerLife - damage, DuelManager.init.getPlayerByID(DuelManager.init.getPlayerIDOfCreature(this.generalUnitID)).champion.hpMax));
    }

    // Coroutine for the champions lifebar, so its possible to play the damage effects in the right order
    private IEnumerator UpdateChampionLifeCoroutine(int current, int max, int guid = 0, bool isDamage = true, int dmg = 0)
    {
        // Set value for no hp loss
        if (lifeBar != null)
        {
            // Bar fraction to animate from; with max 40 and oldPlayerLife 30 it starts at 0.75.
            float startLife = oldPlayerLife == -1 ? 1 : (float)oldPlayerLife / (float)max;

            // Positive means damage, negative a heal. An explicit dmg delta wins over the HP
            // difference and has its sign flipped; without one, oldPlayerLife 30 and current 24
            // give 6.
            int damageCount;

            // either damage from dmg or hp diffenece
            if (dmg != 0) { damageCount = dmg * -1; }
            else damageCount = oldPlayerLife == -1 ? 0 : oldPlayerLife - current;

            // Stored before the first yield, so a coroutine started right after this one measures
            // from the new value and not from one still being animated.
            oldPlayerLife = current;

            lifeText.text = current + " / " + max;
            yield return new WaitForSeconds(0.3f);

            // Screen shake according to damage
            if (damageCount > 0 && guid > 0)
            {
                // Shakes in proportion to the damage; the first argument tells whether the
                // champion belongs to the local player.
                ScreenShaker.ScreenShake(DuelManager.init.getPlayerIDOfCreature(guid) == RPC_LS_ClientDatabaseInit.instance.playerData.playerId, damageCount);
            }

            yield return new WaitForSeconds(0.2f);

            if (damageCount > 0) // Damage visualization
            {
                damageVisualization.SetActive(true);
                damageText.text = damageCount.ToString();
            }
            else if (damageCount < 0) // heal visualization
            {
                if (!clash) //clash = show no heal
                {
                    healVisualization.SetActive(true);
                    healText.text = Mathf.Abs(damageCount).ToString();
                }
            } else if(isDamage)
            {
                // Reached only when the count is zero and the change is flagged as damage, so a
                // hit that changed nothing still shows the localized zero text.
                damageVisualization.SetActive(true);
                damageText.text = Localization.Get("ZERO_HITPOINTS_TEXT");
            }

            float animDur = 0.5f;
            while (animDur >= 0)
            {
                // t = (0.5 - animDur) * 2 runs from 0 to 1 over half a second; at animDur 0.25 the
                // bar is halfway. Mathf.Lerp clamps t, so the last frame, where animDur dips below
                // zero, lands on the target fraction.
                lifeBar.fillAmount = Mathf.Lerp(startLife, (float)current / (float)max, (0.5f - animDur) * 2);
                animDur -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(0.5f);

            // Remove the visualizations afte a timer
            damageVisualization.SetActive(false);
            healVisualization.SetActive(false);
        }
    }

    private void OnEndOfMatch(RPC_DS_Action_EndOfMatch rpc)
    {
        DisableCreatureInfo();
    }

    public void DisableCreatureInfo()
    {
        if (visualization.GetComponent<CreatureInfoActivator>() != null)
        {
            visualization.GetComponent<CreatureInfoActivator>().enabled = false;
        }
    }

    protected override void OnInputRequest(List<int> targets)
    {
        base.OnInputRequest(targets);

        // Dragging is offered only when this unit is among the requested targets and still has HP.
        // The null check keeps repeated requests from adding a second handler and subscription.
        if (targets.Contains(generalUnitID) && oldPlayerLife > 0)
        {
            if (visualization.GetComponent<DragHandler>() == null)
            {
                visualization.AddComponent<DragHandler>().OnEndDragEvent += CheckForSuccessfulDragEnd;
                visualization.GetComponent<DragHandler>().OnDragEvent += CheckForSuccessfulDrag;
            }
        }
        else if (visualization.GetComponent<DragHandler>() != null)
        {
            // Any other request withdraws the drag option and returns the icon to its place.
            visualization.GetComponent<DragHandler>().OnDragEvent -= CheckForSuccessfulDrag;
            visualization.GetComponent<DragHandler>().OnEndDragEvent -= CheckForSuccessfulDragEnd;
            Destroy(visualization.GetComponent<DragHandler>());
            ResetVisualizationPosition();
        }
    }
    /// <summary>
    /// Called on each drag movement; marks the drag as active and converts the world position to
    /// screen space for CreatureActivator.
    /// </summary>
    void CheckForSuccessfulDrag(Vector3 position)
    {
        CreatureManager.Instance.EnableTutorialOverlay = 1;
        isDragging = true;
        CreatureActivator.Instance.Check(Camera.main.WorldToScreenPoint(position));
    }

    /// <summary>
    /// On drop, a position accepted by CreatureActivator runs the normal click path (select, peek
    /// or base handling), dims the middle area and animates the icon to the screen center; any
    /// other drop snaps it back.
    /// </summary>
    void CheckForSuccessfulDragEnd(Vector3 position)
    {
        isDragging = false;
        if (CreatureActivator.Instance.Check(Camera.main.WorldToScreenPoint(position)))
        {
            OnButtonClicked();
            AudioManager.PlayAudio(SFXFILES.DUELPLAYCHAMPION);
            ScreenDimmer.ScreenDim(DUELLUI.MIDDLEDUELAREA, true);
            StartCoroutine(MoveToScreenMid(playAnimCurve, playDuration));
        }
        else
        {
            ResetVisualizationPosition();
        }
    }
}
