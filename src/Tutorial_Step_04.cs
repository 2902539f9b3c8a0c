/*
 * Runs the tutorial's first scripted duel. An eight-card board is built, and the player and a
 * scripted opponent take turns uncovering two cards; a matching pair triggers champion abilities.
 * IncreaseIndex drives the advisor text boxes step by step and is advanced by board loading, card
 * events, turn ends and NextState. CheckForReveal either reopens the board, resolves a pair, or
 * ends the turn through EndTurn, which flips the static isPlayerTurn and then reopens the board or
 * starts AIPlayer. The duel ends when no card is left unrevealed or a champion's health reaches
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System;

public class Tutorial_Step_04 : TutorialDuelBase
{
	/// <summary>
	/// Delay between successive cards starting their buildup animation; with eight cards, the last
	/// starts 0.7 s after the first.
	/// </summary>
	private const float MONSTER_BUILDUP_TIME = 0.1f;
    /// <summary>
    /// Board size. LoadBoard lays the cards out in rows of four, and every loop over _monster needs
    /// the list to hold at least this many entries.
    /// </summary>
    private const uint BOARD_MONSTER_COUNT = 8;
   
    [Space(10)][Header("DUEL 1")][SerializeField] bool _playerStartFirst;
    /// <summary>
    /// Set once the opponent's scripted first turn has been started from step 2, so the next visit
    /// to step 2 moves on to highlighting a card.
    /// </summary>
    bool _enemyFirstMove;
    bool _playerFirstMonster = false;
    bool _playerSecondMonster = false;
    /// <summary>
    /// Counts AIPlayer calls within one opponent turn and is reset to 0 in EndTurn. In turn 2, a
    /// value of 1 marks the first pair of picks, which target _enemyMonsterIDForPair.
    /// </summary>
    uint _enemySubturn = 0;

    /// <summary>
    /// Board positions of the opponent's first and second pick in its first turn.
    /// </summary>
    [SerializeField] int _enemyFirstMonsterIndex;
    [SerializeField] int _enemySecondMonsterIndex;
    /// <summary>
    /// Creature ID the opponent is steered toward in its second turn, both when cards get their
    /// creature and when it picks.
    /// </summary>
    [SerializeField] int _enemyMonsterIDForPair;
    bool _isText = true;

    /// <summary>
    /// Static, so other scripts share it and it outlives this instance; Execute resets it to true
    /// at the start of the duel.
    /// </summary>
    public static bool isPlayerTurn = true;

    /// <summary>
    /// The board build runs in a coroutine that first waits three seconds, so the champion setup
    /// below finishes before any card exists. Index 0 of _championData is the player and index 1
    /// the enemy. Data is assigned before Init, while lifeBarDivisor and maxHealth are set after
    /// Init.
    /// </summary>
    public override void Execute()
    {
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);
		Camera.main.orthographic = false;
		AudioManager.PlayAudio(BGMFILES.DUELTHEME, 1f);

		base.StartCoroutine(BoardBuildupDelay());

        isPlayerTurn = true;
        SingletonMonobehaviour<CombatTutorialManager>.Instance.IsPlayerTurn = isPlayerTurn;

        _playerChampion.visualization.gameObject.AddComponent<CombatTutorialCreatureInfoActivator>();
        _playerChampion.visualization.gameObject.GetComponent<CombatTutorialCreatureInfoActivator>().data = _championData[0];

        _enemyChampion.visualization.gameObject.AddComponent<CombatTutorialCreatureInfoActivator>();
        _enemyChampion.visualization.gameObject.GetComponent<CombatTutorialCreatureInfoActivator>().data = _championData[1];

        _enemyChampion.data = _championData[1];
        _playerChampion.data = _championData[0];
		_enemyChampion.Init();
		_playerChampion.Init();

		_enemyChampion.lifeBarDivisor = enemyHealthPerSegment;
		_playerChampion.lifeBarDivisor = playerHealthPerSegment;
		_enemyChampion.maxHealth = enemyHealth;
		_playerChampion.maxHealth = playerHealth;

		TutorialAbilityManager.enemyChampion = _enemyChampion;
		TutorialAbilityManager.playerChampion = _playerChampion;

		Services.Tracking.TrackEvent("TutorialDuel1");
	}

	/// <summary>
	/// Advances the scripted advisor sequence, where _contentIndex selects the step in
	/// _advisorData. Most cases show the advisor and increment the index. Steps 2 and 4 can be
	/// entered twice, and step 7 leaves the duel.
	/// </summary>
	public void IncreaseIndex()
	{
		switch (_contentIndex)
		{
			case 0: //Intro
				ActivateAdvisor();
				_contentIndex++;
				break;
			case 1: //FirstMonsterCheck
				ActivateAdvisor();
				_contentIndex++;
				break;
			case 2: //OpponentsFirstMove
				// The first visit hides the advisor and ends the player's turn after one second so
				// the opponent moves. The index stays at 2, so the next call takes the else branch
				// and forces the player's first pick.
				if(!_enemyFirstMove)
				{
					_enemyFirstMove = true;
					Invoke("EndTurn", 1);

                    SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);
                    _overlay.SetActive(false);
                    _textBackground.gameObject.SetActive(false);
                }
                else
				{
					ActivateAdvisor(false);
                    // Shows the advisor without the click overlay and makes only the card at the
                    // step's monsterPositionIndex selectable.
                    ActivateSpecificMonster(_advisorData[_contentIndex].advisorData[0].monsterPositionIndex);
                    _contentIndex++;
				}
				break;
			case 3: //SecondMonsterPlayerCheck
                ActivateAdvisor(false);
                ActivateSpecificMonster(_advisorData[_contentIndex].advisorData[0].monsterPositionIndex);
                _contentIndex++;
                break;
			case 4: //FirstPairMove
                // Once a pair has been found, this step hides the advisor and recurses straight
                // into step 5; otherwise it only shows the advisor.
                if (_firstPlayerPair) 
				{
                    SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);
                    _overlay.SetActive(false);
                    _textBackground.gameObject.SetActive(false);
                    _contentIndex++;
                    IncreaseIndex();
                }
				else
				{
					ActivateAdvisor(false);
                }
				break;
			case 5: //SecondMove
                SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);
                _overlay.SetActive(false);
                _textBackground.gameObject.SetActive(false);
                Invoke("EndTurn", 1f);
				_contentIndex++;
				break;
			case 6: //PairFoundOutro
				ActivateAdvisor();
				_contentIndex++;
				break;
			case 7: //Outro
				// The index is not incremented here, so any further call repeats Continue.
				Continue();
				break;
		}
	}

	IEnumerator BoardBuildupDelay()
	{
		yield return new WaitForSeconds(3f);
		yield return StartCoroutine(LoadBoard());
	}

	/// <summary>
	/// Row holders are created at i = 0 and i = 4. Since i % 8 == 0 holds only for i = 0, the first
	/// row gets left padding -135 and the second +135, offsetting the two rows.
	/// BoardBuildupCoroutine is started inside the loop, but its first pass touches only
	/// _monster[0] before yielding, so later indices are read after all cards exist.
	/// </summary>
	IEnumerator LoadBoard()
    {
        GameObject currentRowHolder = null;

        for(int i = 0; i < BOARD_MONSTER_COUNT; i++)
        {
			if(i % 4 == 0)
			{
				currentRowHolder = Instantiate(rowHolder);
				currentRowHolder.transform.SetParent(BoardHolder.transform, false);

				if (i % 8 == 0)
				{
					currentRowHolder.GetComponent<HorizontalLayoutGroup>().padding.left = -135;
				}
				else
				{
					currentRowHolder.GetComponent<HorizontalLayoutGroup>().padding.left = 135;
				}
			}

			GameObject monster = Instantiate(tutorialCreature);
            monster.transform.SetParent(currentRowHolder.transform, false);
			monster.SetActive(true);
			_monster.Add(monster);
			StartCoroutine(BoardBuildupCoroutine());
		}
		// Waits one buildup clip length plus 0.8 s and one frame before the first advisor step.
		// The card prefab needs an Animation with a clip named MonsterBoardBuildup.
		float buildupDuration = _monster[0].GetComponentInChildren<Animation>().GetClip("MonsterBoardBuildup").length;
		yield return new WaitForSeconds(0.8f + buildupDuration);
		yield return null;
		IncreaseIndex();
	}

	/// <summary>
	/// Starts each card's buildup 0.1 s apart, shows its image and sets its ID to its list index.
	/// PairFound later passes these IDs to the screen dimmer as exceptions.
	/// </summary>
	IEnumerator BoardBuildupCoroutine()
    {
        for(int i = 0; i < BOARD_MONSTER_COUNT; i++)
        {
			_monster[i].GetComponentInChildren<Animation>().Play("MonsterBoardBuildup");
			_monster[i].GetComponentInChildren<RawImage>().enabled = true;
			_monster[i].GetComponent<CombatTutorialMonster>().ID = i;
			yield return new WaitForSeconds(MONSTER_BUILDUP_TIME);
		}
	}

    /// <summary>
    /// Stores the current pick state. Until both cards are chosen, it only reopens the board. With
    /// two cards, the board is locked. An equal MonsterID marks both cards revealed and shows the
    /// pair; otherwise the turn passes and the pick state is cleared at once.
    /// </summary>
    public void CheckForReveal(bool firstCard, bool secondCard, CombatTutorialMonster compareOne, CombatTutorialMonster compareTwo)
    {
		FirstCard = firstCard;
		SecondCard = secondCard;
		CompareOne = compareOne;
		CompareTwo = compareTwo;

		if (FirstCard && SecondCard)
        {
            deactivateGameBoard();

			if (CompareOne && CompareTwo && CompareOne.MonsterID == CompareTwo.MonsterID)
            {
				CompareOne.GetComponentInParent<CombatTutorialMonster>().revealed = true;
				CompareTwo.GetComponentInParent<CombatTutorialMonster>().revealed = true;
				// During the opponent's second turn, the first pair sets _enemyPairDone, which
				// stops assignTexture from steering further cards to _enemyMonsterIDForPair.
				if(!isPlayerTurn && _enemyTurnCount == 2 && !_enemyPairDone)
				{
					_enemyPairDone = true;
				}
				// _firstPlayerPair is set by the first pair found by either side. That pair's
				// display is delayed by 1 s, and the advisor appears after 3 s.
				if (!_firstPlayerPair)
				{
					_firstPlayerPair = true;
					StartCoroutine(OnFirstPairFoundAdvisor(3f));
					StartCoroutine(PairFound(1f));
				}
				else
				{
					StartCoroutine(PairFound());
				}

			}
			else
            {
				//END TURN
				if (isPlayerTurn && _firstPlayerPair && _playerTurnCount == 1)
				{
					IncreaseIndex();
				}
				else
				{
					Invoke("EndTurn", 2);
				}
                // Cleared here on a miss; on a pair, PairFound clears these fields after its wait
                // instead.
                FirstCard = false;
                SecondCard = false;
                CompareOne = null;
                CompareTwo = null;
				SingletonMonobehaviour<CombatTutorialManager>.Instance.ResetData();
            }
        }
        else
		{
			StartCoroutine(ActivateGameBoard());
		}
    }

	IEnumerator OnFirstPairFoundAdvisor(float wait)
	{
		yield return new WaitForSeconds(wait);
		ActivateAdvisor(false);
	}

	/// <summary>
	/// Plays the pair sound, resets both card backgrounds, runs the pair animation and dims
	/// everything except the two cards' IDs. The pair texture is chosen by the first card's
	/// MonsterID. The shared pick state is cleared last, because playPairHolderAnimation reads
	/// CompareOne before that.
	/// </summary>
	IEnumerator PairFound(float wait = 0f)
    {
		yield return new WaitForSeconds(wait);

		AudioManager.PlayAudio(SFXFILES.DUELUNCOVEROWNPAIR, false);
        CompareOne.ResetBackgroundTexture();
        CompareTwo.ResetBackgroundTexture();
        playPairHolderAnimation();

        List<int> dimExeptions = new List<int>();
        dimExeptions.Add(CompareOne.ID);
        dimExeptions.Add(CompareTwo.ID);

        ScreenDimmer.TutorialScreenDim(DUELLUI.NONE, true, dimExeptions);

        PairTexture.texture = _monsterTexture[CompareOne.MonsterID];
        FirstCard = false;
        SecondCard = false;
        CompareOne = null;
        CompareTwo = null;
		SingletonMonobehaviour<CombatTutorialManager>.Instance.ResetData();
    }

    /// <summary>
    /// Fills the advisor box from advisorData[0] of the current step: position, localized text, tap
    /// hint and, when a cut-out is set, the circle and an optional arrow. This method only turns
    /// the overlay and arrow on; hiding them is left to callers.
    /// </summary>
    public void ActivateAdvisor(bool activateClickOverlay = true)
	{
		SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(activateClickOverlay);

        _textBackground.gameObject.transform.localPosition = _advisorData[_contentIndex].advisorData[0].position;
        _textReference.text = Localization.Get(_advisorData[_contentIndex].advisorData[0].locaKey);
        _tabToContinueReference.gameObject.SetActive(_advisorData[_contentIndex].advisorData[0].tabToContinueActive);

        if (_advisorData[_contentIndex].advisorData[0].cutOutTargetActive)
		{
			if (_advisorData[_contentIndex].advisorData[0].showArrow)
			{
				_arrow.SelectedLocation = _advisorData[_contentIndex].advisorData[0].arrowLocation;
				_arrow.gameObject.SetActive(true);
				_arrow.UpdateVisuals();
			}

            ((RectTransform)_circle.transform).sizeDelta = _advisorData[_contentIndex].advisorData[0].circleDimensions;
            _circle.transform.localPosition = _advisorData[_contentIndex].advisorData[0].circlePosition;
                
            _overlay.SetActive(true);
        }
		_textBackground.gameObject.SetActive(true);
    }

    /// <summary>
    /// Activates every PairHolder child and plays the pair animation. After 3 s, the same side
    /// moves again: the board reopens for the player, otherwise AIPlayer runs. The creature data
    /// for the hit effect is read from CompareOne now, before PairFound clears it.
    /// </summary>
    private void playPairHolderAnimation()
    {
		for (int i = 0; i < PairHolder.transform.childCount; i++)
		{
			Transform _child = PairHolder.transform.GetChild(i);
			_child.gameObject.SetActive(true);
			PairHolder.GetComponent<Animation>().Play("DuelPairAnimation");
		}
		if (isPlayerTurn)
        {
			StartCoroutine(ActivateGameBoard(3f));
		} else
        {
			StartCoroutine(AIPlayer(3f));
        }

        CreatureData data = CompareOne.GetComponent<CombatTutorialCreature>().data;
        StartCoroutine(playHitEffect(data));
    }

    /// <summary>
    /// After 1 s, the finder of the pair gets positive abilities from its own creatures and
    /// negative ones from the other side's. For example, the player pairing an enemy creature
    /// triggers tutorialAbilitiesNegative. After another second, the dim is lifted and
    /// CheckGameOver runs.
    /// </summary>
    private IEnumerator playHitEffect(CreatureData data)
    {
        yield return new WaitForSeconds(1.0f);
        if (isPlayerTurn)
        {
            if (data.isEnemyCreature)
            {
                StartCoroutine(TutorialAbilityManager.HandleAbilities(data.tutorialAbilitiesNegative));
            }
            else
            {
                StartCoroutine(TutorialAbilityManager.HandleAbilities(data.tutorialAbilitiesPositive));
            }
        }
        else
        {
            if (data.isEnemyCreature)
            {
				StartCoroutine(TutorialAbilityManager.HandleAbilities(data.tutorialAbilitiesPositive));
            }
            else
            {
                StartCoroutine(TutorialAbilityManager.HandleAbilities(data.tutorialAbilitiesNegative));
            }
        }
        CompareOne = null;
        CompareTwo = null;
        yield return new WaitForSeconds(1.0f);
        ScreenDimmer.TutorialScreenDim(DUELLUI.NONE, false, null);
        CheckGameOver();
        yield return null;
    }

    /// <summary>
    /// Passes the turn, covers cards left face up and clears the pick data. Player turns are
    /// counted for tracking. The player's first turn goes through FirstMonsterRoutine; later ones
    /// reopen the board once the turn badge clip has played. Opponent turns reset _enemySubturn,
    /// disable champion dragging and start AIPlayer after the badge clip.
    /// </summary>
    private void EndTurn()
    {
		isPlayerTurn = !isPlayerTurn;
        SingletonMonobehaviour<CombatTutorialManager>.Instance.IsPlayerTurn = isPlayerTurn;
        StartCoroutine(ResetBoard());
        SingletonMonobehaviour<CombatTutorialManager>.Instance.ResetData();
        if (isPlayerTurn)
        {
			_playerTurnCount++;

            TutorialManager.TrackCombatProgress(1, _playerTurnCount, (int)TrackingState);
            AudioManager.PlayAudio(SFXFILES.DUELYOURTURN, false);
            turnBadge.GetComponentInChildren<Text>().text = Localization.Get("DUEL_YOUR_TURN");
            turnBadge.GetComponent<Animation>().Play();

			if (!_playerFirstMonster)
			{
				StartCoroutine(FirstMonsterRoutine(turnBadge.GetComponent<Animation>().clip.length));
			}
			else
			{
				StartCoroutine(ActivateGameBoard(turnBadge.GetComponent<Animation>().clip.length));
			}
        }
        else
		{
			_enemyTurnCount++;
			_enemySubturn = 0;

			_playerChampion.enableDragging(false);
			AudioManager.PlayAudio(SFXFILES.DUELENEMYTURN, false);
			turnBadge.GetComponentInChildren<Text>().text = Localization.Get("DUEL_OPPONENT_TURN");
			turnBadge.GetComponent<Animation>().Play();

			StartCoroutine(AIPlayer(turnBadge.GetComponent<Animation>().clip.length));
		}
	}

	/// <summary>
	/// Advances the advisor and only then subscribes, so the uncover event of the guided pick
	/// reaches OnMonsterUncoverReady.
	/// </summary>
	IEnumerator FirstMonsterRoutine(float wait)
	{
		yield return new WaitForSeconds(wait);
		IncreaseIndex();
		CombatTutorialMonster.EventTutorialMonsterUncoverReady += OnMonsterUncoverReady;
	}

	/// <summary>
	/// Unsubscribes first so each event is handled once. The first uncover advances the advisor and
	/// resubscribes for the second pick; the second uncover hides the advisor and does not
	/// resubscribe.
	/// </summary>
	void OnMonsterUncoverReady(int id)
	{
		CombatTutorialMonster.EventTutorialMonsterUncoverReady -= OnMonsterUncoverReady;

		if (!_playerFirstMonster)
		{
			_playerFirstMonster = true;
			IncreaseIndex();
			CombatTutorialMonster.EventTutorialMonsterUncoverReady += OnMonsterUncoverReady;
		}
		else if (!_playerSecondMonster)
		{
			_playerSecondMonster = true;

			SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);
			_overlay.SetActive(false);
			_textBackground.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Scans indices from 0 and records the first one not in _usedIndices as used, returning its
	/// data.
	/// </summary>
	CreatureData FindUnusedCreatureData()
    {
        int i = 0;
        for (i = 0; i < _monsterData.Count; i++)
        {
            bool alreadyUsed = false;
            for (int j = 0; j < _usedIndices.Count; j++)
            {
                if(_usedIndices[j] == i)
                {
                    alreadyUsed = true;
                }
            }

            if(!alreadyUsed)
            {
                _usedIndices.Add(i);
                break;
            }
        }

        return _monsterData[i];
    }

    /// <summary>
    /// Normally takes the entry at the running index j, falling back to the first unused entry if j
    /// is already used. During the opponent's second turn before its pair, it takes an unused entry
    /// whose CreatureID equals _enemyMonsterIDForPair. j advances on every call.
    /// </summary>
    public void assignTexture(CombatTutorialMonster reference)
    {
        CreatureData creature = _monsterData[j];

		// If no unused entry matches the ID, the creature stays _monsterData[j], and j is not
		// recorded in _usedIndices.
		if (!isPlayerTurn && _enemyTurnCount == 2 && !_enemyPairDone)
        {
			for(int i = 0; i < _monsterData.Count; i++)
			{
				if(_monsterData[i].CreatureID == _enemyMonsterIDForPair && !_usedIndices.Contains(i))
				{
					creature = _monsterData[i];
					_usedIndices.Add(i);
					break;
				}
			}
        }
		else
        {
            bool alreadyUsed = false;
            for (int i = 0; i < _usedIndices.Count; i++)
            {
                if (_usedIndices[i] == j)
                {
                    alreadyUsed = true;
                }
            }

            if(!alreadyUsed)
            {
                _usedIndices.Add(j);
            }
            else
            {
                creature = FindUnusedCreatureData();
            }
        }
        

        reference.MonsterTexture = creature.texture;
        reference.MonsterID = creature.CreatureID;
        reference.data = creature;
        reference.SetInfoData(creature);
        creature.SetUsage();
        creature.dataIsUsed = true;

        j++;
       
     }

    /// <summary>
    /// Makes the opponent's first pick of a subturn after waitTime. Turn 1 uses the fixed first
    /// index, the first subturn of turn 2 looks for the pair ID, and everything else is a random
    /// covered card. SecondEnemyMonster makes the second pick one second later by the same rules.
    /// </summary>
    private IEnumerator AIPlayer(float waitTime)
    {
		_enemySubturn++;
		yield return new WaitForSeconds(waitTime);

		GameObject choosenMonster = null;

		switch (_enemyTurnCount)
		{
			case 1:
				choosenMonster = _monster[_enemyFirstMonsterIndex];
				break;
			case 2:
				if(_enemySubturn == 1)
				{
					choosenMonster = GetUnrevealedMonsterByID(_enemyMonsterIDForPair);
				}
				else
				{
					choosenMonster = GetUnrevealedMonster();
				}
				break;
			default:
				choosenMonster = GetUnrevealedMonster();
				break;
		}

        choosenMonster.GetComponent<CombatTutorialMonster>().PlayUncoverAnimation();
		StartCoroutine(WaitAndOpenAgain());
	}

	private IEnumerator WaitAndOpenAgain()
	{
		yield return new WaitForSeconds(1);
		SecondEnemyMonster();
	}

	/// <summary>
	/// In turn 2, subturn 1, both picks ask for _enemyMonsterIDForPair, which together with
	/// assignTexture's steering lets the opponent complete that pair.
	/// </summary>
	private void SecondEnemyMonster()
    {
		GameObject choosenMonster = null;

        switch (_enemyTurnCount)
		{
			case 1:
				choosenMonster = _monster[_enemySecondMonsterIndex];
				break;
			case 2:
				if(_enemySubturn == 1)
				{
					choosenMonster = GetUnrevealedMonsterByID(_enemyMonsterIDForPair);
				}
				else
				{
					choosenMonster = GetUnrevealedMonster();
				}
				break;
			default:
				choosenMonster = GetUnrevealedMonster();
				break;
		}
		choosenMonster.GetComponent<CombatTutorialMonster>().PlayUncoverAnimation();
    }


    /// <summary>
    /// Covers every face-up card not in a revealed pair and marks it wasRevealed, which the AI uses
    /// to tell seen cards from unseen ones. isResetActiv stays true for the one-second cover
    /// animation.
    /// </summary>
    private IEnumerator ResetBoard()
    {
		SingletonMonobehaviour<CombatTutorialManager>.Instance.isResetActiv = true;
		for (int i = 0; i < BOARD_MONSTER_COUNT; i++)
        {
            CombatTutorialMonster monster = _monster[i].GetComponent<CombatTutorialMonster>();

            if (monster.revealed == false && monster.frontFacing == true)
            {
                monster.wasRevealed = true;
                monster.PlayCoverAnimation();
                monster.SelectionFrame.SetActive(false);
                monster.button.interactable = false;
            }
        }
		yield return new WaitForSeconds(1);
		SingletonMonobehaviour<CombatTutorialManager>.Instance.isResetActiv = false;
	}

    /// <summary>
    /// After waitTime, makes every card that is not part of a revealed pair selectable again.
    /// </summary>
    public IEnumerator ActivateGameBoard(float waitTime = 0)
    {
		yield return new WaitForSeconds(waitTime);
		for (int i = 0; i < BOARD_MONSTER_COUNT; i++)
        {
            CombatTutorialMonster monster = _monster[i].GetComponent<CombatTutorialMonster>();

            if (monster.revealed == false)
            {
                monster.SelectionFrame.SetActive(true);
                monster.button.interactable = true;
            }
        }
    }

    /// <summary>
    /// Locks the whole board first, so exactly one card, at the given board position, is
    /// selectable.
    /// </summary>
    private void ActivateSpecificMonster(int index)
	{
        deactivateGameBoard();
		_monster[index].GetComponent<CombatTutorialMonster>().SelectionFrame.SetActive(true);
		_monster[index].GetComponent<Button>().interactable = true;
	}

	public void deactivateGameBoard()
    {
        for (int i = 0; i < BOARD_MONSTER_COUNT; i++)
        {
            _monster[i].GetComponent<CombatTutorialMonster>().SelectionFrame.SetActive(false);
            _monster[i].GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Picks a random covered card that is not in a revealed pair, preferring cards never flipped.
    /// If none are left, seen cards are allowed too, excluding the first pick's MonsterID while a
    /// first card is open. If that exclusion leaves nothing, it is dropped.
    /// </summary>
    private GameObject GetUnrevealedMonster()
    {
        GameObject unrevealedTargetMonster = null;
        List<GameObject> possibleMonsters = _monster.Where(m => m.GetComponent<CombatTutorialMonster>().revealed == false && m.GetComponent<CombatTutorialMonster>().wasRevealed == false && m.GetComponent<CombatTutorialMonster>().frontFacing == false).ToList();

        //this case is entered when every covered monster had already been flipped once
        if (possibleMonsters.Count == 0)
        {
            //in this case it doesnt matter which monster it is, just dont uncover the last one from the revealed pair
            if (!SingletonMonobehaviour<CombatTutorialManager>.Instance.FirstCard)
            {
                possibleMonsters = _monster.Where(m => m.GetComponent<CombatTutorialMonster>().revealed == false && m.GetComponent<CombatTutorialMonster>().frontFacing == false).ToList();
            }
            else
            {
                //here we need to take care about dont uncover the monster from the revealed pair and the one that is already uncovered now
                possibleMonsters = _monster.Where(m => m.GetComponent<CombatTutorialMonster>().revealed == false && m.GetComponent<CombatTutorialMonster>().frontFacing == false && m.GetComponent<CombatTutorialMonster>().MonsterID != SingletonMonobehaviour<CombatTutorialManager>.Instance.CompareOne.MonsterID).ToList();
                if (possibleMonsters.Count == 0)
                {
                    possibleMonsters = _monster.Where(m => m.GetComponent<CombatTutorialMonster>().revealed == false && m.GetComponent<CombatTutorialMonster>().frontFacing == false).ToList();
                }
            }
        }

        int random = UnityEngine.Random.Range(0, possibleMonsters.Count);
        unrevealedTargetMonster = possibleMonsters[random];
		return unrevealedTargetMonster;
    }

	/// <summary>
	/// Prefers covered cards already seen with the given creature ID, so the opponent can use a
	/// card the player showed earlier. With none, any covered card not in a revealed pair is
	/// chosen.
	/// </summary>
	private GameObject GetUnrevealedMonsterByID(int creatureID)
	{
		GameObject unrevealedTargetMonster = null;
		List<GameObject> possibleMonsters = _monster.Where(m => m.GetComponent<CombatTutorialMonster>().wasRevealed == true && m.GetComponent<CombatTutorialMonster>().frontFacing == false && m.GetComponent<CombatTutorialMonster>().MonsterID == creatureID).ToList();

		//this case is entered when no monster with this id had been uncovered before
		if (possibleMonsters.Count == 0)
		{
			possibleMonsters = _monster.Where(m => m.GetComponent<CombatTutorialMonster>().revealed == false && m.GetComponent<CombatTutorialMonster>().frontFacing == false).ToList();
		}

		int random = UnityEngine.Random.Range(0, possibleMonsters.Count);
		unrevealedTargetMonster = possibleMonsters[random];
		return unrevealedTargetMonster;
	}

	/// <summary>
	/// StopAllCoroutines halts this component's pending turn and board coroutines before the end
	/// animation plays and the board is locked.
	/// </summary>
	private void CheckGameOver()
    {
        List<GameObject> possibleMonsters = _monster.Where(m => m.GetComponent<CombatTutorialMonster>().revealed == false).ToList();

        if (possibleMonsters.Count == 0 || _enemyChampion.currentHealth <= 0 || _playerChampion.currentHealth <= 0)
        {
			StopAllCoroutines();
			PlayGameOverAnimation();
			deactivateGameBoard();
        }
    }

    private void PlayGameOverAnimation()
    {
		ScreenDimmer.TutorialScreenDim(DUELLUI.BACK_BUTTON | DUELLUI.SETTINGS_BUTTON, false, null);
		this.GetComponent<Animation>().Play("TutorialLostGamePlayer");
    }

	/// <summary>
	/// Advances the advisor sequence, then calls DestroyCreature on the enemy champion.
	/// </summary>
	public override void NextState()
	{
		IncreaseIndex();
        _enemyChampion.DestroyCreature();
	}

	/// <summary>
	/// Restores the orthographic camera and main theme that Execute replaced, then leaves this
	/// tutorial state.
	/// </summary>
	public void Continue()
	{
        Camera.main.orthographic = true;
    	AudioManager.PlayAudio(BGMFILES.MAINTHEME, 1f);
        ChangeTutorialState();
	}
}
