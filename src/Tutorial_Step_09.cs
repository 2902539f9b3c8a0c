/*
 * Runs a memory-style tutorial duel: after a delay it builds a board of eight face-down cards,
 * then EndTurn alternates player turns and scripted enemy turns. Each turn's two picks arrive in
 * CheckForReveal. A matching pair stays revealed, fires an ability list of the creature and gives
 * the same side another pick, while a miss normally passes the turn. The static isPlayerTurn and
 * the CompareOne/CompareTwo pick state are shared across these steps. CheckGameOver ends the duel
 * when every card is matched or a champion falls.
 */
#region

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class Tutorial_Step_09 : TutorialDuelBase
{
    /// <summary>
    /// Static, so it is shared by every instance and keeps its value between duels; Execute sets it
    /// to false before the first EndTurn flips it.
    /// </summary>
    public static bool isPlayerTurn = true;

    public GameObject PlayerChampion;
    public GameObject EnemyChampion;
    /// <summary>
    /// Delay between the buildup animations of consecutive cards, so card 7 starts 0.7 seconds
    /// after card 0.
    /// </summary>
    private const float MONSTER_BUILDUP_TIME = 0.1f;
    /// <summary>
    /// Eight cards in two rows of four; the board loops index _monster up to this count, so it must
    /// hold at least eight entries.
    /// </summary>
    private const uint BOARD_MONSTER_COUNT = 8;
    /// <summary>
    /// Row object that LoadBoard is currently filling; replaced every fourth card.
    /// </summary>
    private GameObject currentrowholder;

    [SerializeField]
    private bool _playerStartFirst;
    /// <summary>
    /// Until this is set, an enemy miss stops on the advisor instead of ending the turn.
    /// </summary>
    private bool _enemyFirstMove;
    /// <summary>
    /// Makes the champion drag intro run only once, on a player turn that follows enemy turn one.
    /// </summary>
    private bool _championIntroReady;

    //METHOD FOR THE PREMADE AI
    [SerializeField]
    private int _enemyFirstMonsterIndex;
    [SerializeField]
    private int _enemySecondMonsterIndex;
    [SerializeField]
    private int _enemyMonsterIDForPair;
    /// <summary>
    /// Indices into _monsterData already handed to a card; assignTexture and FindUnusedCreatureData
    /// both read and extend it to skip taken entries.
    /// </summary>
    public List<int> usedIndices = new List<int>();

    public override void Execute()
    {
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);

        //Change Back from Orthographic Camera
        Camera.main.orthographic = false;
        AudioManager.PlayAudio(BGMFILES.DUELTHEME);

        StartCoroutine(BoardBuildupDelay());

        isPlayerTurn = false;

        //Add ChampionInfoActivator
        PlayerChampion.GetComponent<CombatTutorialChampion>().visualization.gameObject.AddComponent<CombatTutorialCreatureInfoActivator>();
        PlayerChampion.GetComponent<CombatTutorialChampion>().visualization.gameObject.GetComponent<CombatTutorialCreatureInfoActivator>().data = _championData[0];

        EnemyChampion.GetComponent<CombatTutorialChampion>().visualization.gameObject.AddComponent<CombatTutorialCreatureInfoActivator>();
        EnemyChampion.GetComponent<CombatTutorialChampion>().visualization.gameObject.GetComponent<CombatTutorialCreatureInfoActivator>().data = _championData[1];

        EnemyChampion.GetComponent<CombatTutorialChampion>().data = _championData[1];
        PlayerChampion.GetComponent<CombatTutorialChampion>().data = _championData[0];

        EnemyChampion.GetComponent<CombatTutorialChampion>().Init();
        PlayerChampion.GetComponent<CombatTutorialChampion>().Init();

        //Lifebarstuff
        EnemyChampion.GetComponent<CombatTutorialChampion>().lifeBarDivisor = enemyHealthPerSegment;
        PlayerChampion.GetComponent<CombatTutorialChampion>().lifeBarDivisor = playerHealthPerSegment;

        EnemyChampion.GetComponent<CombatTutorialChampion>().maxHealth = enemyHealth;
        PlayerChampion.GetComponent<CombatTutorialChampion>().maxHealth = playerHealth;

        // Registers both champions in the static fields of TutorialAbilityManager before any
        // ability is handled by playHitEffect or ChampionPlayed.
        TutorialAbilityManager.enemyChampion = EnemyChampion.GetComponent<CombatTutorialChampion>();
        TutorialAbilityManager.playerChampion = PlayerChampion.GetComponent<CombatTutorialChampion>();
    }

    /// <summary>
    /// Advances the advisor content and hides the hint box. Only while _enemyFirstMove is still
    /// false does it also schedule EndTurn after one second and clear the pick state, completing
    /// the enemy miss that CheckForReveal left pending when it showed the advisor.
    /// </summary>
    public void IncreaseIndex()
    {
        _contentIndex++;

        //Disable TextBox
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);
        _overlay.SetActive(false);
        _textBackground.gameObject.SetActive(false);

        if (!_enemyFirstMove)
        {
            _enemyFirstMove = true;
            Invoke("EndTurn", 1f);

            this.FirstCard = false;
            this.SecondCard = false;
            CompareOne = null;
            CompareTwo = null;
            SingletonMonobehaviour<CombatTutorialManager>.Instance.ResetData();
        }
    }


    //"Fake" Board Hover Effect
    private IEnumerator BoardBuildupDelay()
    {
        yield return new WaitForSeconds(4f);

        //Real Board Buildup
        yield return StartCoroutine(LoadBoard());
    }

    /// <summary>
    /// Creates the eight cards row by row, starts their staggered buildup, waits until it has
    /// finished and then schedules the first EndTurn.
    /// </summary>
    private IEnumerator LoadBoard()
    {
        for (int i = 0; i < BOARD_MONSTER_COUNT; i++)
        {
            // A new row starts at i = 0 and i = 4; the first row (i % 8 == 0) gets left padding
            // 135 and the second -135, shifting the rows against each other.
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

            GameObject obj = Instantiate(tutorialCreature);
            obj.transform.SetParent(currentrowholder.transform, false);

            obj.SetActive(true);
            _monster.Add(obj);

            // The started coroutine touches only card 0 before its first yield and reaches later
            // indices after MONSTER_BUILDUP_TIME, by which point this loop has added all eight
            // cards.
            StartCoroutine(BoardBuildupCoroutine());
        }

        //wait till first buildup is done        
        float buildUptime = _monster[0].GetComponentInChildren<Animation>().GetClip("MonsterBoardBuildup").length;
        // The clip length comes from card 0; 0.8 seconds covers the 0.7 second stagger before card
        // 7 starts, so with a 0.5 second clip the wait is 1.3 seconds and ends after the last
        // card's clip.
        yield return new WaitForSeconds(0.8f + buildUptime);

        yield return null;

        //AutoStart First Turn For Enemy
        Invoke("EndTurn", 1f);
    }
    /// <summary>
    /// Plays the buildup card by card, showing each image and setting ID to the card's position in
    /// _monster; PairFound later uses these IDs as dim exceptions.
    /// </summary>
    private IEnumerator BoardBuildupCoroutine()
    {
        for (int i = 0; i < BOARD_MONSTER_COUNT; i++)
        {
            _monster[i].GetComponentInChildren<Animation>().Play("MonsterBoardBuildup");
            _monster[i].GetComponentInChildren<RawImage>().enabled = true;
            _monster[i].GetComponent<CombatTutorialMonster>().ID = i;
            yield return new WaitForSeconds(MONSTER_BUILDUP_TIME);
        }
    }

    /// <summary>
    /// Nothing happens until both pick flags are set; then the board is locked, and two cards with
    /// equal MonsterID are marked revealed and handed to PairFound. A miss schedules EndTurn in two
    /// seconds and clears the pick state, unless it is an enemy miss while _enemyFirstMove is
    /// false, which stops on the advisor and leaves the state for IncreaseIndex.
    /// </summary>
    public void CheckForReveal(bool firstCard, bool secondCard, CombatTutorialMonster compareOne, CombatTutorialMonster compareTwo)
    {
        this.FirstCard = firstCard;
        this.SecondCard = secondCard;
        CompareOne = compareOne;
        CompareTwo = compareTwo;

        if (this.FirstCard && SecondCard)
        {
            deactivateGameBoard();
            if (CompareOne && CompareTwo && CompareOne.MonsterID == CompareTwo.MonsterID)
            {
                CompareOne.GetComponentInParent<CombatTutorialMonster>().revealed = true;
                CompareTwo.GetComponentInParent<CombatTutorialMonster>().revealed = true;

                if (!isPlayerTurn && _enemyTurnCount == 2 && !_enemyPairDone)
                {
                    _enemyPairDone = true;
                }

                // Only the first pair of the duel waits one second before PairFound continues;
                // later pairs proceed at once.
                if (!this._firstPlayerPair)
                {
                    this._firstPlayerPair = true;
                    StartCoroutine(PairFound(1f));
                }
                else
                {
                    StartCoroutine(PairFound(0f));
                }
            }
            else
            {
                if (!isPlayerTurn && !_enemyFirstMove)
                {
                    ActivateAdvisor();
                    return;
                }

                Invoke("EndTurn", 2f);

                this.FirstCard = false;
                this.SecondCard = false;
                CompareOne = null;
                CompareTwo = null;
                SingletonMonobehaviour<CombatTutorialManager>.Instance.ResetData();
            }
        }
    }

    /// <summary>
    /// Plays the pair effect, dims everything except the two matched cards by their board IDs and
    /// shows the matched texture. CompareOne and CompareTwo are read here and inside
    /// playPairHolderAnimation, so they are cleared only at the end.
    /// </summary>
    private IEnumerator PairFound(float wait)
    {
        yield return new WaitForSeconds(wait);

        playPairHolderAnimation();

        List<int> dimExeptions = new List<int>();
        dimExeptions.Add(CompareOne.ID);
        dimExeptions.Add(CompareTwo.ID);
        ScreenDimmer.TutorialScreenDim(DUELLUI.NONE, true, dimExeptions);

        //Pair Effect
        PairTexture.texture = _monsterTexture[CompareOne.MonsterID];
        this.FirstCard = false;
        this.SecondCard = false;
        CompareOne = null;
        CompareTwo = null;

        SingletonMonobehaviour<CombatTutorialManager>.Instance.ResetData();
    }

    /// <summary>
    /// Shows the hint for the current _contentIndex using only entry 0 of its advisorData:
    /// position, localized text and the tap-to-continue marker. The cut-out overlay is only
    /// switched on here, never off, so IncreaseIndex and OnChampionMove hide it themselves.
    /// </summary>
    public void ActivateAdvisor(bool activateClickOverlay = true)
    {
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(activateClickOverlay);

        _textBackground.gameObject.transform.localPosition = _advisorData[_contentIndex].advisorData[0].position;

        _textReference.text = Localization.Get(_advisorData[_contentIndex].advisorData[0].locaKey);
        _tabToContinueReference.gameObject.SetActive(_advisorData[_contentIndex].advisorData[0].tabToContinueActive);

        if (_advisorData[_contentIndex].advisorData[0].cutOutTargetActive)
        {
            _overlay.SetActive(true);
        }

        _textBackground.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows every child of PairHolder with the pair animation, then after three seconds gives the
    /// next pick to the same side instead of ending the turn: the board for the player, AIPlayer
    /// for the enemy. The creature data is taken from CompareOne now, so the hit effect keeps it
    /// after PairFound clears the references.
    /// </summary>
    private void playPairHolderAnimation()
    {
        for (int i = 0; i < PairHolder.transform.childCount; i++)
        {
            Transform child = PairHolder.transform.GetChild(i);
            child.gameObject.SetActive(true);
            PairHolder.GetComponent<Animation>().Play("DuelPairAnimation");
        }

        if (isPlayerTurn)
        {
            StartCoroutine(ActivateGameBoard(3f));
        }
        else
        {
            StartCoroutine(AIPlayer(3f));
        }
        CreatureData tempCreature = CompareOne.GetComponent<CombatTutorialCreature>().data;
        StartCoroutine(playHitEffect(tempCreature));
    }

    /// <summary>
    /// After 1.5 seconds, fires one ability list by who found the pair: on the player's turn an
    /// enemy creature gives its negative list and a player creature its positive one, and the
    /// enemy's turn swaps this. For example, the enemy matching an enemy creature runs
    /// tutorialAbilitiesPositive.
    /// </summary>
    private IEnumerator playHitEffect(CreatureData data)
    {
        yield return new WaitForSeconds(1.5f);

        //AbilityCommands
        if (isPlayerTurn)
        {
            if (data.isEnemyCreature)
                StartCoroutine(TutorialAbilityManager.HandleAbilities(data.tutorialAbilitiesNegative));
            else
                StartCoroutine(TutorialAbilityManager.HandleAbilities(data.tutorialAbilitiesPositive));
        }
        else
        {
            if (data.isEnemyCreature)
                StartCoroutine(TutorialAbilityManager.HandleAbilities(data.tutorialAbilitiesPositive));
            else
                StartCoroutine(TutorialAbilityManager.HandleAbilities(data.tutorialAbilitiesNegative));
        }

        CompareOne = null;
        CompareTwo = null;

        yield return new WaitForSeconds(1f);
        ScreenDimmer.TutorialScreenDim(DUELLUI.NONE, false, null);
        // If the duel is over, StopAllCoroutines in CheckGameOver also halts this coroutine, so
        // nothing after it runs.
        CheckGameOver();

        yield return null;
    }

    /// <summary>
    /// Flips the turn, covers unmatched face-up cards and clears the manager's pick state. A player
    /// turn is counted and tracked, and after the badge animation either starts the one-time
    /// champion intro or reopens the board. An enemy turn is counted, blocks champion dragging and
    /// starts AIPlayer after the badge.
    /// </summary>
    private void EndTurn()
    {
        isPlayerTurn = !isPlayerTurn;
        StartCoroutine(ResetBoard());
        SingletonMonobehaviour<CombatTutorialManager>.Instance.ResetData();

        if (isPlayerTurn)
        {
            _playerTurnCount++;
            TutorialManager.TrackCombatProgress(2, _playerTurnCount, (int)TrackingState);
            AudioManager.PlayAudio(SFXFILES.DUELYOURTURN);
            turnBadge.GetComponentInChildren<Text>().text = Localization.Get("DUEL_YOUR_TURN");
            turnBadge.GetComponent<Animation>().Play();
            if (!_championIntroReady && _enemyTurnCount == 1)
            {
                _championIntroReady = true;

                StartCoroutine(ChampionIntroRoutine(turnBadge.GetComponent<Animation>().clip.length));
            }
            else
            {
                StartCoroutine(ActivateGameBoard(turnBadge.GetComponent<Animation>().clip.length));
            }
        }
        else
        {
            _enemyTurnCount++;
            PlayerChampion.GetComponent<CombatTutorialChampion>().enableDragging(false);
            AudioManager.PlayAudio(SFXFILES.DUELENEMYTURN);
            turnBadge.GetComponentInChildren<Text>().text = Localization.Get("DUEL_OPPONENT_TURN");
            turnBadge.GetComponent<Animation>().Play();
            StartCoroutine(AIPlayer(turnBadge.GetComponent<Animation>().clip.length));

        }
    }

    /// <summary>
    /// After the badge animation, shows the advisor without the click overlay and lets the player
    /// drag the champion; OnChampionMove stays subscribed until a move reports done.
    /// </summary>
    private IEnumerator ChampionIntroRoutine(float wait)
    {
        yield return new WaitForSeconds(wait);

        ActivateAdvisor(false);

        CombatTutorialChampion.EventTutorialChampionMove += OnChampionMove;
        PlayerChampion.GetComponent<CombatTutorialChampion>().enableDragging(true);
    }

    /// <summary>
    /// Hides the hint while the champion moves and shows it again when a move ends without done;
    /// only done removes the handler, so the hint can return any number of times before that.
    /// </summary>
    private void OnChampionMove(bool movement, bool done)
    {
        if (movement)
        {
            _overlay.SetActive(false);
            _textBackground.gameObject.SetActive(false);
        }
        else if (done)
        {
            CombatTutorialChampion.EventTutorialChampionMove -= OnChampionMove;
            _overlay.SetActive(false);
            _textBackground.gameObject.SetActive(false);
        }
        else
        {
            _overlay.SetActive(true);
            _textBackground.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// After one second fires the positive abilities of the player champion, clears the pick
    /// references, undims and checks for the end of the duel before reopening the board.
    /// </summary>
    public IEnumerator ChampionPlayed()
    {
        yield return new WaitForSeconds(1f);
        CreatureData tempCreature = PlayerChampion.GetComponent<CombatTutorialChampion>().data;

        StartCoroutine(TutorialAbilityManager.HandleAbilities( tempCreature.tutorialAbilitiesPositive));

        CompareOne = null;
        CompareTwo = null;

        yield return new WaitForSeconds(1f);
        ScreenDimmer.TutorialScreenDim(DUELLUI.NONE, false, null);
        CheckGameOver();

        yield return null;

        // CheckGameOver may call StopAllCoroutines, which halts coroutines this component started;
        // if this routine is one of them the board is not reopened.
        StartCoroutine(ActivateGameBoard(2f));
    }

    /// <summary>
    /// First enemy pick: after the given wait, uncovers a random face-down card, preferring unseen
    /// ones, and two seconds later WaitAndOpenAgain makes the second pick. Every turn count takes
    /// the same GetUnrevealedMonster path.
    /// </summary>
    private IEnumerator AIPlayer(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        GameObject choosenMonster = null;

        switch (_enemyTurnCount)
        {
            case 1:
                choosenMonster = GetUnrevealedMonster();
                break;

            case 2:
                choosenMonster = GetUnrevealedMonster();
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
        yield return new WaitForSeconds(2f);
        
        SecondEnemyMonster();
    }

    /// <summary>
    /// Chooses the second enemy card. On enemy turn one, while _enemyFirstMove is false, it takes a
    /// card matching the CompareOne of CombatTutorialManager and sets the flag; turn two always
    /// takes a matching card; every other case goes through GetUnrevealedMonster, which avoids a
    /// pair once no unseen cards are left.
    /// </summary>
    private void SecondEnemyMonster()
    {
        GameObject choosenMonster = null;

        switch (_enemyTurnCount)
        {
            case 1:
                if (!_enemyFirstMove)
                {
                    _enemyFirstMove = true;
                    choosenMonster = GetEqualMonsterForPair();
                }
                else
                {
                    choosenMonster = GetUnrevealedMonster();
                }
                break;

            case 2:
                choosenMonster = GetEqualMonsterForPair();
                break;

            default:
                choosenMonster = GetUnrevealedMonster();
                break;
        }

        choosenMonster.GetComponent<CombatTutorialMonster>().PlayUncoverAnimation();
    }

    /// <summary>
    /// Returns the lowest _monsterData index not yet in usedIndices and records it. With
    /// usedIndices {0, 2}, index 0 is skipped and index 1 is free, so 1 is added and
    /// _monsterData[1] returned.
    /// </summary>
    private CreatureData FindUnusedCreatureData()
    {
        int i = 0;
        bool alreadyUsed = false;
        for (i = 0; i < _monsterData.Count; i++)
        {
            alreadyUsed = false;
            for (int j = 0; j < usedIndices.Count; j++)
            {
                if (usedIndices[j] == i)
                {
                    alreadyUsed = true;
                }
            }
            if (!alreadyUsed)
            {
                usedIndices.Add(i);
                break;
            }
        }
        return _monsterData[i];
    }

    /// <summary>
    /// Takes _monsterData at j when that index is still free, otherwise the lowest free index, then
    /// copies texture, ID and info data to the card, marks the data used and advances j.
    /// </summary>
    public void assignTexture(CombatTutorialMonster reference)
    {
        CreatureData data = _monsterData[j];
        bool alreadyUse = false;
        for (int i = 0; i < usedIndices.Count; i++)
        {
            if (usedIndices[i] == j)
                alreadyUse = true;
        }
        if (!alreadyUse)
        {
            usedIndices.Add(j);
        }
        else
        {
            data = FindUnusedCreatureData();
        }
        reference.GetComponentInChildren<CombatTutorialMonster>().MonsterTexture = data.texture;
        reference.GetComponentInChildren<CombatTutorialMonster>().MonsterID = data.CreatureID;
        reference.GetComponentInChildren<CombatTutorialMonster>().data = data;
        reference.GetComponentInChildren<CombatTutorialMonster>().SetInfoData(data);
        data.SetUsage();
        data.dataIsUsed = true;
        j++;
    }
    /// <summary>
    /// Covers every face-up card that is not part of a matched pair, marks it wasRevealed so
    /// GetUnrevealedMonster treats it as seen, and disables it. isResetActiv stays true for two
    /// seconds while the cover animations play.
    /// </summary>
    private IEnumerator ResetBoard()
    {
        SingletonMonobehaviour<CombatTutorialManager>.Instance.isResetActiv = true;

        //Resets All Uncovered Monsters At Once
        for (int i = 0; i < BOARD_MONSTER_COUNT; i++)
        {
            if (!_monster[i].GetComponent<CombatTutorialMonster>().revealed
                && _monster[i].GetComponent<CombatTutorialMonster>().frontFacing)
            {
                _monster[i].GetComponent<CombatTutorialMonster>().wasRevealed = true;
                _monster[i].GetComponent<CombatTutorialMonster>().PlayCoverAnimation();
                _monster[i].GetComponent<CombatTutorialMonster>().SelectionFrame.SetActive(false);
                _monster[i].GetComponent<Button>().interactable = false;
            }
        }
        yield return new WaitForSeconds(2f);
        SingletonMonobehaviour<CombatTutorialManager>.Instance.isResetActiv = false;
    }

    private IEnumerator ActivateGameBoard(float waitTime = 0)
    {
        yield return new WaitForSeconds(waitTime);

        for (int i = 0; i < BOARD_MONSTER_COUNT; i++)
        {
            if (!_monster[i].GetComponent<CombatTutorialMonster>().revealed)
            {
                _monster[i].GetComponent<CombatTutorialMonster>().SelectionFrame.SetActive(true);
                _monster[i].GetComponent<Button>().interactable = true;
            }
        }
    }

    private void ActivateSpecificMonster(int index)
    {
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
    /// Picks at random among face-down, unmatched cards whose MonsterID equals the manager's
    /// CompareOne, seen cards included. Random.Range with int bounds excludes the upper bound, so
    /// two candidates give index 0 or 1.
    /// </summary>
    private GameObject GetEqualMonsterForPair()
    {
        GameObject returnMonster = null;

        List<GameObject> unrevealedMonsters = _monster.Where(m => m.GetComponent<CombatTutorialMonster>().revealed == false
                                                                                  && m.GetComponent<CombatTutorialMonster>().frontFacing == false
                                                                                  && m.GetComponent<CombatTutorialMonster>().MonsterID == SingletonMonobehaviour<CombatTutorialManager>.Instance.CompareOne.MonsterID).ToList();
        int rand = Random.Range(0, unrevealedMonsters.Count);
        returnMonster = unrevealedMonsters[rand];

        return returnMonster;
    }

    private GameObject GetUnrevealedMonster()
    {
        GameObject returnMonster = null;
        List<GameObject> unrevealedMonsters = _monster.Where(m => m.GetComponent<CombatTutorialMonster>().revealed == false
                                                                  && m.GetComponent<CombatTutorialMonster>().wasRevealed == false
                                                                  && m.GetComponent<CombatTutorialMonster>().frontFacing == false).ToList();

        // Once every card has been seen, seen cards are allowed back in. If a first card is
        // already chosen, its ID is excluded while other cards remain, so a random pick avoids a pair.
        if (unrevealedMonsters.Count == 0)
        {

            if (!SingletonMonobehaviour<CombatTutorialManager>.Instance.FirstCard)
            {
                unrevealedMonsters = _monster.Where(m => m.GetComponent<CombatTutorialMonster>().revealed == false
                                                                           && m.GetComponent<CombatTutorialMonster>().frontFacing == false).ToList();
            }
            else
            {
                unrevealedMonsters = _monster.Where(m => m.GetComponent<CombatTutorialMonster>().revealed == false
                                                                           && m.GetComponent<CombatTutorialMonster>().frontFacing == false
                                                                           && m.GetComponent<CombatTutorialMonster>().MonsterID != SingletonMonobehaviour<CombatTutorialManager>.Instance.CompareOne.MonsterID).ToList();
                if (unrevealedMonsters.Count == 0)
                {
                    unrevealedMonsters = _monster.Where(m => m.GetComponent<CombatTutorialMonster>().revealed == false
                                                                               && m.GetComponent<CombatTutorialMonster>().frontFacing == false).ToList();
                }
            }
        }
        int rand = Random.Range(0, unrevealedMonsters.Count);
        returnMonster = unrevealedMonsters[rand];

        return returnMonster;
    }
    /// <summary>
    /// Prefers an unseen, face-down, unmatched card with the given ID; if none exists it falls back
    /// to any face-down unmatched card, whatever its ID.
    /// </summary>
    private GameObject GetUnrevealedMonsterByID(int creatureID)
    {
        GameObject returnMonster = null;

        List<GameObject> unrevealedMonsters = _monster.Where(m => m.GetComponent<CombatTutorialMonster>().revealed == false
                                                                  &&m.GetComponent<CombatTutorialMonster>().wasRevealed == false
                                                                  && m.GetComponent<CombatTutorialMonster>().frontFacing == false
                                                                  && m.GetComponent<CombatTutorialMonster>().MonsterID == creatureID).ToList();
        if (unrevealedMonsters.Count == 0)
        {
            unrevealedMonsters = _monster.Where(m => m.GetComponent<CombatTutorialMonster>().revealed == false
                                                                       && m.GetComponent<CombatTutorialMonster>().frontFacing == false).ToList();
        }
        int rand = Random.Range(0, unrevealedMonsters.Count);
        returnMonster = unrevealedMonsters[rand];

        return returnMonster;
    }

    /// <summary>
    /// Ends the duel when every card is matched or either champion's health is at or below zero.
    /// StopAllCoroutines halts the pending coroutines of this component, such as a scheduled
    /// ActivateGameBoard or AIPlayer, before the CTLostGame clip plays and the board is locked.
    /// </summary>
    private void CheckGameOver()
    {
        var unrevealedMonsters = _monster.Where(find => find.GetComponent<CombatTutorialMonster>().revealed == false).ToList();
        if (unrevealedMonsters.Count == 0 || EnemyChampion.GetComponent<CombatTutorialChampion>().currentHealth <= 0
                                          || PlayerChampion.GetComponent<CombatTutorialChampion>().currentHealth <= 0)
        {
            StopAllCoroutines();
            PlayGameOverAnimation();
            deactivateGameBoard();
        }
    }

    private void PlayGameOverAnimation()
    {
        ScreenDimmer.TutorialScreenDim(DUELLUI.UI_ALL, false);
        GetComponent<Animation>().Play("CTLostGame");
    }

    /// <summary>
    /// Applies the lower of the two current healths as damage to both; with player 30 and enemy 50,
    /// each receives AddDamage(30).
    /// </summary>
    public override void ChampionGetBothMaxDmg()
    {
        int minHP = Mathf.Min(PlayerChampion.GetComponent<CombatTutorialChampion>().currentHealth,
                              EnemyChampion.GetComponent<CombatTutorialChampion>().currentHealth);

        PlayerChampion.GetComponent<CombatTutorialChampion>().AddDamage((uint)minHP);
        EnemyChampion.GetComponent<CombatTutorialChampion>().AddDamage((uint)minHP);
    }

    /// <summary>
    /// Left empty, so screen shake requests have no effect in this step.
    /// </summary>
    public override void ScreenShakeActivation(int strength)
    {
    }

    /// <summary>
    /// Each champion is checked on its own, so both can be removed and lose their skill icon in one
    /// call.
    /// </summary>
    public override void FadeoutDeadChampions()
    {
        if (PlayerChampion.GetComponent<CombatTutorialChampion>().currentHealth <= 0)
        {
            PlayerChampion.GetComponent<CombatTutorialChampion>().DestroyCreature();
            PlayerChampion.GetComponent<CombatTutorialChampion>().skillIcon.gameObject.SetActive(false);
        }

        if (EnemyChampion.GetComponent<CombatTutorialChampion>().currentHealth <= 0)
        {
            EnemyChampion.GetComponent<CombatTutorialChampion>().DestroyCreature();
            EnemyChampion.GetComponent<CombatTutorialChampion>().skillIcon.gameObject.SetActive(false);
        }
    }

    public override void NextState()
    {
        _contentIndex++;

        ActivateAdvisor();
    }

    /// <summary>
    /// Leaves the duel: restores the orthographic camera that Execute switched off and the main
    /// theme, then changes tutorial state.
    /// </summary>
    public void Continue()
    {
        Camera.main.orthographic = true;
        AudioManager.PlayAudio(BGMFILES.MAINTHEME);

        ChangeTutorialState();
    }
}
