/*
 * Builds the on-screen board for a two-player duel from DuelManager.init and then keeps it in step
 * with action events from the duel server. InitCoroutine runs the setup in order: it subscribes
 * the event handlers, loads the sprite sets, creates the hand minions, backgrounds, the monster
 * grid and the champions, and fills in player labels and mirrored unit IDs. It then tells the
 * server the client is ready and starts the duel-start animation. GetSpriteWithID serves every
 * creature picture from spritesNeededForDuel, so the sprite loading must finish before anything is
 * instantiated. The monster list, _board and creatureBackgrounds are shared between setup and the
 * later handlers for reveals, pairs, deck counts and shuffles, and CleanUp removes the same
 * handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The host GameObject must also carry a VerticalLayoutGroup and a GeneralUnit, which
/// InstantiateBoard and InitCoroutine read with GetComponent.
/// </summary>
public class CreatureManager : SingletonMonobehaviour<CreatureManager> {

	/// <summary>
	/// Timechunk between monster activation
	/// </summary>
	public float monsterBuildupTime = 0.1f;

	/// <summary>
	/// List of monsters in board
	/// </summary>
	private List<GameObject> monster = new List<GameObject>();

	/// <summary>
	/// When HEXAGONAL, InstantiateBoard pads the board 131 units on the left and appends an empty
	/// spacer to every even-numbered row, so neighbouring rows sit offset.
	/// </summary>
	public BOARDVISUALIZATION boardVisualization;

	/// <summary>
	/// Animation Curve for Deck movement animation
	/// </summary>
	public AnimationCurve animCurve;


	/// <summary>
	/// BoardWrapper
	/// </summary>
	public BoardWrapper wrapper;

	/// <summary>
	/// Card backgrounds keyed by SET_COLOR, loaded in InstantiateMinions; they are null until that
	/// coroutine has finished, so nothing that reads them may run earlier.
	/// </summary>
	private SpriteHolder creatureBackgrounds;

	/// <summary>
	/// True when intro animation is finished.
	/// </summary>
	private bool _animStartFinished;

	/// <summary>
	/// Read-only; set once the DUELSTART animation reports finished and never reset in this class.
	/// </summary>
	public bool animStartFinished {
		get { return _animStartFinished; }
	}

	/// <summary>
	/// List of all spritelists that are needed for the duel. 
	/// </summary>
	private List<SpriteHolder> spritesNeededForDuel = new List<SpriteHolder>();

	/// <summary>
	/// Skill icons keyed by champion creature ID, assigned during InitializeSprites.
	/// </summary>
	public SpriteHolder ChampionSkillIconSprites;
	/// <summary>
	/// Full-screen backgrounds keyed by SET_COLOR, loaded synchronously from Resources and read by
	/// InstantiateBackgrounds.
	/// </summary>
	private SpriteHolder _colorBackgrounds;
	/// <summary>
	/// InfoHeaders and DeckIcons are both filled from the craftresources.core bundle during
	/// InitializeSprites.
	/// </summary>
	public SpriteHolder InfoHeaders;
	public SpriteHolder DeckIcons;

	/// <summary>
	/// Representation of the duel board.
	/// </summary>
	Board _board;

	[SerializeField] private GameObject _tutorialOverlay;

	/// <summary>
	/// Write-only switch: 0 shows the overlay unless the tutorial is already marked done, 1 marks
	/// it done and hides it, and 2 hides it without marking; any other value does nothing.
	/// </summary>
	public int EnableTutorialOverlay {
		set {
			switch(value) {
				case 0:
					_tutorialOverlay.SetActive(!ObscuredPrefs.GetBool("MinionTutorialDone"));
					break;
				case 1:
					if(!ObscuredPrefs.GetBool("MinionTutorialDone")) {
						// The flag is persisted through ObscuredPrefs, so case 0 keeps the overlay
						// hidden in later duels too.
						ObscuredPrefs.SetBool("MinionTutorialDone", true);
					}
					_tutorialOverlay.SetActive(false);
					break;
				case 2:
					_tutorialOverlay.SetActive(false);
					break;
			}
		}
	}

	/// <summary>
	/// Returns as soon as the coroutine starts; callers that must wait for the full setup can poll
	/// animStartFinished.
	/// </summary>
	protected override void Init() {
		StartCoroutine(InitCoroutine());
	}

	/// <summary>
	/// Each yield blocks the next step, so the asset loads finish before anything uses their
	/// sprites.
	/// </summary>
	private IEnumerator InitCoroutine() {

		// The flag is static and outlives a duel, so it is cleared here in case a previous duel
		// ended during a pair animation.
		isPairAnimationActive = false;

		// Handlers are attached before the asset loads start; CleanUp detaches exactly this set of
		// seven.
		AnimationManager.OnAnimationMessageEvent += OnBoardBuildup;
		DuelManager.GetActionEvent<RPC_DS_Action_UpdateChampion>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_UPDATECHAMPION).ActionEvent += OnChampionUpdate;
		DuelManager.GetActionEvent<RPC_DS_Action_ModifyHP>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MODIFY_HP).ActionEvent += OnChampionHPUpdate;
		DuelManager.GetActionEvent<RPC_DS_Action_Update_BoardElement>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_UPDATE_BOARDELEMENT).ActionEvent += OnMonsterUpdate;
		DuelManager.GetActionEvent<RPC_DS_Action_MonsterPair>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MONSTERPAIR).ActionEvent += OnMonsterPair;
		DuelManager.GetActionEvent<RPC_DS_Action_MinionsInStack>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MINIONSINSTACK).ActionEvent += OnMinionStackChange;
		DuelManager.GetActionEvent<RPC_DS_Action_Shuffle>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_SHUFFLE).ActionEvent += OnShuffle;
		

		// Must complete first: InstantiateMinions, InstantiateBoard and InstantiateChampions all
		// look up creature pictures through spritesNeededForDuel.
		yield return StartCoroutine(InitializeSprites(DuelManager.init));
		
		// Loads creatureBackgrounds, which InstantiateBoard, InstantiateChampions and
		// InitializeMinion all read, then creates the init's minions in the hands.
		yield return StartCoroutine(InstantiateMinions(DuelManager.init));

		// Needs _colorBackgrounds, which InitializeSprites loaded from Resources.
		InstantiateBackgrounds(DuelManager.init);	

		InstantiateBoard(DuelManager.init);
		InstantiateChampions(DuelManager.init);
		
		// Own and enemy are found by the local player ID rather than by p1/p2, so each client sees
		// itself on the own side.
		RPC_Data_DS_Player ownPlayer = DuelManager.init.getPlayerByID(RPC_LS_ClientDatabaseInit.instance.playerData.playerId);
		RPC_Data_DS_Player enemyPlayer = DuelManager.init.getOtherPlayerByID(RPC_LS_ClientDatabaseInit.instance.playerData.playerId);

		wrapper.ownNameLabel.text = ownPlayer.name;
		wrapper.ownLevelBackground.sprite = XpManager.Instance.GetBadgeSpriteForLevel(ownPlayer.level, IMAGE_SIZE.SMALL);
		wrapper.ownLevelLabel.text = ownPlayer.level.ToString();
		wrapper.ownEloLabel.text = ownPlayer.elo.ToString();

		wrapper.enemyNameLabel.text = enemyPlayer.name;
		wrapper.enemyLevelBackground.sprite = XpManager.Instance.GetBadgeSpriteForLevel(enemyPlayer.level, IMAGE_SIZE.SMALL);
		wrapper.enemyLevelLabel.text = enemyPlayer.level.ToString();
		wrapper.enemyEloLabel.text = enemyPlayer.elo.ToString();

		// The IDs are mirrored, so a given unit has the same number on both clients. Player one's
		// deck is DECK_P1 and player two's is DECK_P2, whichever side of the screen it is drawn on.
		bool isPlayerOne = RPC_LS_ClientDatabaseInit.instance.playerData.playerId == DuelManager.init.p1.id;
		 
		wrapper.ownDeck.generalUnitID = (int)(isPlayerOne ? FIELD_ELEMENTS.DECK_P1 : FIELD_ELEMENTS.DECK_P2);
		wrapper.enemyDeck.generalUnitID = (int)(isPlayerOne ? FIELD_ELEMENTS.DECK_P2 : FIELD_ELEMENTS.DECK_P1);
		wrapper.ownHandHolderLeft.GetComponent<GeneralUnit>().generalUnitID = (int)(isPlayerOne ? FIELD_ELEMENTS.HAND_P1 : FIELD_ELEMENTS.HAND_P2);
		wrapper.enemyHandHolderLeft.GetComponent<GeneralUnit>().generalUnitID = (int)(isPlayerOne ? FIELD_ELEMENTS.HAND_P2 : FIELD_ELEMENTS.HAND_P1);
		wrapper.ownGraveyard.generalUnitID = (int)(isPlayerOne ? FIELD_ELEMENTS.GRAVEYARD_P1 : FIELD_ELEMENTS.GRAVEYARD_P2);
		wrapper.enemyGraveyard.generalUnitID = (int)(isPlayerOne ? FIELD_ELEMENTS.GRAVEYARD_P2 : FIELD_ELEMENTS.GRAVEYARD_P1);
		wrapper.EnemyCreatureActivationPos.generalUnitID = (int)(isPlayerOne ? FIELD_ELEMENTS.ACTIVATION_P2 : FIELD_ELEMENTS.ACTIVATION_P1);
		wrapper.OwnCreatureActivationPos.generalUnitID = (int)(isPlayerOne ? FIELD_ELEMENTS.ACTIVATION_P1 : FIELD_ELEMENTS.ACTIVATION_P2);
		// The board object itself is registered as the FIELD unit.
		GetComponent<GeneralUnit>().generalUnitID = (int)FIELD_ELEMENTS.FIELD;
		// Only the client whose player is p1 starts with the end-turn button enabled.
		wrapper.endTurn.interactable = DuelManager.init.p1.id == RPC_LS_ClientDatabaseInit.instance.playerData.playerId;

		// Sent only after the whole board is built, so the server's ready signal follows the local
		// setup.
		RPC_DS_Action rpc = new RPC_DS_Action(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_LOOP_READY,RPC_LS_ClientDatabaseInit.instance.playerData.playerId);
		LIVE_TCP_Connection_DS.instance.Send(rpc, false);

		AnimationManager.StartAnimation(AnimationManager.ANIMATIONS.DUELSTART);
		// The finished handler unsubscribes itself once DUELSTART completes; other animations
		// finishing are ignored.
		AnimationManager.OnAnimationFinishedEvent += OnAnimationStartFinished;
	}

	/// <summary>
	/// Mirrors the subscriptions made at the start of InitCoroutine.
	/// </summary>
	protected override void CleanUp() {

		AnimationManager.OnAnimationMessageEvent -= OnBoardBuildup;
		DuelManager.GetActionEvent<RPC_DS_Action_MonsterPair>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MONSTERPAIR).ActionEvent -= OnMonsterPair;
		DuelManager.GetActionEvent<RPC_DS_Action_UpdateChampion>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_UPDATECHAMPION).ActionEvent -= OnChampionUpdate;
		DuelManager.GetActionEvent<RPC_DS_Action_ModifyHP>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MODIFY_HP).ActionEvent -= OnChampionHPUpdate;
		DuelManager.GetActionEvent<RPC_DS_Action_Update_BoardElement>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_UPDATE_BOARDELEMENT).ActionEvent -= OnMonsterUpdate;
		DuelManager.GetActionEvent<RPC_DS_Action_MinionsInStack>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MINIONSINSTACK).ActionEvent -= OnMinionStackChange;
		DuelManager.GetActionEvent<RPC_DS_Action_Shuffle>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_SHUFFLE).ActionEvent -= OnShuffle;
	}

	/// <summary>
	/// Checks the animation type because every finished animation raises the same event.
	/// </summary>
	private void OnAnimationStartFinished(AnimationManager.ANIMATIONS animation) {
		if(animation == AnimationManager.ANIMATIONS.DUELSTART) {
			_animStartFinished = true;
			AnimationManager.OnAnimationFinishedEvent -= OnAnimationStartFinished;
		}
	}

	#region Sprites

	/// <summary>
	/// Gets the sprite for creature.
	/// </summary>
	/// <returns>The sprite with the id</returns>
	/// <param name="creatureID">Creature identifier</param>
	private Sprite GetSpriteWithID(int creatureID) {

		// Searches the holders in the order they were added and returns the first match, so the
		// first player's champion set wins; returns null if no holder knows the ID.
		Sprite sp = null;
		for(int i = 0; i < spritesNeededForDuel.Count; i++) {
			sp = spritesNeededForDuel[i].GetSpriteWithID(creatureID);
			if(sp != null) {
				return sp;
			}
		}
		return null;
	}

	/// <summary>
	/// Loads the champion sprite sets, skill icons, deck icons and info headers, and registers the
	/// champion bundles with DuellPage's unload list.
	/// </summary>
	private IEnumerator InitializeSprites(RPC_DS_Loop_Init init) {
		// A color and tier-level pair; equal pairs for both champions mean they share one sprite
		// bundle.
		KeyValuePair<int, int> colSetIDs = RPC_LS_ClientDatabaseInit.instance.GetColorAndTierLevelForCreature(init.p1.champion.CreatureID);

		// The first player's champion bundle provides the first holder in spritesNeededForDuel.
		yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(RPC_LS_ClientDatabaseInit.instance.getABStringFromResource(init.p1.champion.CreatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE), RPC_LS_ClientDatabaseInit.instance.getABPrefabFromResource(init.p1.champion.CreatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE), delegate (GameObject result) {
			spritesNeededForDuel.Add(result.GetComponent<SpriteHolder>());
		}));

		yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("duelchampionskillicons.core", "DuelChampionSkillIcons", delegate (GameObject result) {
			ChampionSkillIconSprites = result.GetComponent<SpriteHolder>();
		}));

		yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("craftresources.core", "CraftingSliderIconsWhite", delegate (GameObject result) {
			DeckIcons = result.GetComponent<SpriteHolder>();
		}));

		yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("craftresources.core", "CreatureInfoHeaders", delegate (GameObject result) {
			InfoHeaders = result.GetComponent<SpriteHolder>();
		}));
		

		_colorBackgrounds = Resources.Load<GameObject>("DuelColorBackgrounds").GetComponent<SpriteHolder>();

		DuellPage.Instance.AddAssetbundleToUnloadList(RPC_LS_ClientDatabaseInit.instance.getABStringFromResource(init.p1.champion.CreatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE));

		// KeyValuePair is a struct, so Equals compares both ints; when the pairs match, only one
		// holder is added and GetSpriteWithID serves both players from it.
		if(!colSetIDs.Equals(RPC_LS_ClientDatabaseInit.instance.GetColorAndTierLevelForCreature(init.p2.champion.CreatureID))) { //Color and ColorSet are not the same for player 2
			yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(RPC_LS_ClientDatabaseInit.instance.getABStringFromResource(init.p2.champion.CreatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE), RPC_LS_ClientDatabaseInit.instance.getABPrefabFromResource(init.p2.champion.CreatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE), delegate (GameObject result) {
				spritesNeededForDuel.Add(result.GetComponent<SpriteHolder>());
			}));
			DuellPage.Instance.AddAssetbundleToUnloadList(RPC_LS_ClientDatabaseInit.instance.getABStringFromResource(init.p2.champion.CreatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE));
		}
	}

	#endregion 

	/// <summary>
	/// Sets the own and enemy background textures from each champion's set color.
	/// </summary>
	private void InstantiateBackgrounds(RPC_DS_Loop_Init init) {

		Sprite sp = null;

		SET_COLOR champColor = RPC_LS_ClientDatabaseInit.instance.getCreatureWithId(init.getPlayerByID(RPC_LS_ClientDatabaseInit.instance.playerData.playerId).champion.CreatureID).idSetColor;

		sp = _colorBackgrounds.GetSpriteWithID((int) champColor);

		wrapper.ownBackground.texture = sp.texture;

		champColor = RPC_LS_ClientDatabaseInit.instance.getCreatureWithId(init.getOtherPlayerByID(RPC_LS_ClientDatabaseInit.instance.playerData.playerId).champion.CreatureID).idSetColor;

		sp = _colorBackgrounds.GetSpriteWithID((int) champColor);

		wrapper.enemyBackground.texture = sp.texture;
	}

	/// <summary>
	/// For each champion, the portrait comes from the duel sprite sets, the skill icon from
	/// ChampionSkillIconSprites keyed by creature ID, and the card background from
	/// creatureBackgrounds keyed by set color.
	/// </summary>
	private void InstantiateChampions(RPC_DS_Loop_Init init) {
		Sprite sp = null;


		SET_COLOR champColor = RPC_LS_ClientDatabaseInit.instance.getCreatureWithId(init.getPlayerByID(RPC_LS_ClientDatabaseInit.instance.playerData.playerId).champion.CreatureID).idSetColor;
		int cID = init.getPlayerByID(RPC_LS_ClientDatabaseInit.instance.playerData.playerId).champion.CreatureID;

		sp = GetSpriteWithID(cID);
		// skillIcon and skillActive receive the same sprite.
		wrapper.ownChampion.skillIcon.sprite = ChampionSkillIconSprites.GetSpriteWithID(cID);
		wrapper.ownChampion.skillActive = ChampionSkillIconSprites.GetSpriteWithID(cID);

		wrapper.ownChampion.InitChampion(init.getPlayerByID(RPC_LS_ClientDatabaseInit.instance.playerData.playerId).champion, sp, creatureBackgrounds.GetSpriteWithID((int) champColor));

		champColor = RPC_LS_ClientDatabaseInit.instance.getCreatureWithId(init.getOtherPlayerByID(RPC_LS_ClientDatabaseInit.instance.playerData.playerId).champion.CreatureID).idSetColor;
		cID = init.getOtherPlayerByID(RPC_LS_ClientDatabaseInit.instance.playerData.playerId).champion.CreatureID;

		sp = GetSpriteWithID(cID);
		wrapper.enemyChampion.skillIcon.sprite = ChampionSkillIconSprites.GetSpriteWithID(cID);
		wrapper.enemyChampion.skillActive = ChampionSkillIconSprites.GetSpriteWithID(cID);
		wrapper.enemyChampion.InitChampion(init.getOtherPlayerByID(RPC_LS_ClientDatabaseInit.instance.playerData.playerId).champion, sp, creatureBackgrounds.GetSpriteWithID((int) champColor));
	}

	/// <summary>
	/// Loads the card backgrounds and then creates every hand minion, first player's first.
	/// </summary>
	private IEnumerator InstantiateMinions(RPC_DS_Loop_Init init) {
		// The download coroutine runs on GameInitializer's instance, but this method still waits
		// for it to finish before creating the minions.
		yield return SingletonMonobehaviour<GameInitializer>.Instance.StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("craftresources.core", "CraftingSliderBackgrounds", delegate (GameObject result) {
			creatureBackgrounds = result.GetComponent<SpriteHolder>();
		}));

		DuellPage.Instance.AddAssetbundleToUnloadList("craftresources.core");

		// InitializeMinion places each minion by its owner, so the loop order decides only the
		// order within a hand.
		for(int i = 0; i < init.p1.minions.Count; i++) {
			InitializeMinion(init.p1.minions[i]);
		}

		for(int i = 0; i < init.p2.minions.Count; i++) {
			InitializeMinion(init.p2.minions[i]);
		}
	}

	/// <summary>
	/// Lays out all monsters of both players in one grid of four per row, in shuffled order.
	/// </summary>
	private void InstantiateBoard(RPC_DS_Loop_Init init) {

		List<RPC_Data_DS_Monster> largeMonsterlist = new List<RPC_Data_DS_Monster>();
		List<RPC_Data_DS_Monster> temp = new List<RPC_Data_DS_Monster>();

		// Reset here and filled by InitializeMonster, so BoardBuildupCoroutine later activates
		// exactly this board's monsters.
		monster = new List<GameObject>();

		for(int i = 0; i < init.p1.monsters.Count; i++) {
			largeMonsterlist.AddRange(init.p1.monsters[i].Monsters);
		}

		for(int i = 0; i < init.p2.monsters.Count; i++) {
			largeMonsterlist.AddRange(init.p2.monsters[i].Monsters);
		}

		// The order depends on the server's shuffle ID, not on local randomness.
		largeMonsterlist.Shuffle(init.board.mShuffleID);

		int monsterPerRow = 4;
		// Integer division keeps only full rows: 16 monsters give 4 rows, and 18 also give 4 rows,
		// so indices 16 and 17 are never read.
		int rowCount = largeMonsterlist.Count / monsterPerRow;

		if(boardVisualization == BOARDVISUALIZATION.HEXAGONAL) {
			GetComponent<VerticalLayoutGroup>().padding.left = 131;
		}

		// Board wraps this object's VerticalLayoutGroup; each row is a fresh copy of wrapper.row.
		_board = new Board(GetComponent<VerticalLayoutGroup>());

		for(int i = 0; i < rowCount; i++) {
			Board.Row row = new Board.Row(Instantiate(wrapper.row).GetComponent<HorizontalLayoutGroup>());
			_board.AddRow(row);

			for(int j = 0; j < monsterPerRow; j++) {
				// Row-major index, e.g. row 2, column 3 reads index 2 * 4 + 3 = 11.
				RPC_Data_DS_Monster mon = largeMonsterlist[i * monsterPerRow + j];
				// Only monsters owned by the local player get a card background; enemy monsters
				// get null.
				Sprite backgroundWithID = init.getPlayerIDOfCreature(mon.GUID) == RPC_LS_ClientDatabaseInit.instance.playerData.playerId ? creatureBackgrounds.GetSpriteWithID((int) RPC_LS_ClientDatabaseInit.instance.getCreatureWithId(mon.CreatureID).idSetColor) : null;
				GameObject go = InitializeMonster(row.LayoutGroup.transform, mon, GetSpriteWithID(mon.CreatureID), backgroundWithID, mon.GUID);
				temp.Add(mon);
				row.AddMonster(go.GetComponent<Monster>());
			}

			if(boardVisualization == BOARDVISUALIZATION.HEXAGONAL) {
				// Rows 0, 2, 4 get a trailing spacer, which shifts them against the odd rows.
				if(i % 2 == 0) {
					InitializeEmpty(row.LayoutGroup.transform);
				}
			}
		}
	}

	/// <summary>
	/// Driven by an animation message, so the grid appears while the animation is playing rather
	/// than during setup.
	/// </summary>
	private void OnBoardBuildup(string message) {
		if (message == "BoardBuildup") {
			StartCoroutine(BoardBuildupCoroutine());
		}
	}

	/// <summary>
	/// Activates the monsters one by one in grid order; with 16 monsters and the default 0.1 s, the
	/// last one starts about 1.5 s after the first.
	/// </summary>
	private IEnumerator BoardBuildupCoroutine() {
		for (int i = 0; i < monster.Count; i++) {
			monster[i].SetActive(true);
			monster[i].GetComponent<Animation>().Play("MonsterBoardBuildup");
			yield return new WaitForSeconds(monsterBuildupTime);
		}
	}

	#region example update methods

	/// <summary>
	/// A deck ID equal to the enemy deck's unit ID updates the enemy side; any other ID is treated
	/// as the own deck.
	/// </summary>
	private void OnMinionStackChange(RPC_DS_Action_MinionsInStack rpc) {
		if (wrapper.enemyDeck.generalUnitID == rpc.mDeckGUID) {
			wrapper.enemyDeckCount.text = rpc.mMinionsInStack.ToString();
			// Without animation, the denied clip plays and the empty-deck handling is skipped.
			if (!rpc.mAnimate) {
				wrapper.enemyDeck.GetComponent<Animation>().Play("DeckDrawDeniedEnemy");
				return;
			}

			// At zero the deck image switches to the empty texture and the counter is hidden;
			// nothing in this class shows the counter again.
			if (rpc.mMinionsInStack == 0) {
				wrapper.enemyDeck.GetComponent<Animation>().Play("DeckDrawDeniedEnemy");
				wrapper.enemyDeck.visualization.GetComponent<RawImage>().texture = DuellPage.Instance.deckEmpty.texture;
				wrapper.enemyDeckCount.enabled = false;
			} else {
				wrapper.enemyDeck.GetComponent<Animation>().Play("DeckDraw");
			}
		} else {
			wrapper.ownDeckCount.text = rpc.mMinionsInStack.ToString();
			if (!rpc.mAnimate) {
				wrapper.ownDeck.GetComponent<Animation>().Play("DeckDrawDenied");
				return;
			}

			if (rpc.mMinionsInStack == 0) {
				wrapper.ownDeck.GetComponent<Animation>().Play("DeckDrawDenied");
				wrapper.ownDeck.visualization.GetComponent<RawImage>().texture = DuellPage.Instance.deckEmpty.texture;
				wrapper.ownDeckCount.enabled = false;
			} else {
				wrapper.ownDeck.GetComponent<Animation>().Play("DeckDraw");
			}
		}
	}

	/// <summary>
	/// Collects the monsters of all rows in row order, empties the rows and deals them back four
	/// per row in the order given by the shuffle ID.
	/// </summary>
	private void OnShuffle(RPC_DS_Action_Shuffle rpc) {
		List<Monster> _shuffledBoardMonster = new List<Monster>();
		foreach (Board.Row r in _board.Rows) {
			_shuffledBoardMonster.AddRange(r.Monsters);
			r.Monsters.Clear();
		}

		_shuffledBoardMonster.Shuffle(rpc.ShuffleID);

		for (int i = 0; i < _shuffledBoardMonster.Count; ++i) {
			// Position i goes to row i / 4, e.g. i = 9 lands in row 2; this assumes every row held
			// four monsters, as InstantiateBoard builds them.
			_board.Rows[i / 4].AddMonster(_shuffledBoardMonster[i]);
		}
	}

	#endregion

	/// <summary>
	/// Without rpc the result is a bare prefab copy that is neither given an ID nor tracked, which
	/// InitializeEmpty relies on.
	/// </summary>
	private GameObject InitializeMonster(Transform row, RPC_Data_DS_Monster rpc = null, Sprite sprite = null, Sprite background = null, int guid = 0) {
		GameObject go = Instantiate(wrapper.monster);
		go.transform.SetParent(row);
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;

		if (rpc != null) {
			go.GetComponent<Monster>().generalUnitID = guid;

			// Init runs only with a sprite, so a creature with no picture keeps the prefab's
			// default look.
			if(sprite != null) {
				go.GetComponent<Monster>().Init(rpc, sprite, background, guid);
			}
				
			// The visualization child, not the root, is tracked, and this happens even without a
			// sprite so the board buildup still shows it.
			monster.Add(go.GetComponent<Monster>().visualization);
		}

		return go;
	}

	/// <summary>
	/// Creates a minion card in its owner's hand and initializes it with its sprite and set-color
	/// background.
	/// </summary>
	public GameObject InitializeMinion(RPC_Data_DS_Minion minion) {

		bool isOwn = DuelManager.init.getPlayerIDOfCreature(minion.GUID) == RPC_LS_ClientDatabaseInit.instance.playerData.playerId;
		GameObject go = Instantiate(wrapper.minion);

		//Check if spot is empty in handHolder -> left to right, then right to left
		Transform handParent = isOwn ? wrapper.ownHandHolderLeft.transform : wrapper.enemyHandHolderLeft.transform;
		// Tracing the checks on the own side, successive minions land left, left, right, right,
		// left, right; on the enemy side the third check picks the right holder, so from the fifth
		// minion on enemy cards go right.
		if(handParent.childCount == 2) { 
			handParent = isOwn ? wrapper.ownHandHolderRight.transform : wrapper.enemyHandHolderRight.transform;
		}
		if(handParent.childCount == 2) {
			handParent = isOwn ? wrapper.ownHandHolderLeft.transform : wrapper.enemyHandHolderRight.transform;
		}
		if(handParent.childCount == 3) {
			handParent = isOwn ? wrapper.ownHandHolderRight.transform : wrapper.enemyHandHolderRight.transform;
		}
		
		go.transform.SetParent(handParent);
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;

		SET_COLOR champColor = RPC_LS_ClientDatabaseInit.instance.getCreatureWithId(minion.CreatureID).idSetColor;
		go.GetComponent<Minion>().Init(minion, GetSpriteWithID(minion.CreatureID), creatureBackgrounds.GetSpriteWithID((int) champColor), isOwn);
		return go;
	}

	/// <summary>
	/// Produces an empty layout slot the size of a monster, used as a spacer in hexagonal rows.
	/// </summary>
	private GameObject InitializeEmpty(Transform row) {
		GameObject go = InitializeMonster(row);

		// Runs backwards and keeps only components whose exact type is LayoutElement; Unity defers
		// Destroy to the end of the frame, so GetComponents keeps returning the same array during
		// the loop.
		for(int componentIndex = go.GetComponents<MonoBehaviour>().Length - 1; componentIndex >= 0; componentIndex--) {
			if(go.GetComponents<MonoBehaviour>()[componentIndex].GetType() != typeof(LayoutElement)) {
				Destroy(go.GetComponents<MonoBehaviour>()[componentIndex]);
			}
		}

		// Removing every child leaves the slot invisible while it still takes up layout space.
		for(int childIndex = go.transform.childCount - 1; childIndex >= 0; childIndex--) {
			Destroy(go.transform.GetChild(childIndex).gameObject);
		}
		return go;
	}

	/// <summary>
	/// Static, so other classes can check whether a pair animation is running; true from
	/// OnMonsterPair until MonsterPairCoroutine ends.
	/// </summary>
	public static bool isPairAnimationActive = false;

	private void OnMonsterPair(RPC_DS_Action_MonsterPair rpc) {
		isPairAnimationActive = true;
		AudioManager.PlayAudio(SFXFILES.DUELUNCOVEROWNPAIR);
		//Show pair animation
		StartCoroutine(MonsterPairCoroutine(rpc));	
	}

	/// <summary>
	/// Flies two particles from the paired monsters to the board centre, then shows the first
	/// monster of the pair in a pop-up with its detailed artwork and waits for that animation.
	/// </summary>
	private IEnumerator MonsterPairCoroutine(RPC_DS_Action_MonsterPair rpc) {
		
		// The two paired monster IDs are passed to ScreenDim along with the dim request.
		ScreenDimmer.ScreenDim(DUELLUI.NONE, true, rpc.mMonsters);
		
		// The local position set here is overwritten with a world position on the first pass of
		// the loop below.
		GameObject particleOne = Instantiate(wrapper.pairParticle);
		particleOne.transform.parent = transform;
		particleOne.transform.localPosition = GeneralUnit.GetGeneralUnit(rpc.mMonsters[0]).transform.position;
		particleOne.transform.localScale = Vector3.one;
		GameObject particleTwo = Instantiate(wrapper.pairParticle);
		particleTwo.transform.parent = transform;
		particleTwo.transform.localPosition = GeneralUnit.GetGeneralUnit(rpc.mMonsters[1]).transform.position;
		particleTwo.transform.localScale = Vector3.one;

		// Each cubic curve runs from a monster to this object; the inner control points sit at one
		// quarter and three quarters of the x distance, with y at the midpoint offset by a random
		// 1.3 to 2.7.
		List<Vector3> curveOne = new List<Vector3>();

		curveOne.Add(GeneralUnit.GetGeneralUnit(rpc.mMonsters[0]).transform.position);
		// Example: monster at (-4, 2), centre at (0, 0), offset 2 gives (-3, 3) here and (-1, 3)
		// next; curveTwo subtracts the offset, so the two arcs bend in opposite directions.
		curveOne.Add(new Vector3(
			GeneralUnit.GetGeneralUnit(rpc.mMonsters[0]).transform.position.x * 0.75f + transform.position.x * 0.25f,
			GeneralUnit.GetGeneralUnit(rpc.mMonsters[0]).transform.position.y * 0.5f + transform.position.y * 0.5f + 1f * UnityEngine.Random.Range(1.3f, 2.7f),
			transform.position.z));
		curveOne.Add(new Vector3(
			GeneralUnit.GetGeneralUnit(rpc.mMonsters[0]).transform.position.x * 0.25f + transform.position.x * 0.75f,
			GeneralUnit.GetGeneralUnit(rpc.mMonsters[0]).transform.position.y * 0.5f + transform.position.y * 0.5f + 1f * UnityEngine.Random.Range(1.3f, 2.7f),
			transform.position.z));
		curveOne.Add(transform.position);

		List<Vector3> curveTwo = new List<Vector3>();
		curveTwo.Add(GeneralUnit.GetGeneralUnit(rpc.mMonsters[1]).transform.position);
		curveTwo.Add(new Vector3(
			GeneralUnit.GetGeneralUnit(rpc.mMonsters[1]).transform.position.x * 0.75f + transform.position.x * 0.25f,
			GeneralUnit.GetGeneralUnit(rpc.mMonsters[1]).transform.position.y * 0.5f + transform.position.y * 0.5f - 1f * UnityEngine.Random.Range(1.3f, 2.7f),
			transform.position.z));
		curveTwo.Add(new Vector3(
			GeneralUnit.GetGeneralUnit(rpc.mMonsters[1]).transform.position.x * 0.25f + transform.position.x * 0.75f,
			GeneralUnit.GetGeneralUnit(rpc.mMonsters[1]).transform.position.y * 0.5f + transform.position.y * 0.5f - 1f * UnityEngine.Random.Range(1.3f, 2.7f),
			transform.position.z));
		curveTwo.Add(transform.position);

		float particleDur = 0.5f;

		// The curve parameter is 1 minus the remaining time, so it starts at 0.5 on the first
		// frame and reaches at most 1 after about half a second.
		while(particleDur >= 0f) {
			particleOne.transform.position = Bezier.GetPoint(curveOne[0], curveOne[1], curveOne[2], curveOne[3], 1f - particleDur);
			particleTwo.transform.position = Bezier.GetPoint(curveTwo[0], curveTwo[1], curveTwo[2], curveTwo[3], 1f - particleDur);

			particleDur -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		Destroy(particleOne.gameObject);
		Destroy(particleTwo.gameObject);

		// The activator is added only once and reused by later pairs.
		if(wrapper.pairHolder.gameObject.GetComponent<CreatureInfoActivator>() == null) {
			wrapper.pairHolder.gameObject.AddComponent<CreatureInfoActivator>();
		}

		// Only the first monster of the pair is shown; both monsters of a pair are expected to
		// share a creature.
		ICreature cr = DuelManager.init.GetCreatureValues(rpc.mMonsters[0]);
		SET_COLOR monsterColor = RPC_LS_ClientDatabaseInit.instance.getCreatureWithId(cr.CreatureID).idSetColor;

		// If the values are not an RPC_Data_DS_Monster, the cast gives null and the pop-up keeps
		// its default look.
		GameObject go = InitializeMonsterForPopUp(cr as RPC_Data_DS_Monster, GetSpriteWithID(cr.CreatureID), creatureBackgrounds.GetSpriteWithID((int) monsterColor));
		go.GetComponent<Monster>().visualization.SetActive(true);
		// The shader value is set directly on the pop-up's material.
		go.GetComponent<Monster>()._visualization.material.SetFloat("_EffectMonsterStrength", 1f);
		wrapper.pairHolder.gameObject.GetComponent<CreatureInfoActivator>().SetData(DuelManager.init.GetCreatureValues(rpc.mMonsters[0]), go.GetComponent<Monster>().visualization);

		// The detailed bundle is loaded only here, for the large pair artwork.
		yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(RPC_LS_ClientDatabaseInit.instance.getABStringFromResource(DuelManager.init.GetCreatureValues(rpc.mMonsters[0]).CreatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, detailed: true), RPC_LS_ClientDatabaseInit.instance.getABPrefabFromResource(DuelManager.init.GetCreatureValues(rpc.mMonsters[0]).CreatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, detailed: true), delegate (GameObject result) {
			wrapper.pairGraphic.texture = result.GetComponent<SpriteHolder>().GetSpriteWithID(DuelManager.init.GetCreatureValues(rpc.mMonsters[0]).CreatureID).texture;
		}));

		// Registers the non-detailed bundle name for unloading.
		DuellPage.Instance.AddAssetbundleToUnloadList(RPC_LS_ClientDatabaseInit.instance.getABStringFromResource(DuelManager.init.GetCreatureValues(rpc.mMonsters[0]).CreatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE));
		wrapper.pairHolder.GetComponent<Animation>().Play();

		// Waits the length of the pair holder's clip before clearing the flag and lifting the dim.
		yield return new WaitForSeconds(wrapper.pairHolder.GetComponent<Animation>().clip.length);
		isPairAnimationActive = false;

		ScreenDimmer.ScreenDim(false, new List<int>());
	}

	/// <summary>
	/// Unlike InitializeMonster, the copy gets no parent, no unit ID and is not added to the
	/// monster list, so the board buildup never touches it.
	/// </summary>
	private GameObject InitializeMonsterForPopUp(RPC_Data_DS_Monster rpc = null, Sprite sprite = null, Sprite background = null) {
		GameObject go = Instantiate(wrapper.monster);

		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;

		if(rpc != null && sprite != null) {
			go.GetComponent<Monster>().Init(rpc, sprite, background, 0);
		}

		return go;
	}


	#region example update methods

	/// <summary>
	/// Looks the champion up by GUID and hands the RPC on; the cast assumes the GUID belongs to a
	/// Champion.
	/// </summary>
	private void OnChampionUpdate(RPC_DS_Action_UpdateChampion rpc) {
		((Champion) GeneralUnit.GetGeneralUnit(rpc.guidChampion)).UpdateChampion(rpc);
	}

	/// <summary>
	/// Same lookup as OnChampionUpdate, using the UpdateChampion overload that takes an HP change.
	/// </summary>
	private void OnChampionHPUpdate(RPC_DS_Action_ModifyHP rpc) {
		((Champion) GeneralUnit.GetGeneralUnit(rpc.mGUID)).UpdateChampion(rpc);
	}

	/// <summary>
	/// Applies every state change in the RPC to its monster and plays the cover sound at most once
	/// per RPC, when the first WAS_VISIBLE change is found.
	/// </summary>
	private void OnMonsterUpdate(RPC_DS_Action_Update_BoardElement rpc) {
		bool playSound = false;

		for(int i = 0; i < rpc.stateChanges.Count; i++) {
			if(!playSound && rpc.stateChanges[i].newState == MONSTER_BOARD_STATE.WAS_VISIBLE) {
				playSound = true;
				AudioManager.PlayAudio(SFXFILES.DUELCOVERMONSTERS);
			}
			// States other than the four listed are ignored.
			switch(rpc.stateChanges[i].newState) {
				case MONSTER_BOARD_STATE.VISIBLE:
				case MONSTER_BOARD_STATE.TMP_VISIBLE:
					((Monster) GeneralUnit.GetGeneralUnit(rpc.stateChanges[i].GUID)).RevealMonster(true, false, rpc.stateChanges[i].mBlockedTurns, (int) rpc.IDPerformer);
					break;
				case MONSTER_BOARD_STATE.HIDDEN:
				// Both cases hide the monster; only WAS_VISIBLE sets the second flag, and the
				// blocked turns and performer ID are passed on in every case.
				case MONSTER_BOARD_STATE.WAS_VISIBLE:
					((Monster) GeneralUnit.GetGeneralUnit(rpc.stateChanges[i].GUID)).RevealMonster(false, rpc.stateChanges[i].newState == MONSTER_BOARD_STATE.WAS_VISIBLE, rpc.stateChanges[i].mBlockedTurns, (int) rpc.IDPerformer);
					break;
			}
		}
	}

	#endregion
}
