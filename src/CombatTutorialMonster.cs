/*
 * A face-down card in the combat tutorial's matching board that flips, reports each pick to the
 * CombatTutorialManager found in its parents, and counts down blocked turns. PlayUncoverAnimation
 * handles a click: during the player's turn the static _clickedMonster lets only one card be
 * picked until CTSwitchTextures clears it, and the method starts the flip, attaches an info
 * activator holding the card's data, and raises EventTutorialMonsterUncoverReady once the flip
 * stops. CTSwitchTextures records the card as the manager's first or second pick, and the second
 * pick starts the manager's reveal check. HandleBlock and UpdateBlock keep the status icons
 * matched to the remaining blocked turns.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public delegate void TutorialMonsterLogicalMax();

public class CombatTutorialMonster : CombatTutorialCreature {

    [SerializeField]
    private Graphic _visualization = null;
    [SerializeField]
    private Button _button = null;

    public GameObject SelectionFrame;

    public int ID;

    public CombatTutorialManager CTutorialManager;

    public Texture MonsterTexture;

    /// <summary>
    /// Starts as an empty lambda so it can be raised with no subscribers without a null check.
    /// </summary>
    public static event TutorialMonsterAnimationReady EventTutorialMonsterUncoverReady = (int id) => { };

    public bool frontFacing; // Shows if the card is uncovered
    public bool revealed;   // Shows if text details etc are shown
    public bool wasRevealed; // Shows if the card was revealed before
    public bool isBlocked;

    public int MonsterID;

    public Texture normalTex;
    public Texture wasRevealedTex;

    public int PlayerDmg;
    public int EnemyDmg;


    public Graphic statusEffectIcon;
    public Graphic statusEffectIconForText;
    public Text statusEffectText;

    /// <summary>
    /// Unsigned, but UpdateBlock only decrements it when it is above zero, so it never wraps.
    /// </summary>
    private uint _blockedTurns;

    public Button button
    {
        get { return _button; }

    }

    void Start()
    {
        CTutorialManager = GetComponentInParent<CombatTutorialManager>();
        // Instantiating the material gives this card its own copy, so the SetTexture and SetFloat
        // calls in CTSwitchTextures change only this card and not every card sharing the material
        // asset.
        GetComponentInChildren<RawImage>().material = Instantiate(GetComponentInChildren<RawImage>().material);
    }

    public override GameObject visualization
    {
        get { return _visualization.gameObject; }

    }

    /// <summary>
    /// Static, so it is shared by every card: it holds the card picked in the current player turn
    /// and blocks other picks until CTSwitchTextures resets it.
    /// </summary>
    private static CombatTutorialMonster _clickedMonster = null;
    

    /// <summary>
    /// For example, 2 shows the icon and the number "2", while 1 shows only the icon. Any call,
    /// even with 0, sets isBlocked, hides the selection frame and makes the button
    /// non-interactable.
    /// </summary>
    public void HandleBlock(uint blockedTurns)
    {
        _blockedTurns = blockedTurns;

        isBlocked = true;

        statusEffectIcon.gameObject.SetActive((blockedTurns) != 0);
        // dont show the number if it's only blocked for 1 turn

        statusEffectIconForText.gameObject.SetActive((blockedTurns) > 1);
        statusEffectText.gameObject.SetActive((blockedTurns) > 1);

        // how many turns it is blocked for
        statusEffectText.text = blockedTurns.ToString();
        SelectionFrame.SetActive(false);

        gameObject.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Called once per turn: from 2 one call leaves 1 (icon only, still blocked), the next leaves 0
    /// (icons hidden, isBlocked false), and a call at 0 takes the first branch.
    /// </summary>
    public void UpdateBlock()
    {
        if(_blockedTurns == 0)
        {
            isBlocked = false;

            statusEffectIcon.gameObject.SetActive(false);
            statusEffectIconForText.gameObject.SetActive(false);
            statusEffectText.gameObject.SetActive(false);
        }
        else
        {
            _blockedTurns--;

            statusEffectIcon.gameObject.SetActive((_blockedTurns) != 0);
            // dont show the number if it's only blocked for 1 turn
            statusEffectIconForText.gameObject.SetActive((_blockedTurns) > 1);
            statusEffectText.gameObject.SetActive((_blockedTurns) > 1);

            // how many turns it is blocked for
            statusEffectText.text = _blockedTurns.ToString();

            isBlocked = (_blockedTurns != 0);
        }
        
    }

    public void PlayUncoverAnimation()
    {
        // Outside the player's turn there is no guard, so several cards can be uncovered in a row.
        if (CTutorialManager.IsPlayerTurn)
        {
            if (_clickedMonster == null)
                _clickedMonster = this;
            else
                return;
        }

        // During a reset no pick is counted; otherwise the second uncover of a round disables the
        // champion and minions through the manager.
        if (!CTutorialManager.isResetActiv)
        {
            if (!CTutorialManager.firstCardSetted)
                CTutorialManager.firstCardSetted = true;
            else
                CTutorialManager.DisableChampionAndMinions();
        }

        GetComponentInChildren<Animation>().Play("CTMonsterBoardFlip");
        GetComponent<Button>().interactable = false;

        SelectionFrame.gameObject.SetActive(false);

        frontFacing = true;

        // The activator must be added before SetInfoData, which looks it up on the same object.
        visualization.gameObject.AddComponent<CombatTutorialCreatureInfoActivator>();
        SetInfoData(data);

        StartCoroutine(WaitForAnimation(GetComponentInChildren<Animation>()));
    }

    /// <summary>
    /// The do-while yields at least one frame, so isPlaying is checked only after Play has taken
    /// effect.
    /// </summary>
    private IEnumerator WaitForAnimation(Animation animation)
    {
        do
        {
            yield return null;
        } while (animation.isPlaying);

        EventTutorialMonsterUncoverReady(ID);
    }

    public void SetInfoData(CreatureData cData)
    {
        visualization.gameObject.GetComponent<CombatTutorialCreatureInfoActivator>().data = cData;
    }

    public void PlayCoverAnimation()
    {
        // Removes the activator added in PlayCoverAnimation's counterpart and plays the same flip
        // clip to turn the card back.
        Destroy(visualization.gameObject.GetComponent<CombatTutorialCreatureInfoActivator>());

        GetComponentInChildren<Animation>().Play("CTMonsterBoardFlip");
        frontFacing = false;
    }

    public void ResetBackgroundTexture()
    {
        GetComponentInChildren<RawImage>().texture = normalTex;
    }
    public void CTSwitchTextures()
    {
        // The first call has no monster texture yet, so the manager has the current tutorial step
        // assign one before it is put on the material at full strength; later calls flip the
        // strength between 1 and 0.
        if (MonsterTexture == null)
        {
            CTutorialManager.assignTexture(this);
            GetComponentInChildren<RawImage>().material.SetTexture("_MonsterTex", MonsterTexture);
            GetComponentInChildren<RawImage>().material.SetFloat("_EffectMonsterStrength", 1.0f);
        }
        else
        {
            GetComponentInChildren<RawImage>().material.SetFloat("_EffectMonsterStrength", 1.0f - GetComponentInChildren<RawImage>().material.GetFloat("_EffectMonsterStrength"));
            if (wasRevealed)
            {
                GetComponentInChildren<RawImage>().texture = wasRevealedTex;
            }
        }

        if (data.coloredBackground != null)
        {
            _visualization.material.SetTexture("_Background", data.coloredBackground);
        }
        // The first card stored becomes CompareOne and the second CompareTwo, and only the second
        // starts the manager's CheckForReveal coroutine, run on this card.
        if (!CTutorialManager.isResetActiv)
        {
            if (!CTutorialManager.FirstCard)
            {
                CTutorialManager.FirstCard = true;
                CTutorialManager.CompareOne = this;
            }
            else
            {
                CTutorialManager.SecondCard = true;
                CTutorialManager.CompareTwo = this;

                StartCoroutine(CTutorialManager.CheckForReveal());
            }
        }

        // Frees the per-turn pick lock so the next card can be clicked.
        if(CTutorialManager.IsPlayerTurn) _clickedMonster = null;
    }
}
