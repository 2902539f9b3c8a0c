/*
 * Runs a minion card on the duel board. Init gives the card its own material, sets its shader
 * textures and subscribes to turn-end and end-of-match events, and Cleanup removes those
 * subscriptions. MoveGUIDFinished acts on the start and target slots of a finished move: it
 * reveals the card, reparents it into a hand holder, or waits for the sleep, revive or destroy
 * animation flag to clear. OnInputRequest attaches a DragHandler while the minion is a valid
 * target. The drag callbacks then either play the card or snap it back, and OnTurnEnd removes any
 * pending drag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Minion : Creature
{
	/// <summary>
	/// RevealMinion passes this as the reveal flag, so it decides whether the monster art shows. It
	/// is inverted whenever the card moves between Hand1Right and Hand2Left.
	/// </summary>
	private bool isOwnPlayer;
	public static bool isAnimationPlaying = false;
	[SerializeField]
	private Graphic _visualization;
	/// <summary>
	/// OnTurnEnd reads this to snap a half-dragged card back before it removes the DragHandler.
	/// </summary>
	private bool isDragging;
	/// <summary>
	/// SleepMinionCoroutine sets this, and the next turn end then destroys this minion.
	/// </summary>
	private bool isSleeping;

	public void Init(RPC_Data_DS_Minion rpc, Sprite graphic, Sprite minionBackground, bool isOwnPlayer)
	{
		creatureRPC = rpc;
		generalUnitID = rpc.GUID;

		// Copies the shared material, so the texture and float changes below affect only this
		// card.
		_visualization.material = new Material(_visualization.material);

		// The owner flag and the hidden monster strength are set only when a graphic is given.
		// Without one, isOwnPlayer keeps its default of false.
		if (graphic != null)
		{
			_visualization.material.SetTexture("_MonsterTex", graphic.texture);
			this.isOwnPlayer = isOwnPlayer;
			_visualization.material.SetFloat("_EffectMonsterStrength", 0);
		}

		if (minionBackground != null)
		{
			_visualization.material.SetTexture("_Background", minionBackground.texture);
		}

		// Paired with the removals in Cleanup, so both lists have to be kept in step.
		DuelManager.GetActionEvent<RPC_DS_Action_TurnEnd>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_END).ActionEvent += OnTurnEnd;
		DuelManager.GetActionEvent<RPC_DS_Action_EndOfMatch>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_ENDOFMATCH).ActionEvent += OnEndOfMatch;
	}

	protected override void Cleanup()
	{
		DuelManager.GetActionEvent<RPC_DS_Action_TurnEnd>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_END).ActionEvent -= OnTurnEnd;
		DuelManager.GetActionEvent<RPC_DS_Action_EndOfMatch>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_ENDOFMATCH).ActionEvent -= OnEndOfMatch;

		base.Cleanup();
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

	public override GameObject visualization
	{
		get
		{
			// Returns null instead of throwing when the serialized graphic is missing, which is
			// why callers here check it.
			return _visualization == null ? null : _visualization.gameObject;
		}
	}

	public void RevealMinion()
	{
		// The player ID argument is not read by this override.
		OnRevealGUID(isOwnPlayer, 0);
	}

	public override void OnRevealGUID(bool reveal, int playerID)
	{

		// Strength 1 shows the monster texture and 0 hides it. The CreatureInfoActivator is added
		// or removed along with it, so only revealed cards offer info.
		_visualization.material.SetFloat("_EffectMonsterStrength", reveal ? 1 : 0);

		if (reveal)
		{
			if (_visualization.gameObject.GetComponent<CreatureInfoActivator>() == null)
			{
				_visualization.gameObject.AddComponent<CreatureInfoActivator>();
			}
		}
		else
		{
			if (_visualization.gameObject.GetComponent<CreatureInfoActivator>() != null)
			{
				Destroy(_visualization.gameObject.GetComponent<CreatureInfoActivator>());
			}
		}
	}

	private void OnTurnEnd(RPC_DS_Action_TurnEnd rpc)
	{
		if (isDragging)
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

		if (isSleeping)
		{
			Destroy(this.gameObject);
		}
	}

	public override IEnumerator MoveGUIDFinished(int start, int guidTarget)
	{
		yield return StartCoroutine(base.MoveGUIDFinished(start, guidTarget));
		switch (guidTarget)
		{
			case (int)MinionGUID.Hand1Left:
				{
					OnRevealGUID(true, 0);
					break;
				}
			case (int)MinionGUID.Hand1Right:
				{
					if (start == (int)MinionGUID.SleepSlot1)
					{
						RevealMinion();
					}
					if (start == (int)MinionGUID.Hand2Left)
					{
						// When the enemy's left hand holder holds 2 the card goes to the right
						// holder, otherwise to the left.
						int enemyLeftChildCount = SingletonMonobehaviour<CreatureManager>.Instance.wrapper.enemyHandHolderLeft.transform.childCount;
						// With exactly two cards already in the enemy left holder, this card goes
						// right. With zero, one or three cards there, it goes left.
						if (enemyLeftChildCount == 2)
						{
							gameObject.transform.SetParent(SingletonMonobehaviour<CreatureManager>.Instance.wrapper.enemyHandHolderRight.transform);
						}
						else
						{
							gameObject.transform.SetParent(SingletonMonobehaviour<CreatureManager>.Instance.wrapper.enemyHandHolderLeft.transform);
						}

						// Snaps the visual to the new parent's position, then inverts the owner
						// flag because the card has moved to the other hand.
						visualization.transform.position = transform.position;
						isOwnPlayer = !isOwnPlayer;

						// The reveal animation is queued only when the creature's owner is not the
						// local player.
						if (DuelManager.init.getPlayerIDOfCreature(generalUnitID) != RPC_LS_ClientDatabaseInit.instance.playerData.playerId)
						{
							GetComponent<Animation>().PlayQueued("MinionReveal");
						}
					}
					break;
				}
			case (int)MinionGUID.Hand2Left:
				{
					if (start == (int)MinionGUID.SleepSlot2)
					{
						RevealMinion();
					}
					if (start == (int)MinionGUID.Hand1Right)
					{
						int leftChildCount = SingletonMonobehaviour<CreatureManager>.Instance.wrapper.ownHandHolderLeft.transform.childCount;
						int rightChildCount = SingletonMonobehaviour<CreatureManager>.Instance.wrapper.ownHandHolderRight.transform.childCount;
						// Worked cases by holder counts: left 2 and right 1 goes right; left 2 and
						// right 2 goes left; left 3 and right 2 goes right; any other pair, such
						// as 1 and 0, goes left.
						if (leftChildCount == 2 && rightChildCount != 2)
						{
							gameObject.transform.SetParent(SingletonMonobehaviour<CreatureManager>.Instance.wrapper.ownHandHolderRight.transform);
						}
						else if (leftChildCount == 2 && rightChildCount == 2)
						{
							gameObject.transform.SetParent(SingletonMonobehaviour<CreatureManager>.Instance.wrapper.ownHandHolderLeft.transform);
						}
						else if (leftChildCount == 3 && rightChildCount == 2)
						{
							gameObject.transform.SetParent(SingletonMonobehaviour<CreatureManager>.Instance.wrapper.ownHandHolderRight.transform);
						}
						else
						{
							gameObject.transform.SetParent(SingletonMonobehaviour<CreatureManager>.Instance.wrapper.ownHandHolderLeft.transform);
						}

						visualization.transform.position = transform.position;
						isOwnPlayer = !isOwnPlayer;

						if (DuelManager.init.getPlayerIDOfCreature(generalUnitID) != RPC_LS_ClientDatabaseInit.instance.playerData.playerId)
						{
							GetComponent<Animation>().PlayQueued("MinionReveal");
						}
					}
					break;
				}
			case (int)MinionGUID.Gravedead1:
			case (int)MinionGUID.Gravedead2:
				{
					// A card reaching the grave from a hand is put to sleep. A card reaching it
					// from a sleep slot is revived and then destroyed. Any other start does
					// nothing.
					if (start == (int)MinionGUID.Hand1Right || start == (int)MinionGUID.Hand2Left)
					{
						SleepCreature();
						yield return StartCoroutine(SleepMinionCoroutine());
					}
					else if (start == (int)MinionGUID.SleepSlot1 || start == (int)MinionGUID.SleepSlot2)
					{
						ReviveCreature();
						yield return StartCoroutine(ReviveMinionCoroutine());
					}
					break;
				}
			case (int)MinionGUID.SleepSlot1:
			case (int)MinionGUID.SleepSlot2:
				{
					// A card moved into a sleep slot is destroyed once destroyAnimActive turns
					// false.
					yield return StartCoroutine(DestroyMinionCoroutine());
					break;
				}
		}
	}

	private IEnumerator DestroyMinionCoroutine()
	{
		while (destroyAnimActive)
		{
			yield return new WaitForEndOfFrame();
		}

		Destroy(this.gameObject);
	}

	private IEnumerator SleepMinionCoroutine()
	{
		isSleeping = true;
		// The first child is hidden at once. The object itself stays until the next turn end sees
		// isSleeping.
		transform.GetChild(0).gameObject.SetActive(false);
		while (sleepAnimActive)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	private IEnumerator ReviveMinionCoroutine()
	{
		while (reviveAnimActive)
		{
			yield return new WaitForEndOfFrame();
		}

		Destroy(this.gameObject);
	}

	protected override void OnInputRequest(List<int> targets)
	{
		base.OnInputRequest(targets);
		// Dragging is enabled only while this minion's ID is among the requested targets. A
		// request without it unsubscribes and destroys any existing handler.
		if (targets.Contains(generalUnitID))
		{
			if (visualization != null && visualization.GetComponent<DragHandler>() == null)
			{
				// The null check above keeps a repeated request from adding a second handler and
				// doubling the subscriptions.
				visualization.AddComponent<DragHandler>().OnEndDragEvent += CheckForSuccessfulDragEnd;
				visualization.GetComponent<DragHandler>().OnDragEvent += CheckForSuccessfulDrag;
			}
		}
		else
		{
			if (visualization != null && visualization.GetComponent<DragHandler>() != null)
			{
				visualization.GetComponent<DragHandler>().OnDragEvent -= CheckForSuccessfulDrag;
				visualization.GetComponent<DragHandler>().OnEndDragEvent -= CheckForSuccessfulDragEnd;
				Destroy(visualization.GetComponent<DragHandler>());
			}
		}
	}

	private void CheckForSuccessfulDrag(Vector3 position)
	{
		SingletonMonobehaviour<CreatureManager>.Instance.EnableTutorialOverlay = 1;
		isDragging = true;
	}

	private void CheckForSuccessfulDragEnd(Vector3 position)
	{
		isDragging = false;
		// The drop position is converted to screen space and tested by CreatureActivator. On
		// success the minion is played, champions and minions stay lit while everything else is
		// dimmed, and the card moves to screen center.
		if (SingletonMonobehaviour<CreatureActivator>.Instance.Check(Camera.main.WorldToScreenPoint(position)))
		{
			OnButtonClicked();
			AudioManager.PlayAudio(SFXFILES.DUELPLAYMINION, false);
			ScreenDimmer.ScreenDim(DUELLUI.CHAMPION | DUELLUI.MINION, true);
			StartCoroutine(MoveToScreenMid(playAnimCurve, playDuration));
		}
		else
		{
			// A drop that fails the check resets the card's visualization position.
			ResetVisualizationPosition();
		}
	}
}
