/*
 * Runs a scripted memory-matching duel between the player and a computer side: a 12-card board is
 * built, turns alternate, matched pairs fire creature abilities, and minions are drawn from two
 * decks into hand slots and played. Execute sets up both champions and subscribes to static
 * events, then after a delay LoadBoard builds the board and calls EndTurn, which flips
 * isPlayerTurn and hands control either to the player UI or to the AIPlayer coroutine. Two flipped
 * cards meet in CheckForReveal, and matches continue through PairFound, playPairHolderAnimation
 * and playHitEffect. assignTexture and the AI card pickers choose creatures from the turn and
 * subturn counters, so those counters have to advance in step with EndTurn and AIPlayer. State is
 * shared through static TutorialAbilityManager fields and the CombatTutorialManager singleton, and
 * CheckGameOver ends the duel and drops the event subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Fields such as _monster, _monsterData, FirstCard, CompareOne, j and _contentIndex are not
/// declared here and are used as members inherited from TutorialDuelBase.
/// </summary>
public class Tutorial_Step_18 : TutorialDuelBase
{
    // Duel 2
    [Space(10)]
    [Header("DUEL 2")]
    // Duel 2 specific Minion data
    [SerializeField]
    private List<CreatureData> _playerMinionData = new List<CreatureData>();
    /// <summary>
    /// CreatureIDs in the order the player draws them; GetMinionIDToDraw reads the entry at
    /// _playerDrawnMinionsIndex and yields 0 once that index passes the end.
    /// </summary>
    [SerializeField]
    private List<int> _playerMinionOrderById = new List<int>();
    /// <summary>
    /// Pool that enemy draws look up by CreatureID; its Count minus _currentEnemyDrawnMinions is
    /// the number shown on the enemy deck.
    /// </summary>
    [SerializeField]
    private List<CreatureData> _enemyMinionData = new List<CreatureData>();
    /// <summary>
    /// CreatureIDs in the order the enemy draws them, read at _enemyDrawnMinionsIndex the same way
    /// as the player list.
    /// </summary>
    [SerializeField]
    private List<int> _enemyMinionOrderById = new List<int>();
    /// <summary>
    /// CreatureIDs in the order the AI plays its minions; AIPlayMinion reads the entry at
    /// _currentEnemyMinionsPlayed, so the list needs one entry per minion the AI plays.
    /// </summary>
    [SerializeField]
    private List<int> _enemyMinionPlayOrderById = new List<int>();

    // Board build animation duration
    private const float MONSTER_BUILDUP_TIME = 0.1f;
    /// <summary>
    /// LoadBoard lays these 12 cards out in rows of 4, which gives 3 rows; every board loop assumes
    /// _monster holds at least this many entries.
    /// </summary>
    private const uint BOARD_MONSTER_COUNT = 12;

    // prefabs
    public GameObject tutorialMonster;
    public GameObject tutorialMinion;
    public GameObject PlayerChampion;
    public GameObject EnemyChampion;

    // Tutorial Minion spawn Marker
    [SerializeField]
    private GameObject _playerHandHolderLeft;
    [SerializeField]
    private GameObject _playerHandHolderRight;
    [SerializeField]
    private GameObject _enemyHandHolderLeft;
    [SerializeField]
    private GameObject _enemyHandHolderRight;

    [SerializeField]
    private GameObject _ownDeck;
    [SerializeField]
    private GameObject _enemyDeck;
    [SerializeField]
    private GameObject _ownMinionStart;
    [SerializeField]
    private GameObject _enemyMinionStart;
    /// <summary>
    /// GenerateMinions samples this curve at progress values from 0.5 up to just over 1 while
    /// moving a drawn minion from the deck to its hand slot.
    /// </summary>
    public AnimationCurve _minionMoveValues;

    /// <summary>
    /// Row holder that the next card is parented to; LoadBoard replaces it before every fourth
    /// card.
    /// </summary>
    private GameObject currentrowholder;

    [SerializeField]
    private bool _playerStartFirst;

    [SerializeField]
    private int _enemyFirstMonsterIndex;
    [SerializeField]
    private int _enemySecondMonsterIndex;
    [SerializeField]
    private int _enemyMonsterIDForPair;

    /// <summary>
    /// Static, so its value outlives this object; Execute sets it back to true, and it is mirrored
    /// into CombatTutorialManager.Instance.IsPlayerTurn whenever it changes.
    /// </summary>
    public static bool isPlayerTurn = true;


    /// <summary>
    /// True once the acting side has finished flipping cards this turn, either through a mismatch
    /// or through a third pair; ChampionPlayed and MinionPlayed end the turn when it is set and
    /// reopen the board when it is not.
    /// </summary>
    private bool _cardsTried;

    [SerializeField]
    private GameObject _fingerRef;


    /// <summary>
    /// Pairs found in the current turn; EndTurn resets it, and at 3 the board is locked for the
    /// rest of the turn.
    /// </summary>
    private uint _pairCounts;

    /// <summary>
    /// Position within the advisor entry at _contentIndex; IncreaseIndex advances it, and
    /// UpdateAdvisor sets it back to 0 when it runs past the last sub-entry.
    /// </summary>
    private int _subContentIndex;
    private bool _championPlayed;

    /// <summary>
    /// Enemy minions drawn minus those banished back to the deck, so the deck label shows
    /// _enemyMinionData.Count minus this value.
    /// </summary>
    private int _currentEnemyDrawnMinions;
    /// <summary>
    /// Index into _enemyMinionOrderById; it only grows, so a banished minion is not drawn a second
    /// time by position.
    /// </summary>
    private int _enemyDrawnMinionsIndex;
    /// <summary>
    /// Player counterpart of _currentEnemyDrawnMinions, used for the player deck label.
    /// </summary>
    private int _currentPlayerDrawnMinions;
    /// <summary>
    /// Index into _playerMinionOrderById; it only grows.
    /// </summary>
    private int _playerDrawnMinionsIndex;

    /// <summary>
    /// Index into _enemyMinionPlayOrderById; AIPlayMinion increments it once per minion the AI
    /// plays.
    /// </summary>
    private int _currentEnemyMinionsPlayed;

    /// <summary>
    /// Set when a minion is played this turn and cleared by EndTurn; while it is true,
    /// ActivateChampion and ActivateMinions return without enabling anything.
    /// </summary>
    private bool _minionPlayed;

    /// <summary>
    /// Indices into _monsterData that assignTexture has already handed to a card, so each data
    /// entry is assigned to at most one card through these paths.
    /// </summary>
    public List<int> usedIndices = new List<int>();


    /// <summary>
    /// Limits the forced-pair branch of assignTexture to two cards, one per card of the pair,
    /// because each card assigned through that branch decrements it.
    /// </summary>
    private uint _oneTimeEventCounter = 2;

    /// <summary>
    /// Enemy minions still in hand; entries are removed when the AI plays one or when a destroy
    /// event matches an enemy creature.
    /// </summary>
    private List<GameObject> _currentActiveEnemyMinions = new List<GameObject>();
    /// <summary>
    /// Player minions in hand; DeactivateMinions, ActivateMinions and ActivateSpecificMinion walk
    /// or index this list, and it is handed to TutorialAbilityManager for abilities.
    /// </summary>
    private List<GameObject> _currentActivePlayerMinions = new List<GameObject>();

    /// <summary>
    /// Counts enemy flip attempts within the turn; AIPlayer increments it before choosing, and
    /// EndTurn resets it to 0 when the enemy turn starts.
    /// </summary>
    private uint _enemySubturn;
    /// <summary>
    /// Counts player flip rounds within the turn; EndTurn sets it to 0 and then to 1 on turns after
    /// the first, and each pair found on the player's turn adds one.
    /// </summary>
    private uint _playerSubturn;

    /// <summary>
    /// Once CheckGameOver sets this, AIPlayer and SecondEnemyMonster stop early and EndTurn only
    /// locks the controls.
    /// </summary>
    public bool isGameOver = false;

    /// <summary>
    /// Wires the duel before any card exists: the board is built on a coroutine, so the setup below
    /// runs in the same frame while the coroutine waits.
    /// </summary>
    public override void Execute()
    {
        // Keeps the click overlay off so the board build and the opening turns are not blocked.
        TutorialManager.Instance.ActivateClickOverlay(false);

        // Switches the main camera to perspective; Continue switches it back to orthographic.
        Camera.main.orthographic = false;

        AudioManager.PlayAudio(BGMFILES.DUELTHEME, 1f);

        // The board appears after a 3 s wait, and LoadBoard then starts the first turn through
        // EndTurn.
        StartCoroutine(BoardBuildupDelay());

        // Reset because the field is static and can still hold the last value from an earlier
        // duel.
        isPlayerTurn = true;
        CombatTutorialManager.Instance.IsPlayerTurn = isPlayerTurn;

        // Champion Data

        PlayerChampion.GetComponent<CombatTutorialChampion>().visualization.gameObject.AddComponent<CombatTutorialCreatureInfoActivator>();
        // The activator is added and then fetched again so its data can be filled with the
        // champion's creature data.
        PlayerChampion.GetComponent<CombatTutorialChampion>().visualization.gameObject.GetComponent<CombatTutorialCreatureInfoActivator>().data = _championData[0];
        EnemyChampion.GetComponent<CombatTutorialChampion>().visualization.gameObject.AddComponent<CombatTutorialCreatureInfoActivator>();
        EnemyChampion.GetComponent<CombatTutorialChampion>().visualization.gameObject.GetComponent<CombatTutorialCreatureInfoActivator>().data = _championData[1];

        // Data is assigned before Init is called on each champion.
        EnemyChampion.GetComponent<CombatTutorialChampion>().data = _championData[1];
        PlayerChampion.GetComponent<CombatTutorialChampion>().data = _championData[0];

        // Index 1 of _championData belongs to the enemy and index 0 to the player, matching the
        // activator data above.
        EnemyChampion.GetComponent<CombatTutorialChampion>().Init();
        PlayerChampion.GetComponent<CombatTutorialChampion>().Init();

        // Segment size and maximum health are taken from the base class values for each side.
        EnemyChampion.GetComponent<CombatTutorialChampion>().lifeBarDivisor = enemyHealthPerSegment;
        PlayerChampion.GetComponent<CombatTutorialChampion>().lifeBarDivisor = playerHealthPerSegment;

        EnemyChampion.GetComponent<CombatTutorialChampion>().maxHealth = enemyHealth;
        PlayerChampion.GetComponent<CombatTutorialChampion>().maxHealth = playerHealth;

        // Clears the static ability manager before this duel's champions, decks and board are
        // registered on it.
        TutorialAbilityManager.Reset();
        TutorialAbilityManager.enemyChampion = EnemyChampion.GetComponent<CombatTutorialChampion>();
        TutorialAbilityManager.playerChampion = PlayerChampion.GetComponent<CombatTutorialChampion>();
        TutorialAbilityManager.enemyDeck = _enemyDeck;
        TutorialAbilityManager.playerDeck = _ownDeck;

        // All three handlers are static event subscriptions and are removed only in CheckGameOver,
        // so a duel that never ends keeps them attached.
        CombatTutorialMinion.EventMinionDestroy += OnCombatTutorialMinionDestroy;

        TutorialAbilityManager.EventTutorialBanishMinionReady += OnEventTutorialBanishMinionReady;

        TutorialAbilityManager.EventTutorialSequenzReady += OnTutorialSequenzReady;

        Services.Tracking.TrackEvent("TutorialDuel2");
    }

    /// <summary>
    /// Waits 3 s, then runs LoadBoard to completion.
    /// </summary>
    private IEnumerator BoardBuildupDelay()
    {
        yield return new WaitForSeconds(3);
        yield return StartCoroutine(LoadBoard());
    }


    /// <summary>
    /// Builds the board, waits for the buildup animation, then starts play with the first EndTurn
    /// call.
    /// </summary>
    private IEnumerator LoadBoard()
    {
        // build virtual rows
        for (int i = 0; i < BOARD_MONSTER_COUNT; i++)
        {
            // A new row starts at cards 0, 4 and 8; rows 0 and 8 get +135 left padding and row 4
            // gets -135, which staggers the middle row against the other two.
            if (i % 4 == 0)
            {
                currentrowholder = Instantiate(rowHolder);
                currentrowholder.transform.SetParent(BoardHolder.transform, false);
                if (i % 8 == 0)
                {
                    currentrowholder.GetComponent<HorizontalLayoutGroup>().padding.left = 135;
                }
                else
                {
                    currentrowholder.GetComponent<HorizontalLayoutGroup>().padding.left = -135;
                }

            }

            // Each card is a fresh copy of the tutorialMonster prefab, registered both in _monster
            // and in the ability manager's board list.
            GameObject cardHolder = Instantiate(tutorialMonster);


            cardHolder.transform.SetParent(currentrowholder.transform, false);
            cardHolder.SetActive(true);

            _monster.Add(cardHolder);
            TutorialAbilityManager.boardElements.Add(cardHolder);
            StartCoroutine(BoardBuildupCoroutine());
        }

        // The wait is 1.2 s, which is 12 cards times the 0.1 s buildup stagger, plus the length of
        // the buildup clip read from the first card.
        float totalAnimationDuration = _monster[0].GetComponentInChildren<Animation>().GetClip("MonsterBoardBuildup").length;
        yield return new WaitForSeconds(1.2f + totalAnimationDuration);


        yield return null;

        // EndTurn is called by name after 1 s; because isPlayerTurn is true at this point, the
        // first flip makes the enemy the side that moves first.
        Invoke("EndTurn", 1);
    }

    /// <summary>
    /// Staggers the buildup animation across the cards, 0.1 s apart, and shows each card's image.
    /// </summary>
    private IEnumerator BoardBuildupCoroutine()
    {
        for (int i = 0; i < BOARD_MONSTER_COUNT; i++)
        {
            _monster[i].GetComponentInChildren<Animation>().Play("MonsterBoardBuildup");
            _monster[i].GetComponentInChildren<RawImage>().enabled = true;

            // Each card's ID is its board position 0 to 11; PairFound uses these IDs as the
            // exceptions when dimming the screen.
            _monster[i].GetComponent<CombatTutorialMonster>().ID = i;

            yield return new WaitForSeconds(MONSTER_BUILDUP_TIME);
        }
    }

    /// <summary>
    /// Receives the current flip state; with both cards open it settles a match or a mismatch, and
    /// with fewer cards open it only reopens the player's minion and champion controls.
    /// </summary>
    public void CheckForReveal(bool firstCard, bool secondCard, CombatTutorialMonster compareOne, CombatTutorialMonster compareTwo)
    {
        // Copied into the inherited fields that PairFound, playPairHolderAnimation and the AI
        // pickers read later.
        FirstCard = firstCard;
        SecondCard = secondCard;
        CompareOne = compareOne;
        CompareTwo = compareTwo;

        // Both cards are face up, so the board is locked before either outcome is handled.
        if (FirstCard && SecondCard)
        {
            deactivateGameBoard();
            // Cards match when their MonsterIDs are equal; a null on either side counts as a
            // mismatch.
            if (CompareOne && CompareTwo && CompareOne.MonsterID == CompareTwo.MonsterID)
            {
                _pairCounts++;
                DeactivateMinions();
                DeactivateChampion();
                TutorialAbilityManager.activePlayerMinions = _currentActivePlayerMinions;
                TutorialAbilityManager.activeEnemyMinions = _currentActiveEnemyMinions;

                // Marking both cards revealed keeps them out of ActivateGameBoard, the AI pickers
                // and the count in CheckGameOver.
                CompareOne.GetComponentInParent<CombatTutorialMonster>().revealed = true;
                CompareTwo.GetComponentInParent<CombatTutorialMonster>().revealed = true;


                // If it's the first round, the AI gets an massive advantage so we remove it here
                if (!isPlayerTurn && !_enemyPairDone)
                {
                    // The enemy's first pair goes through PairFound without touching the subturn,
                    // the first-pair flag or the three-pair check; MinionPlayed later reads
                    // _enemyPairDone, clears it and restarts AIPlayer.
                    _enemyPairDone = true;
                    StartCoroutine(PairFound(1));
                }
                else
                {
                    if (isPlayerTurn)
                    {
                        _playerSubturn++;
                    }

                    // The first pair through this branch waits 1 s before its effects; later pairs
                    // start at once.
                    if (!_firstPlayerPair)
                    {
                        _firstPlayerPair = true;
                        StartCoroutine(PairFound(1));
                    }
                    else
                    {
                        StartCoroutine(PairFound(0));
                    }

                    // After the third pair the side may not flip again this turn.
                    if (_pairCounts == 3)
                    {
                        _cardsTried = true;
                        deactivateGameBoard();
                    }
                }

            }
            else
            {
                // On a mismatch the player's controls come back, and the turn ends after 2 s if a
                // minion or the champion was already played; otherwise the player can still play
                // one first.
                if (isPlayerTurn)
                {
                    StartCoroutine(ActivateChampion());
                    StartCoroutine(ActivateMinions());

                    // End Player Turn if he already played something
                    if (_minionPlayed || _championPlayed)
                    {
                        Invoke("EndTurn", 2);
                    }
                }
                else
                {
                    // From its second turn on, an enemy that has not played a minion plays one
                    // after the mismatch instead of ending the turn.
                    if (!_minionPlayed && _enemyTurnCount > 1)
                    {
                        StartCoroutine(AIPlayMinion(1));
                        // This return skips the card-state reset below, so FirstCard, CompareOne
                        // and the manager data stay set at this point.
                        return;
                    }
                    else
                    {
                        Invoke("EndTurn", 2);
                    }
                }


                // Marks the side's card attempt as spent and clears the comparison so the next
                // turn starts with no open card.
                _cardsTried = true;

                FirstCard = false;
                SecondCard = false;
                CompareOne = null;
                CompareTwo = null;

                CombatTutorialManager.Instance.ResetData();
            }
        }
        else
        {
            // Only one card is open, so the player may still drag a minion or the champion before
            // flipping the second card.
            if (isPlayerTurn)
            {
                StartCoroutine(ActivateChampion());
                StartCoroutine(ActivateMinions());
            }
        }
    }

    /// <summary>
    /// Waits, then picks the enemy minion named next in the play order, takes it out of the hand
    /// list and sends it to the centre of the screen.
    /// </summary>
    private IEnumerator AIPlayMinion(float wait = 1)
    {
        yield return new WaitForSeconds(wait);

        _minionPlayed = true;
        // "remove" the played minion from the active enemy minions list
        CombatTutorialMinion ctm = null;
        // Finds the first hand minion whose CreatureID equals the scheduled one and removes it;
        // ctm keeps the last minion checked for the move below.
        for (int i = 0; i < _currentActiveEnemyMinions.Count; i++)
        {
            ctm = _currentActiveEnemyMinions[i].GetComponent<CombatTutorialMinion>();
            if (ctm.data.CreatureID == _enemyMinionPlayOrderById[_currentEnemyMinionsPlayed])
            {
                _currentActiveEnemyMinions.RemoveAt(i);
                break;
            }
        }

        _currentEnemyMinionsPlayed++;

        // On the enemy's second turn the banish target is set to creature 6 and the ability
        // manager receives the player's hand.
        if (_enemyTurnCount == 2)
        {
            TutorialAbilityManager.minionIdToBanish = 6;
            TutorialAbilityManager.activePlayerMinions = _currentActivePlayerMinions;
        }


        ctm.MoveToScreenMid();
        yield return null;
    }

    /// <summary>
    /// A banished minion goes back to its owner's deck: on the player's turn the enemy deck gains
    /// one, otherwise the player deck does. With 5 enemy minions of which 3 are drawn the label
    /// reads 2, and after a banish it reads 5 - 2 = 3.
    /// </summary>
    private void OnEventTutorialBanishMinionReady(int minionId)
    {
        if (isPlayerTurn)
        {
            _enemyDeck.GetComponent<Animation>().PlayQueued("DeckDraw");
            _currentEnemyDrawnMinions--;
            _enemyDeck.GetComponentInChildren<Text>().text = (_enemyMinionData.Count - _currentEnemyDrawnMinions).ToString();
        }
        else
        {
            _ownDeck.GetComponent<Animation>().PlayQueued("DeckDraw");
            _currentPlayerDrawnMinions--;
            _ownDeck.GetComponentInChildren<Text>().text = (_playerMinionData.Count - _currentPlayerDrawnMinions).ToString();
        }

        // The minion is then dropped from whichever active hand list holds it.
        OnCombatTutorialMinionDestroy(minionId);
    }

    /// <summary>
    /// Plays the pair feedback after the given delay, then clears the comparison state.
    /// </summary>
    private IEnumerator PairFound(float wait)
    {
        yield return new WaitForSeconds(wait);

        AudioManager.PlayAudio(SFXFILES.DUELUNCOVEROWNPAIR, false);

        // Both cards' backgrounds are reset before the pair animation starts.
        CompareOne.ResetBackgroundTexture();
        CompareTwo.ResetBackgroundTexture();

        // Must run while CompareOne is still set, because playPairHolderAnimation reads its
        // creature data before the fields are cleared below.
        playPairHolderAnimation();

        // The two board IDs (0 to 11) of the matched cards stay lit while the rest of the screen
        // dims.
        var dimExeptions = new List<int>
        {
            CompareOne.ID,
            CompareTwo.ID
        };
        ScreenDimmer.TutorialScreenDim(DUELLUI.NONE, true, dimExeptions);

        // The pair display shows the texture stored for the matched MonsterID.
        PairTexture.texture = _monsterTexture[CompareOne.MonsterID];

        FirstCard = false;
        SecondCard = false;
        CompareOne = null;
        CompareTwo = null;

        CombatTutorialManager.Instance.ResetData();
    }

    /// <summary>
    /// Shows the current advisor entry, but only when it has at least one sub-entry.
    /// </summary>
    public void ActivateAdvisor(bool activateClickOverlay = true)
    {
        TutorialManager.Instance.ActivateClickOverlay(activateClickOverlay);

        // An entry with no sub-entries leaves the advisor hidden; only the click overlay state
        // changes.
        int subContentLenght = _advisorData[_contentIndex].advisorData.Count;

        if (subContentLenght > 0)
        {
            UpdateAdvisor();
        }
    }

    /// <summary>
    /// Shows the sub-entry at _subContentIndex, or, once all sub-entries are used, hides the
    /// advisor and moves to the next entry.
    /// </summary>
    private void UpdateAdvisor()
    {
        int subContentLenght = _advisorData[_contentIndex].advisorData.Count;

        // Each sub-entry sets the text box position, the localized text and whether the
        // tap-to-continue hint is shown.
        if (_subContentIndex < subContentLenght)
        {
            _textBackground.gameObject.transform.localPosition = _advisorData[_contentIndex].advisorData[_subContentIndex].position;
            _textReference.text = Localization.Get(_advisorData[_contentIndex].advisorData[_subContentIndex].locaKey);
            _tabToContinueReference.gameObject.SetActive(_advisorData[_contentIndex].advisorData[_subContentIndex].tabToContinueActive);

            if (_advisorData[_contentIndex].advisorData[_subContentIndex].cutOutTargetActive)
            {
                // The finger follows the showArrow flag of sub-entry 0, not of the current
                // sub-entry, and only appears when the cut-out is active.
                if (_advisorData[_contentIndex].advisorData[0].showArrow)
                {
                    _fingerRef.SetActive(true);
                }


                ((RectTransform)_circle.transform).sizeDelta = _advisorData[_contentIndex].advisorData[_subContentIndex].circleDimensions;
                ((RectTransform)_circle.transform).anchoredPosition = _advisorData[_contentIndex].advisorData[_subContentIndex].circlePosition;
                _overlay.SetActive(true);
            }
            _textBackground.gameObject.SetActive(true);
        }
        else
        {
            // Past the last sub-entry the content index advances, so the next ActivateAdvisor call
            // shows the following entry.
            _subContentIndex = 0;
            _contentIndex++;

            TutorialManager.Instance.ActivateClickOverlay(false);
            _fingerRef.SetActive(false);
            _overlay.SetActive(false);
            _textBackground.gameObject.SetActive(false);

            // the minion movement is set up seperatly
            if (isPlayerTurn && _playerTurnCount == 1)
            {
                // subscribe to minion movement event
                CombatTutorialMinion.EventTutorialMinionMove += OnMinionMove;

                // During the player's first turn the next entry's monsterPositionIndex picks which
                // minion in hand becomes draggable, and OnMinionMove controls the overlay while it
                // is dragged.
                ActivateSpecificMinion(_advisorData[_contentIndex].advisorData[0].monsterPositionIndex);
                // Shows that entry straight away without the click overlay, so the drag itself is
                // not blocked.
                ActivateAdvisor(false);
            }
        }
    }






    /// <summary>
    /// Called to step through the current entry one sub-entry at a time.
    /// </summary>
    public void IncreaseIndex()
    {
        _subContentIndex++;
        UpdateAdvisor();
    }

    /// <summary>
    /// Plays the pair banner, chooses what happens next in the turn, and queues the hit effect of
    /// the matched creature.
    /// </summary>
    private void playPairHolderAnimation()
    {
        for (int i = 0; i < PairHolder.transform.childCount; i++)
        {
            Transform go = PairHolder.transform.GetChild(i);
            go.gameObject.SetActive(true);
            PairHolder.GetComponent<Animation>().Play("DuelPairAnimation");
        }

        // With fewer than 3 pairs, the player's board reopens after 3 s; the enemy flips again if
        // it has played a minion and otherwise plays one first.
        if (_pairCounts < 3)
        {
            if (isPlayerTurn)
            {
                StartCoroutine(ActivateGameBoard(3));
            }
            else
            {
                if (_minionPlayed)
                {
                    StartCoroutine(AIPlayer(3));
                }
                else
                {
                    StartCoroutine(AIPlayMinion(3));
                }
            }
        }
        else
        {
            // At 3 pairs the player's turn ends after 3 s only if a minion or the champion was
            // already played; otherwise the board stays locked and playHitEffect brings back the
            // minion and champion controls.
            if (isPlayerTurn)
            {
                if (_minionPlayed || _championPlayed)
                {
                    deactivateGameBoard();
                    Invoke("EndTurn", 3);
                }
            }
        }

        // Read here, while PairFound has not yet cleared CompareOne.
        CreatureData cData = CompareOne.GetComponent<CombatTutorialCreature>().data;
        StartCoroutine(playHitEffect(cData));
    }

    /// <summary>
    /// Fires the matched creature's abilities after 1.5 s, then undims the screen and checks
    /// whether the duel is over.
    /// </summary>
    private IEnumerator playHitEffect(CreatureData data)
    {
        yield return new WaitForSeconds(1.5f);
        // Positive abilities fire when the matched creature belongs to the side whose turn it is,
        // negative ones when it belongs to the other side; for example, an enemy creature matched
        // on the player's turn runs its negative list.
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

        // Cleared again because this runs 1.5 s after PairFound and must not keep a stale card for
        // the next flip.
        CompareOne = null;
        CompareTwo = null;

        // Delay the reactivation for the enemy abilities, to let them finish
        yield return new WaitForSeconds(1f);

        // The screen is undimmed before the player's controls return and before the end check.
        ScreenDimmer.TutorialScreenDim(DUELLUI.NONE, false, null);
        if (isPlayerTurn)
        {
            StartCoroutine(ActivateMinions());
            StartCoroutine(ActivateChampion());
        }

        // A pair can empty the board or drop a champion to zero, so the end check runs after every
        // hit.
        CheckGameOver();

        yield return null;
    }

    /// <summary>
    /// Called only by name through Invoke, so renaming it breaks every delayed turn change.
    /// </summary>
    private void EndTurn()
    {
        // the turn changes, so the sequences are reseted
        _pairCounts = 0;

        // Flips the side and mirrors it into the manager before the board is reset.
        isPlayerTurn = !isPlayerTurn;
        CombatTutorialManager.Instance.IsPlayerTurn = isPlayerTurn;

        // Unmatched cards left face up are turned face down at the start of every turn.
        StartCoroutine(ResetBoard());

        // After the end of the duel only the lockdown runs, which also covers calls queued by
        // Invoke that StopAllCoroutines does not cancel.
        if (isGameOver)
        {
            deactivateGameBoard();
            DeactivateMinions();
            DeactivateChampion();
        }
        else
        {
            // Per-turn flags are cleared so ActivateChampion, ActivateMinions and the end-of-turn
            // checks start fresh.
            _minionPlayed = false;
            _cardsTried = false;
            CombatTutorialManager.Instance.ResetData();

            if (isPlayerTurn)
            {
                AudioManager.PlayAudio(SFXFILES.DUELYOURTURN, false);

                turnBadge.GetComponentInChildren<Text>().text = Localization.Get("DUEL_YOUR_TURN");
                turnBadge.GetComponent<Animation>().Play();

                // Counts player turns; the value is passed to progress tracking and used by
                // assignTexture and MinionPlayed.
                _playerTurnCount++;

                TutorialManager.TrackCombatProgress(3, _playerTurnCount, (int)TrackingState);
                _playerSubturn = 0;

                // spawn minions if its the second turn
                if (_enemyTurnCount == 1)
                {

                    // _enemyTurnCount is 1 only on the player's first turn, because the enemy
                    // moves first; that turn shows both decks and runs the minion intro instead of
                    // the normal board activation.
                    _ownDeck.SetActive(true);
                    _enemyDeck.SetActive(true);

                    StartCoroutine(MinionIntro());
                }
                else
                {
                    // On later turns the player draws one minion, and the board, champion and
                    // minions open once the turn badge clip has finished.
                    _championPlayed = false;
                    StartCoroutine(GenerateMinions(1, false, _ownMinionStart.transform.position));

                    StartCoroutine(ActivateGameBoard(turnBadge.GetComponent<Animation>().clip.length));
                    // The champion is offered only while it has not been used.
                    if (!PlayerChampion.GetComponent<CombatTutorialChampion>().used)
                    {
                        StartCoroutine(ActivateChampion(turnBadge.GetComponent<Animation>().clip.length));
                    }
                    StartCoroutine(ActivateMinions(turnBadge.GetComponent<Animation>().clip.length));
                    // Player subturns start at 1 from the second turn on, which the scripted
                    // branches in assignTexture expect.
                    _playerSubturn++;
                }

            }
            else
            {
                // Counts enemy turns; AIPlayer, SecondEnemyMonster and assignTexture choose their
                // scripted picks from this value.
                _enemyTurnCount++;
                _enemySubturn = 0;

                // Stops the player from dragging the champion while the enemy acts.
                PlayerChampion.GetComponent<CombatTutorialChampion>().enableDragging(false);

                AudioManager.PlayAudio(SFXFILES.DUELENEMYTURN, false);

                turnBadge.GetComponentInChildren<Text>().text = Localization.Get("DUEL_OPPONENT_TURN");
                turnBadge.GetComponent<Animation>().Play();

                // The AI begins once the turn badge clip has finished.
                StartCoroutine(AIPlayer(turnBadge.GetComponent<Animation>().clip.length));
            }
        }
    }

    /// <summary>
    /// Removes at most one player and one enemy minion whose CreatureID matches, choosing the list
    /// by the creature's enemy flag.
    /// </summary>
    private void OnCombatTutorialMinionDestroy(int minionID)
    {
        // Breaking right after Remove is needed because a List enumerator throws when the loop
        // continues after the list has changed.
        foreach (var activePlayerMinion in _currentActivePlayerMinions)
        {
            var data = activePlayerMinion.GetComponent<CombatTutorialMinion>().data;
            if (data.CreatureID == minionID && !data.isEnemyCreature)
            {
                _currentActivePlayerMinions.Remove(activePlayerMinion);
                break;
            }
        }


        foreach (var activeEnemyMinion in _currentActiveEnemyMinions)
        {
            var data = activeEnemyMinion.GetComponent<CombatTutorialMinion>().data;
            if (data.CreatureID == minionID && data.isEnemyCreature)
            {
                _currentActiveEnemyMinions.Remove(activeEnemyMinion);
                break;
            }
        }
    }

    /// <summary>
    /// First-turn minion draw: waits for the deck activation clip, then draws two enemy minions and
    /// after them three player minions, one after the other.
    /// </summary>
    private IEnumerator MinionIntro()
    {
        yield return new WaitForSeconds(_ownDeck.GetComponent<Animation>().GetClip("CTDeckActivate").length);
        // yield return makes each draw finish before the next starts, so the hand slots fill in
        // order.
        yield return StartCoroutine(GenerateMinions(2, true, _enemyMinionStart.transform.position));
        yield return StartCoroutine(GenerateMinions(3, false, _ownMinionStart.transform.position));

        // The advisor opens only after all five minions are in hand.
        ActivateAdvisor();
    }

    /// <summary>
    /// Hides the guidance while a minion is being dragged; when a drag ends it either restores the
    /// guidance or, once the move is done, unsubscribes and hides it.
    /// </summary>
    private void OnMinionMove(bool movement, bool done)
    {
        if (movement)
        {
            _overlay.SetActive(false);
            _fingerRef.SetActive(false);
            _textBackground.gameObject.SetActive(false);
        }
        else
        {
            if (done)
            {
                // unsubscribe from event
                CombatTutorialMinion.EventTutorialMinionMove -= OnMinionMove;

                _overlay.SetActive(false);
                _fingerRef.SetActive(false);
                _textBackground.gameObject.SetActive(false);
            }
            else
            {
                // A drag that ended without finishing the move shows the finger and text again so
                // the player can retry.
                _overlay.SetActive(true);
                _fingerRef.SetActive(true);
                _textBackground.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Applies the champion's positive abilities, then ends the turn or reopens the board depending
    /// on whether cards were already tried.
    /// </summary>
    public IEnumerator ChampionPlayed()
    {
        _championPlayed = true;
        DeactivateMinions();
        deactivateGameBoard();
        yield return new WaitForSeconds(1);


        // The champion's abilities fire 1 s after the controls are locked, and the screen is
        // undimmed 1 s after that.
        CreatureData data = PlayerChampion.GetComponent<CombatTutorialChampion>().data;
        StartCoroutine(TutorialAbilityManager.HandleAbilities(data.tutorialAbilitiesPositive));

        CompareOne = null;
        CompareTwo = null;

        yield return new WaitForSeconds(1);

        ScreenDimmer.TutorialScreenDim(DUELLUI.NONE, false, null);
        CheckGameOver();

        yield return null;

        // End Player Turn if he already cards
        if (_cardsTried)
        {
            // The card attempt is spent, so the champion play closes the turn.
            Invoke("EndTurn", 2);
        }
        else
        {
            // Otherwise the player can still flip cards after 2 s.
            StartCoroutine(ActivateGameBoard(2));
        }
    }

    /// <summary>
    /// Returns the first _monsterData entry whose index is not in usedIndices and records that
    /// index; at least one index must still be unused.
    /// </summary>
    private CreatureData FindUnusedCreatureData()
    {
        int count = 0;
        for (; count < _monsterData.Count; count++)
        {
            bool isUsed = false;
            for (int i = 0; i < usedIndices.Count; i++)
            {
                if (usedIndices[i] == count)
                {
                    isUsed = true;
                }
            }

            if (!isUsed)
            {
                usedIndices.Add(count);
                break;
            }
        }

        // count stops at the first unused index because of the break above.
        return _monsterData[count];
    }

    /// <summary>
    /// Fills the card with creature data: by default the entry at the running index j, but scripted
    /// turn and subturn cases force specific CreatureIDs so that the demo pairs and misses happen
    /// as planned.
    /// </summary>
    public void assignTexture(CombatTutorialMonster reference)
    {
        // Default pick; the scripted branches below replace it only when they find an unused entry
        // with the wanted ID, and otherwise j is used without being recorded.
        CreatureData creatureData = _monsterData[j];

        if (!isPlayerTurn && _enemyTurnCount == 2 && _enemySubturn == 2)
        {
            // Enemy turn 2, subturn 2: with no card open the first card gets CreatureID 2, and if
            // the open card is a 2 the second gets CreatureID 1, which makes this attempt a miss.
            if (!CombatTutorialManager.Instance.CompareOne
                && !CombatTutorialManager.Instance.CompareTwo)
            {
                for (int i = 0; i < _monsterData.Count; i++)
                {
                    if (_monsterData[i].CreatureID == 2 && !usedIndices.Contains(i))
                    {
                        creatureData = _monsterData[i];
                        usedIndices.Add(i);
                        break;
                    }
                }
            }
            else if (CombatTutorialManager.Instance.CompareOne
                     && !CombatTutorialManager.Instance.CompareTwo
                     && CombatTutorialManager.Instance.CompareOne.MonsterID == 2)
            {
                for (int i = 0; i < _monsterData.Count; i++)
                {
                    if (_monsterData[i].CreatureID == 1 && !usedIndices.Contains(i))
                    {
                        creatureData = _monsterData[i];
                        usedIndices.Add(i);
                        break;
                    }
                }
            }
        }
        else if (!isPlayerTurn && _enemyTurnCount == 2 && !_enemyPairDone && _oneTimeEventCounter > 0)
        {
            // On enemy turn 2, until the enemy's pair is done, the first two cards assigned here
            // get _enemyMonsterIDForPair so that they form a pair; the counter limits this to two
            // cards.
            _oneTimeEventCounter--;
            for (int i = 0; i < _monsterData.Count; i++)
            {
                if (_monsterData[i].CreatureID == _enemyMonsterIDForPair && !usedIndices.Contains(i))
                {
                    creatureData = _monsterData[i];
                    usedIndices.Add(i);
                    break;
                }
            }
        }
        else if (!isPlayerTurn && _enemyTurnCount == 3 && _enemySubturn == 1)
        {
            // Enemy turn 3, subturn 1: both cards get CreatureID 5, so this attempt is a pair.
            if (!CombatTutorialManager.Instance.CompareOne
                && !CombatTutorialManager.Instance.CompareTwo)
            {
                for (int i = 0; i < _monsterData.Count; i++)
                {
                    if (_monsterData[i].CreatureID == 5 && !usedIndices.Contains(i))
                    {
                        creatureData = _monsterData[i];
                        usedIndices.Add(i);
                        break;
                    }
                }
            }
            else if (CombatTutorialManager.Instance.CompareOne
                     && !CombatTutorialManager.Instance.CompareTwo
                     && CombatTutorialManager.Instance.CompareOne.MonsterID == 5)
            {
                for (int i = 0; i < _monsterData.Count; i++)
                {
                    if (_monsterData[i].CreatureID == 5 && !usedIndices.Contains(i))
                    {
                        creatureData = _monsterData[i];
                        usedIndices.Add(i);
                        break;
                    }
                }
            }
        }
        else if (isPlayerTurn && _playerTurnCount == 2 && _playerSubturn == 1)
        {
            // Player turn 2, subturn 1: the first card gets CreatureID 2 and, after a 2, the
            // second gets 4, which forces a miss.
            if (!CombatTutorialManager.Instance.CompareOne
                && !CombatTutorialManager.Instance.CompareTwo)
            {
                for (int i = 0; i < _monsterData.Count; i++)
                {
                    if (_monsterData[i].CreatureID == 2 && !usedIndices.Contains(i))
                    {
                        creatureData = _monsterData[i];
                        usedIndices.Add(i);
                        break;
                    }
                }
            }
            else if (CombatTutorialManager.Instance.CompareOne
                     && !CombatTutorialManager.Instance.CompareTwo
                     && CombatTutorialManager.Instance.CompareOne.MonsterID == 2)
            {
                for (int i = 0; i < _monsterData.Count; i++)
                {
                    if (_monsterData[i].CreatureID == 4 && !usedIndices.Contains(i))
                    {
                        creatureData = _monsterData[i];
                        usedIndices.Add(i);
                        break;
                    }
                }
            }
        }
        else if (isPlayerTurn && _playerTurnCount == 2 && (_playerSubturn == 2 || _playerSubturn == 3))
        {
            // Player turn 2, subturns 2 and 3: the first card gets 4; after a 4 the second gets 5,
            // and after any other open card the second gets 4.
            if (!CombatTutorialManager.Instance.CompareOne
                && !CombatTutorialManager.Instance.CompareTwo)
            {
                for (int i = 0; i < _monsterData.Count; i++)
                {
                    if (_monsterData[i].CreatureID == 4 && !usedIndices.Contains(i))
                    {
                        creatureData = _monsterData[i];
                        usedIndices.Add(i);
                        break;
                    }
                }
            }
            else if (CombatTutorialManager.Instance.CompareOne
                     && !CombatTutorialManager.Instance.CompareTwo
                     && CombatTutorialManager.Instance.CompareOne.MonsterID == 4)
            {
                for (int i = 0; i < _monsterData.Count; i++)
                {
                    if (_monsterData[i].CreatureID == 5 && !usedIndices.Contains(i))
                    {
                        creatureData = _monsterData[i];
                        usedIndices.Add(i);
                        break;
                    }
                }
            }
            else if (CombatTutorialManager.Instance.CompareOne
                     && !CombatTutorialManager.Instance.CompareTwo)
            {
                for (int i = 0; i < _monsterData.Count; i++)
                {
                    if (_monsterData[i].CreatureID == 4 && !usedIndices.Contains(i))
                    {
                        creatureData = _monsterData[i];
                        usedIndices.Add(i);
                        break;
                    }
                }
            }
        }
        else
        {
            // The unscripted path keeps index j if no card has used it yet; otherwise it takes the
            // lowest index that is still free.
            bool isUsed = false;
            for (int i = 0; i < usedIndices.Count; i++)
            {
                if (usedIndices[i] == j)
                {
                    isUsed = true;
                }
            }
            if (!isUsed)
            {
                usedIndices.Add(j);
            }
            else
            {
                creatureData = FindUnusedCreatureData();
            }
        }





        // The chosen data sets the card's texture, its MonsterID for pair checks, its data and its
        // info panel.
        reference.GetComponentInChildren<CombatTutorialMonster>().MonsterTexture = creatureData.texture;
        reference.GetComponentInChildren<CombatTutorialMonster>().MonsterID = creatureData.CreatureID;
        reference.GetComponentInChildren<CombatTutorialMonster>().data = creatureData;
        reference.GetComponentInChildren<CombatTutorialMonster>().SetInfoData(creatureData);
        creatureData.SetUsage();
        creatureData.dataIsUsed = true;
        // j advances on every call, scripted or not, so the default pick moves on even when a
        // forced ID was used.
        j++;

    }


    /// <summary>
    /// Returns the first entry with the given CreatureID, or a new empty CreatureData when none
    /// matches.
    /// </summary>
    private CreatureData GetMinionDataById(List<CreatureData> referencedList, int id)
    {
        for (int i = 0; i < referencedList.Count; i++)
        {
            if (referencedList[i].CreatureID == id)
            {
                return referencedList[i];
            }
        }

        return new CreatureData();
    }

    /// <summary>
    /// Returns the entry at position currentDrawnMinions, or 0 when that position is past the end;
    /// with [3, 7, 1], position 1 gives 7 and position 3 gives 0.
    /// </summary>
    private int GetMinionIDToDraw(List<int> referencedList, int currentDrawnMinions)
    {
        for (int i = 0; i < referencedList.Count; i++)
        {
            if (i == currentDrawnMinions)
            {
                return referencedList[i];
            }
        }

        return 0;
    }

    /// <summary>
    /// Queues the deck draw animation after 0.05 s and writes the remaining card count on the deck.
    /// </summary>
    private IEnumerator DrawCards(GameObject target, int count)
    {
        yield return new WaitForSeconds(.05f);
        target.GetComponent<Animation>().PlayQueued("DeckDraw");

        target.GetComponentInChildren<Text>().text = count.ToString();
    }

    /// <summary>
    /// Draws count minions for one side: takes the next ID in that side's draw order, builds the
    /// minion, puts it in a hand slot and animates it from startPosition to the slot.
    /// </summary>
    private IEnumerator GenerateMinions(int count, bool Enemy, Vector3 startPosition)
    {
        for (int i = 0; i < count; i++)
        {
            // Replaced by the looked-up data on both paths; the empty default only stays when the
            // ID has no entry.
            CreatureData minionData = new CreatureData();
            if (Enemy)
            {
                var id = GetMinionIDToDraw(_enemyMinionOrderById, _enemyDrawnMinionsIndex);
                minionData = GetMinionDataById(_enemyMinionData, id);
                _enemyDrawnMinionsIndex++;
                _currentEnemyDrawnMinions++;

            }
            else
            {
                var id = GetMinionIDToDraw(_playerMinionOrderById, _playerDrawnMinionsIndex);
                minionData = GetMinionDataById(_playerMinionData, id);
                _playerDrawnMinionsIndex++;
                _currentPlayerDrawnMinions++;
            }

            // Each minion is a copy of the tutorialMinion prefab with its data and info activator
            // attached before it is shown.
            GameObject CTBoardMinions = Instantiate(tutorialMinion);
            CTBoardMinions.GetComponent<CombatTutorialMinion>().data = minionData;
            CTBoardMinions.GetComponent<CombatTutorialMinion>().AddActivator();

            if (Enemy)
            {
                // The material is instantiated per minion so that setting this minion's texture
                // leaves the shared material untouched.
                CTBoardMinions.GetComponentInChildren<RawImage>().material = Instantiate(CTBoardMinions.GetComponentInChildren<RawImage>().material);
                CTBoardMinions.GetComponentInChildren<RawImage>().material.SetTexture("_MonsterTex", minionData.texture);
                CTBoardMinions.GetComponentInChildren<RawImage>().material.SetFloat("_EffectMonsterStrength", 0);

                // Enemy slots fill right first, then left, each holding 2 minions; a fifth enemy
                // minion goes to the player's right holder.
                Transform rootTransform = _enemyHandHolderRight.transform;
                if (rootTransform.childCount == 2)
                {
                    rootTransform = _enemyHandHolderLeft.transform;
                }

                if (rootTransform.childCount == 2)
                {
                    rootTransform = _playerHandHolderRight.transform;
                }

                CTBoardMinions.transform.SetParent(rootTransform, false);
                CTBoardMinions.transform.localScale = Vector3.one;
                // The visual part starts at the deck position while the root sits in its slot; the
                // loop below closes that gap.
                CTBoardMinions.GetComponent<CombatTutorialMinion>().visualization.transform.position = startPosition;

                // Added to the hand list before the deck label updates, so abilities can see the
                // minion right away.
                _currentActiveEnemyMinions.Add(CTBoardMinions);
                yield return StartCoroutine(DrawCards(_enemyDeck, _enemyMinionData.Count - _currentEnemyDrawnMinions));
            }
            else
            {
                CTBoardMinions.GetComponentInChildren<RawImage>().material = Instantiate(CTBoardMinions.GetComponentInChildren<RawImage>().material);
                CTBoardMinions.GetComponentInChildren<RawImage>().material.SetTexture("_MonsterTex", minionData.texture);
                CTBoardMinions.GetComponentInChildren<RawImage>().material.SetTexture("_Background", minionData.coloredBackground);
                CTBoardMinions.GetComponentInChildren<RawImage>().material.SetFloat("_EffectMonsterStrength", 0);

                // Player slots fill left first and then right, 2 each; when both are full the
                // minion goes back to the left holder as a third child.
                Transform rootTransform = _playerHandHolderLeft.transform;
                if (rootTransform.childCount == 2)
                {
                    rootTransform = _playerHandHolderRight.transform;
                }

                if (rootTransform.childCount == 2)
                {
                    rootTransform = _playerHandHolderLeft.transform;
                }

                CTBoardMinions.transform.SetParent(rootTransform, false);
                CTBoardMinions.transform.localScale = Vector3.one;
                CTBoardMinions.GetComponent<CombatTutorialMinion>().visualization.transform.position = startPosition;

                _currentActivePlayerMinions.Add(CTBoardMinions);
                // The label shows the player minions left in the deck, for example 6 in data with
                // 3 drawn shows 3.
                yield return StartCoroutine(DrawCards(_ownDeck, _playerMinionData.Count - _currentPlayerDrawnMinions));
            }

            // z is zeroed so the 2D lerp below starts from the deck's x and y only.
            Vector3 startPos = new Vector3(startPosition.x, startPosition.y, 0);
            // animationDuration starts at 0.5 against a 1 s base, so progress runs from 0.5 to
            // just over 1 and the move lasts about 0.5 s.
            float startAnimDuration = 1;
            float animationDuration = .5f;

            // move minion from deck to hand
            while (animationDuration >= 0f)
            {
                // Each frame the visual is placed along the deck-to-slot line at the curve value
                // for the current progress.
                CTBoardMinions.GetComponent<CombatTutorialMinion>().visualization.transform.position =
                    Vector2.Lerp(startPos, CTBoardMinions.transform.position,
                        _minionMoveValues.Evaluate((startAnimDuration - animationDuration) / startAnimDuration));

                // Local z is forced back to 0 every frame because Vector2.Lerp only carries x and
                // y.
                Vector3 tmp = CTBoardMinions.GetComponent<CombatTutorialMinion>().visualization.transform.localPosition;
                tmp = new Vector3(tmp.x, tmp.y, 0);
                CTBoardMinions.GetComponent<CombatTutorialMinion>().visualization.transform.localPosition = tmp;

                animationDuration -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // Only player minions play the reveal animation; enemy minions stay as drawn.
            if (!Enemy)
            {
                CTBoardMinions.GetComponent<Animation>().enabled = true;
                CTBoardMinions.GetComponent<Animation>().Play("MinionReveal");
            }
        }
        yield return null;
    }


    // disables UI
    public IEnumerator MinionPlayed(CreatureData playedMinion)
    {
        // The UI is locked first, and the minion's positive abilities run 1 s later with the
        // scripted targets set below.
        _minionPlayed = true;
        DeactivateChampion();
        DeactivateMinions();
        yield return new WaitForSeconds(1);

        if (isPlayerTurn)
        {
            // On the player's first turn the minion's block targets a face-down card with
            // MonsterID 1, or a random free card if there is none.
            if (_enemyTurnCount == 1)
            {
                TutorialAbilityManager._specificBlockTarget.Add(GetEqualMonsterForPair(1));
            }
            else if (_playerTurnCount == 2)
            {
                // On the player's second turn the ability manager is told to banish enemy minion 2
                // from the enemy's hand.
                TutorialAbilityManager.minionIdToBanish = 2;
                TutorialAbilityManager.activeEnemyMinions = _currentActiveEnemyMinions;
            }
        }

        StartCoroutine(TutorialAbilityManager.HandleAbilities(playedMinion.tutorialAbilitiesPositive));

        // The comparison state is cleared here as well, which covers the enemy path that returned
        // early in CheckForReveal.
        FirstCard = false;
        SecondCard = false;
        CompareOne = null;
        CompareTwo = null;
        CombatTutorialManager.Instance.ResetData();

        // The screen is undimmed 1 s after the abilities start, then the end check runs.
        yield return new WaitForSeconds(1);
        ScreenDimmer.TutorialScreenDim(DUELLUI.NONE, false, null);
        CheckGameOver();

        yield return null;

        // After the end check, the next step depends on who is acting and how far the turn has
        // got.
        if (isGameOver)
        {
            yield break;
        }
        else if (!isPlayerTurn)
        {
            // If the enemy played this minion after its first pair, the flag is cleared and the AI
            // flips again.
            if (_enemyPairDone)
            {
                _enemyPairDone = false;
                StartCoroutine(AIPlayer(1));
            }
            else if (_enemyTurnCount == 1)
            {
                // On the enemy's first turn the advisor opens instead of ending the turn.
                ActivateAdvisor();
            }
            else
            {
                Invoke("EndTurn", 1);
            }
        }
        else
        {
            // End Player Turn if he already cards
            if (_cardsTried)
            {
                // The player's turn ends if cards were already tried; otherwise the board reopens
                // after 1 s.
                Invoke("EndTurn", 1);
            }
            else
            {
                StartCoroutine(ActivateGameBoard(1));
            }
        }
    }

    /// <summary>
    /// Chooses and flips the enemy's first card for this attempt; the second card follows 3 s later
    /// through WaitAndOpenAgain.
    /// </summary>
    private IEnumerator AIPlayer(float waitTime)
    {
        if (isGameOver)
        {
            yield break;
        }

        // Incremented before the wait so the switch below and assignTexture see this attempt's
        // subturn number.
        _enemySubturn++;

        yield return new WaitForSeconds(waitTime);


        GameObject choosenMonster = null;

        // Turn 1 flips at random; turns 2 and later first draw a minion while none has been played
        // this turn, then pick from the script or at random.
        switch (_enemyTurnCount)
        {
            case 1:
                choosenMonster = GetUnrevealedMonster();
                break;
            case 2:
                if (!_minionPlayed)
                {
                    yield return StartCoroutine(GenerateMinions(1, true, _enemyMinionStart.transform.position));
                }
                // Enemy turn 2, subturn 2 starts with a card of MonsterID 2 or a random free one.
                if (_enemySubturn == 2)
                {
                    choosenMonster = GetEqualMonsterForPair(2);
                }
                else
                {
                    choosenMonster = GetUnrevealedMonster();
                }
                break;

            case 3:
                if (!_minionPlayed)
                {
                    yield return StartCoroutine(GenerateMinions(1, true, _enemyMinionStart.transform.position));
                }
                // Enemy turn 3 starts subturn 1 with a card of MonsterID 5 and subturn 2 with a
                // random free card.
                if (_enemySubturn == 1)
                {
                    choosenMonster = GetEqualMonsterForPair(5);
                }
                else if (_enemySubturn == 2)
                {
                    choosenMonster = GetUnrevealedMonster();
                }
                break;

            default:
                if (!_minionPlayed)
                {
                    yield return StartCoroutine(GenerateMinions(1, true, _enemyMinionStart.transform.position));
                }
                choosenMonster = GetUnrevealedMonster();
                break;
        }

        // Flipping the card is left to the card's own uncover animation.
        choosenMonster.GetComponent<CombatTutorialMonster>().PlayUncoverAnimation();

        StartCoroutine(WaitAndOpenAgain());

    }

    /// <summary>
    /// Waits 3 s so the first card can be seen before the second one is flipped.
    /// </summary>
    private IEnumerator WaitAndOpenAgain()
    {
        yield return new WaitForSeconds(3f);

        SecondEnemyMonster();
    }


    /// <summary>
    /// Picks the enemy's second card to go with the first card's script: a miss on turn 2 subturn
    /// 2, a pair on turn 3 subturn 1 and a miss on turn 3 subturn 2.
    /// </summary>
    private void SecondEnemyMonster()
    {
        if (isGameOver)
        {
            return;
        }

        GameObject secondChoosenMonster = null;
        switch (_enemyTurnCount)
        {
            case 1:
                secondChoosenMonster = GetUnrevealedMonster();
                break;
            case 2:
                // Turn 2 subturn 2 opens a MonsterID 1 card next to the first card's 2.
                if (_enemySubturn == 2)
                {
                    secondChoosenMonster = GetUnrevealedMonsterByID(1);
                }
                else
                {
                    secondChoosenMonster = GetUnrevealedMonster();
                }
                break;
            case 3:
                // Turn 3 subturn 1 looks for a second MonsterID 5 card to complete the pair.
                if (_enemySubturn == 1)
                {
                    secondChoosenMonster = GetEqualMonsterForPair(5);
                }
                else if (_enemySubturn == 2)
                {
                    // Passing true leaves out cards with the open card's MonsterID, so this
                    // attempt misses whenever another ID is still face down.
                    secondChoosenMonster = GetUnrevealedMonster(true);
                }
                break;
                
            default:
                secondChoosenMonster = GetUnrevealedMonster();
                break;
        }

        secondChoosenMonster.GetComponent<CombatTutorialMonster>().PlayUncoverAnimation();

    }

    /// <summary>
    /// Turns back face-up cards that were not matched and updates block states, with the manager's
    /// reset flag set for 1 s.
    /// </summary>
    private IEnumerator ResetBoard()
    {
        // isResetActiv stays true during the 1 s cover animation and is cleared after it.
        CombatTutorialManager.Instance.isResetActiv = true;

        for (int i = 0; i < BOARD_MONSTER_COUNT; i++)
        {

            // Blocked cards get their block updated at every turn change.
            if (_monster[i].GetComponent<CombatTutorialMonster>().isBlocked)
            {
                _monster[i].GetComponent<CombatTutorialMonster>().UpdateBlock();
            }

            // A card that is face up but not part of a pair is turned face down and disabled.
            if (!_monster[i].GetComponent<CombatTutorialMonster>().revealed
                && _monster[i].GetComponent<CombatTutorialMonster>().frontFacing)
            {
                // wasRevealed lets GetUnrevealedMonster prefer cards that have never been shown.
                _monster[i].GetComponent<CombatTutorialMonster>().wasRevealed = true;
                _monster[i].GetComponent<CombatTutorialMonster>().PlayCoverAnimation();
                _monster[i].GetComponent<CombatTutorialMonster>().SelectionFrame.SetActive(false);
                _monster[i].GetComponent<Button>().interactable = false;
            }
        }

        yield return new WaitForSeconds(1);

        CombatTutorialManager.Instance.isResetActiv = false;
    }

    /// <summary>
    /// After the wait, only cards that are neither matched nor blocked get a selection frame and a
    /// clickable button.
    /// </summary>
    private IEnumerator ActivateGameBoard(float waitTime = 0)
    {
        yield return new WaitForSeconds(waitTime);
        for (int i = 0; i < BOARD_MONSTER_COUNT; i++)
        {
            if (!_monster[i].GetComponent<CombatTutorialMonster>().revealed
                    && !_monster[i].GetComponent<CombatTutorialMonster>().isBlocked)
            {
                _monster[i].GetComponent<CombatTutorialMonster>().SelectionFrame.SetActive(true);
                _monster[i].GetComponent<Button>().interactable = true;
            }
        }
    }

    /// <summary>
    /// Enables champion dragging after the wait, unless a minion or the champion was already played
    /// this turn.
    /// </summary>
    private IEnumerator ActivateChampion(float waitTime = 0)
    {
        if (_championPlayed || _minionPlayed)
        {
            yield break;
        }

        yield return new WaitForSeconds(waitTime);
        PlayerChampion.GetComponent<CombatTutorialChampion>().enableDragging(true);
    }

    /// <summary>
    /// Enables dragging and frames for every minion in the player's hand after the wait, unless
    /// something was already played this turn.
    /// </summary>
    private IEnumerator ActivateMinions(float waitTime = 0)
    {
        if (_minionPlayed || _championPlayed)
        {
            yield break;
        }

        yield return new WaitForSeconds(waitTime);
        foreach (var ctm in _currentActivePlayerMinions)
        {
            ctm.GetComponent<CombatTutorialMinion>().enableDragging(true);
            ctm.GetComponent<CombatTutorialMinion>().SelectionFrame.SetActive(true);
        }
    }

    /// <summary>
    /// Turns dragging and frames off for every minion in the player's hand.
    /// </summary>
    public void DeactivateMinions()
    {
        foreach (var ctm in _currentActivePlayerMinions)
        {
            ctm.GetComponent<CombatTutorialMinion>().enableDragging(false);
            ctm.GetComponent<CombatTutorialMinion>().SelectionFrame.SetActive(false);
        }
    }

    public void DeactivateChampion()
    {
        PlayerChampion.GetComponent<CombatTutorialChampion>().enableDragging(false);
    }

    /// <summary>
    /// Enables a single minion by its position in the player's hand; the index must be within the
    /// hand list.
    /// </summary>
    private void ActivateSpecificMinion(int index)
    {
        _currentActivePlayerMinions[index].GetComponent<CombatTutorialMinion>().SelectionFrame.SetActive(true);
        _currentActivePlayerMinions[index].GetComponent<CombatTutorialMinion>().enableDragging(true);
    }

    /// <summary>
    /// Frames off and buttons disabled for all 12 cards, including matched ones.
    /// </summary>
    public void deactivateGameBoard()
    {
        for (int i = 0; i < BOARD_MONSTER_COUNT; i++)
        {
            _monster[i].GetComponent<CombatTutorialMonster>().SelectionFrame.SetActive(false);
            _monster[i].GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Picks a random face-down, unmatched, unblocked card with the given MonsterID, or with the
    /// open card's MonsterID when id is -1, which requires CompareOne to be set.
    /// </summary>
    private GameObject GetEqualMonsterForPair(int id = -1)
    {
        GameObject choosenMonster = null;

        List<GameObject> equalMonsters = new List<GameObject>();
        if (id > -1)
        {
            equalMonsters = _monster.Where(m => !m.GetComponent<CombatTutorialMonster>().revealed
                && !m.GetComponent<CombatTutorialMonster>().frontFacing
                && !m.GetComponent<CombatTutorialMonster>().isBlocked
                && m.GetComponent<CombatTutorialMonster>().MonsterID == id).ToList();
        }
        else
        {
            equalMonsters = _monster.Where(m => !m.GetComponent<CombatTutorialMonster>().revealed
                && !m.GetComponent<CombatTutorialMonster>().frontFacing
                && !m.GetComponent<CombatTutorialMonster>().isBlocked
                && m.GetComponent<CombatTutorialMonster>().MonsterID == CombatTutorialManager.Instance.CompareOne.MonsterID).ToList();
        }

        // Falls back to any free card when no card with that ID is left.
        if (equalMonsters.Count == 0)
        {
            choosenMonster = GetUnrevealedMonster();
        }
        else
        {
            // The int overload of Random.Range excludes the upper bound, so every index in the
            // list is a possible pick.
            int index = UnityEngine.Random.Range(0, equalMonsters.Count);
            choosenMonster = equalMonsters[index];
        }

        return choosenMonster;
    }

    /// <summary>
    /// Returns a random face-down, unmatched, unblocked card, preferring cards that have never been
    /// shown.
    /// </summary>
    private GameObject GetUnrevealedMonster(bool useRevealed = false)
    {
        GameObject choosenMonster = null;
        List<GameObject> unrevealedMonsters = null;

        // With useRevealed and a card already open, cards with the open card's MonsterID are left
        // out and cards seen earlier are allowed.
        if (useRevealed && CombatTutorialManager.Instance.FirstCard)
        {
            unrevealedMonsters = _monster.Where(m => !m.GetComponent<CombatTutorialMonster>().revealed
                && !m.GetComponent<CombatTutorialMonster>().isBlocked
                && !m.GetComponent<CombatTutorialMonster>().frontFacing
                && m.GetComponent<CombatTutorialMonster>().MonsterID != CombatTutorialManager.Instance.CompareOne.MonsterID).ToList();

        }
        else
        {
            // Otherwise only cards never shown before are candidates.
            unrevealedMonsters = _monster.Where(m => !m.GetComponent<CombatTutorialMonster>().revealed
                && !m.GetComponent<CombatTutorialMonster>().wasRevealed
                && !m.GetComponent<CombatTutorialMonster>().isBlocked
                && !m.GetComponent<CombatTutorialMonster>().frontFacing).ToList();
        }
        
        // Fallback when every free card was seen before: any face-down card, still excluding the
        // first card's ID once one is open while other cards remain.
        if (unrevealedMonsters.Count == 0)
        {
            if (!CombatTutorialManager.Instance.FirstCard)
            {
                unrevealedMonsters = _monster.Where(m => !m.GetComponent<CombatTutorialMonster>().revealed
                    && !m.GetComponent<CombatTutorialMonster>().isBlocked
                    && !m.GetComponent<CombatTutorialMonster>().frontFacing).ToList();
            }
            else
            {
                unrevealedMonsters = _monster.Where(m => !m.GetComponent<CombatTutorialMonster>().revealed
                    && !m.GetComponent<CombatTutorialMonster>().isBlocked
                    && !m.GetComponent<CombatTutorialMonster>().frontFacing
                    && m.GetComponent<CombatTutorialMonster>().MonsterID != CombatTutorialManager.Instance.CompareOne.MonsterID).ToList();
                if (unrevealedMonsters.Count == 0)
                {
                    unrevealedMonsters = _monster.Where(m => !m.GetComponent<CombatTutorialMonster>().revealed
                        && !m.GetComponent<CombatTutorialMonster>().isBlocked
                        && !m.GetComponent<CombatTutorialMonster>().frontFacing).ToList();
                }
            }

        }
        // At least one free face-down card must remain here, because an empty list would leave no
        // index to take.
        int index = UnityEngine.Random.Range(0, unrevealedMonsters.Count);
        choosenMonster = unrevealedMonsters[index];

        return choosenMonster;
    }

    /// <summary>
    /// Picks a random free face-down card with the given MonsterID, or any free face-down card when
    /// none has it.
    /// </summary>
    private GameObject GetUnrevealedMonsterByID(int creatureID)
    {
        GameObject choosenMonster = null;
        List<GameObject> unrevealedMonsters = _monster.Where(m => !m.GetComponent<CombatTutorialMonster>().revealed
            && !m.GetComponent<CombatTutorialMonster>().frontFacing
            && !m.GetComponent<CombatTutorialMonster>().isBlocked
            && m.GetComponent<CombatTutorialMonster>().MonsterID == creatureID).ToList();

        // The fallback ignores the ID, so the flip still happens but the scripted miss is not
        // guaranteed.
        if (unrevealedMonsters.Count == 0)
        {
            unrevealedMonsters = _monster.Where(m => !m.GetComponent<CombatTutorialMonster>().revealed
                && !m.GetComponent<CombatTutorialMonster>().isBlocked
                && !m.GetComponent<CombatTutorialMonster>().frontFacing).ToList();
        }

        int index = UnityEngine.Random.Range(0, unrevealedMonsters.Count);
        choosenMonster = unrevealedMonsters[index];

        return choosenMonster;
    }

    /// <summary>
    /// An ability sequence can change champion health, so the end check is repeated once it
    /// finishes.
    /// </summary>
    private void OnTutorialSequenzReady()
    {
        CheckGameOver();
    }

    /// <summary>
    /// Ends the duel when all 12 cards are matched or either champion's health is 0 or below.
    /// </summary>
    private void CheckGameOver()
    {
        List<GameObject> unrevealedMonsters = _monster.Where(m => !m.GetComponent<CombatTutorialMonster>().revealed).ToList();
        // With no face-down card left there is nothing to flip, so an empty board also counts as
        // the end of the duel.
        if (unrevealedMonsters.Count == 0 || EnemyChampion.GetComponent<CombatTutorialChampion>().currentHealth <= 0
            || PlayerChampion.GetComponent<CombatTutorialChampion>().currentHealth <= 0)
        {
            isGameOver = true;
            PlayGameOverAnimation();
            deactivateGameBoard();
            DeactivateChampion();
            DeactivateMinions();
            // Stops this component's coroutines, which halts queued AI flips and delayed control
            // activations.
            StopAllCoroutines();

            // The static events are unsubscribed here so this duel's handlers do not fire for
            // later events.
            CombatTutorialMinion.EventMinionDestroy -= OnCombatTutorialMinionDestroy;
            TutorialAbilityManager.EventTutorialBanishMinionReady -= OnEventTutorialBanishMinionReady;
            TutorialAbilityManager.EventTutorialSequenzReady -= OnTutorialSequenzReady;
        }
    }

    /// <summary>
    /// Plays the defeat dim and the lost-game animation on this object, whichever end condition
    /// triggered it.
    /// </summary>
    private void PlayGameOverAnimation()
    {

        ScreenDimmer.TutorialScreenDim(DUELLUI.DEFEAT, false, null);
        GetComponent<Animation>().Play("TutorialLostGamePlayer");
    }

    /// <summary>
    /// Moves the advisor to its next entry and removes the enemy champion from the board if its
    /// health has reached 0.
    /// </summary>
    public override void NextState()
    {
        // Increments before ActivateAdvisor, so the advisor shows the following entry rather than
        // the current one.
        _contentIndex++;
        ActivateAdvisor();

        // The enemy champion is destroyed and its skill icon hidden only when its health is 0 or
        // below.
        if (EnemyChampion.GetComponent<CombatTutorialChampion>().currentHealth <= 0)
        {
            EnemyChampion.GetComponent<CombatTutorialChampion>().DestroyCreature();
            EnemyChampion.GetComponent<CombatTutorialChampion>().skillIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reverses Execute's camera and music changes before handing off to the next tutorial state.
    /// </summary>
    public void Continue()
    {
        Camera.main.orthographic = true;
        AudioManager.PlayAudio(BGMFILES.MAINTHEME, 1f);
        ChangeTutorialState();
    }
}
