/*
 * Shows a monster tile on the board and animates it being uncovered, hidden or peeked at. Init
 * copies the material, sets textures and scale values, hides the tile and subscribes to end of
 * match, which destroys the tile; Cleanup unsubscribes. Reveals for another player wait until
 * three seconds have passed since the last reveal, using a static timestamp shared by all
 * monsters. A static counter goes up for each reveal animation while it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Monster : Creature, IIdentifiable
{
	public static int currentlyRevealedMonster = 0;
	public Graphic _visualization;
	public Sprite openedBackground;
	public Sprite unopenedBackground;
	public Graphic statusEffectIcon;
	public Graphic statusEffectIconForText;
	public Text statusEffectText;

	public int BoardID;

	private bool isRevealed;
	private static DateTime lastReveal = DateTime.MinValue;

	public int negativeAbilitySetID = -1;

	public override GameObject visualization
	{
		get
		{
			return _visualization.gameObject;
		}
	}

	public int ID { get; private set; }

	/// <summary>
	/// The flip starts only when the revealed state changes; otherwise only the background is
	/// swapped. For blockedTurns 1 only the status icon shows; for 3 the icon, its text icon and
	/// the text "3" show; for 0 none show.
	/// </summary>
	public void RevealMonster(bool reveal, bool backgroundOpened, int blockedTurns, int playerID)
	{
		if (reveal != isRevealed)
		{
			isRevealed = reveal;
			StartCoroutine(RevealMonsterAnimation(reveal, playerID, backgroundOpened));
		}
		else
		{
			SetBackgroundOpened(backgroundOpened);
		}
		statusEffectIcon.gameObject.SetActive(blockedTurns > 0);
		statusEffectIconForText.gameObject.SetActive(blockedTurns > 1);
		statusEffectText.gameObject.SetActive(blockedTurns > 1);
		statusEffectText.text = blockedTurns.ToString();
	}

	public void Init(RPC_Data_DS_Monster rpc, Sprite monsterGraphic, Sprite monsterBackground, int guid)
	{
		ID = rpc.BoardID;
		// The tile starts inactive with its graphic disabled, and it is set inactive again after
		// the material setup.
		visualization.SetActive(false);
		visualization.GetComponent<Graphic>().enabled = false;
		creatureRPC = rpc;
		// Copies the shared material so that per-tile shader values stay local.
		_visualization.material = new Material(_visualization.material);

		_visualization.material.SetFloat("_EffectBlinkStrength", 0);
		_visualization.material.SetFloat("_EffectMonsterStrength", 0);
		if (monsterGraphic != null)
		{
			_visualization.material.SetTexture("_MonsterTex", monsterGraphic.texture);
			_visualization.material.SetFloat("_MonsterWidthMultiplier", 1.9541985f);
			_visualization.material.SetFloat("_MonsterHeightMultiplier", 1.6953642f);
		}

		if (monsterBackground != null)
		{
			_visualization.material.SetTexture("_Background", monsterBackground.texture);
		}

		visualization.SetActive(false);

		DuelManager.GetActionEvent<RPC_DS_Action_EndOfMatch>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_ENDOFMATCH).ActionEvent += OnEndOfMatch;
	}

	protected override void Cleanup()
	{
		DuelManager.GetActionEvent<RPC_DS_Action_EndOfMatch>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_ENDOFMATCH).ActionEvent -= OnEndOfMatch;

		base.Cleanup();
	}

	private void OnEndOfMatch(RPC_DS_Action_EndOfMatch rpc)
	{
		DisableCreatureInfo();
		Destroy(this.gameObject);
	}

	public void DisableCreatureInfo()
	{
		if (visualization.GetComponent<CreatureInfoActivator>() != null)
		{
			visualization.GetComponent<CreatureInfoActivator>().enabled = false;
		}
	}

	public override void OnRevealGUID(bool reveal, int playerID)
	{
		StartCoroutine(RevealMonsterAnimation(reveal, playerID));
	}

	public override void OnRevealPeekGUID(bool reveal, int playerID)
	{
		StartCoroutine(RevealPeekMonsterAnimation(reveal, playerID));
	}

	private IEnumerator RevealPeekMonsterAnimation(bool reveal, int playerID)
	{
		currentlyRevealedMonster++;
		// A reveal for another player waits frame by frame until 3000 ms have passed since the
		// last reveal. Hides and the local player's own reveals start at once.
		while (DateTime.Now.Subtract(lastReveal).TotalMilliseconds < 3000 && reveal && playerID != RPC_LS_ClientDatabaseInit.instance.playerData.playerId)
		{
			yield return new WaitForEndOfFrame();
		}

		float localAnimationTime = 0;
		float animationDuration = 0.5f;
		float tmpStrength = _visualization.material.GetFloat("_EffectMonsterStrength");
		float targetStrengt = (reveal ? 0.5f : 0);
		// Fades the strength to 0.5 for a reveal or to 0 for a hide over about 0.5 seconds, then
		// sets the exact end value.
		while (localAnimationTime <= animationDuration)
		{
			_visualization.material.SetFloat("_EffectMonsterStrength", Mathf.Lerp(tmpStrength, targetStrengt, localAnimationTime / animationDuration));
			localAnimationTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		_visualization.material.SetFloat("_EffectMonsterStrength", reveal ? 0.5f : 0);

		if (reveal)
		{
			lastReveal = DateTime.Now;
			_visualization.gameObject.AddComponent<CreatureInfoActivator>();
			// For the local player, the art goes to full strength and creature info is set up and
			// cleaned up straight away. The flag passed tells whether the tile sits below the
			// creature manager.
			if (playerID == RPC_LS_ClientDatabaseInit.instance.playerData.playerId)
			{
				_visualization.material.SetFloat("_EffectMonsterStrength", 1);
				CreatureInfo.InitCreatureInfo((RPC_Data_DS_Monster)creatureRPC, transform.position.y < SingletonMonobehaviour<CreatureManager>.Instance.transform.position.y, visualization, 3f);
				CreatureInfo.CleanupInfo();
			}
		}
		else
		{
			// A hide removes the info activator that a reveal added.
			Destroy(_visualization.gameObject.GetComponent<CreatureInfoActivator>());
		}

		if (reveal)
		{
			AudioManager.PlayAudio(SFXFILES.DUELABILITYPEEK, false);
		}
		currentlyRevealedMonster--;
	}

	private void SetBackgroundOpened(bool backgroundOpened)
	{
		((RawImage)GetComponent<Button>().targetGraphic).texture = backgroundOpened ? openedBackground.texture : unopenedBackground.texture;
	}

	private IEnumerator RevealMonsterAnimation(bool reveal, int playerID, bool? backgroundOpened = null)
	{
		// On a hide the background is swapped before the flip; on a reveal it is swapped after the
		// flip ends.
		if (!reveal && backgroundOpened != null)
		{
			SetBackgroundOpened(backgroundOpened.Value);
		}

		currentlyRevealedMonster++;
		while (DateTime.Now.Subtract(lastReveal).TotalMilliseconds < 3000 && reveal && playerID != RPC_LS_ClientDatabaseInit.instance.playerData.playerId)
		{
			yield return new WaitForEndOfFrame();
		}

		visualization.GetComponent<Animation>().Play("MonsterBoardFlip");

		if (reveal)
		{
			lastReveal = DateTime.Now;
			_visualization.gameObject.AddComponent<CreatureInfoActivator>();
			if (playerID == RPC_LS_ClientDatabaseInit.instance.playerData.playerId)
			{
				_visualization.material.SetFloat("_EffectMonsterStrength", 1);
				CreatureInfo.InitCreatureInfo((RPC_Data_DS_Monster)creatureRPC, transform.position.y < SingletonMonobehaviour<CreatureManager>.Instance.transform.position.y, visualization, 3f);
				CreatureInfo.CleanupInfo();
			}
		}
		else
		{
			Destroy(_visualization.gameObject.GetComponent<CreatureInfoActivator>());
		}

		// The shader change is timed to the flip. With a 1.0 second clip, the strength switches
		// after about 0.35 seconds and the coroutine ends after about 1.0 second.
		float animDur = _visualization.GetComponent<Animation>().GetClip("MonsterBoardFlip").length;

		float turnAnimDur = 0.35f;
		while (turnAnimDur >= 0)
		{
			animDur -= Time.deltaTime;
			turnAnimDur -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		if (reveal)
		{
			AudioManager.PlayAudio(SFXFILES.DUELUNCOVERMONSTER, false);
		}
		_visualization.material.SetFloat("_EffectMonsterStrength", (reveal ? 1.0f : 0.0f));

		while (animDur >= 0)
		{
			animDur -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		currentlyRevealedMonster--;
		if (reveal && backgroundOpened != null)
		{
			SetBackgroundOpened(backgroundOpened.Value);
		}
	}
}
