/*
 * Holds the shared inspector data and state for a tutorial duel popup. This covers advisor texts,
 * board and row holders, creature data and textures, the pair display, each side's health with its
 * health per segment, and turn and pair bookkeeping. Its three virtual hooks, for maximum champion
 * damage, screen shake and fading dead champions, do nothing here and are meant for subclasses to
 * override.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI; 

public class TutorialDuelBase : TutorialBasePopUp, ITutorialDuelBase
{
	[Space(10)]
	[Header("DUEL")]
	
	[SerializeField]
	protected List<TutorialAdvisorDataList> _advisorData;
	[SerializeField]
	protected GameObject _textBackground;
	[SerializeField]
	protected Text _textReference;
	[SerializeField]
	protected Text _tabToContinueReference;
	[SerializeField]
	protected GameObject _overlay;
	[SerializeField]
	protected GameObject _circle;
	[SerializeField]
	protected TutorialArrow _arrow;
	
	protected int _contentIndex;
	
	[SerializeField]
	protected List<CreatureData> _monsterData = new List<CreatureData>();
	[SerializeField]
	protected List<CreatureData> _championData = new List<CreatureData>();
	[SerializeField]
	protected List<Texture> _monsterTexture;
	[SerializeField]
	protected GameObject tutorialCreature;
	[SerializeField]
	protected GameObject rowHolder;
	[SerializeField]
	protected GameObject BoardHolder;
	[SerializeField]
	protected GameObject turnBadge;
	
	//pairs
	[SerializeField]
	protected GameObject PairHolder;
	[SerializeField]
	protected RawImage PairTexture;
	protected List<GameObject> _monster = new List<GameObject>();
	

	[SerializeField]
	protected int enemyHealth;
	/// <summary>
	/// Unsigned, so a segment size cannot be negative; the same holds for the player's value below.
	/// </summary>
	[SerializeField]
	protected uint enemyHealthPerSegment;
	[SerializeField]
	protected int playerHealth;
	[SerializeField]
	protected uint playerHealthPerSegment;
	
	protected int j;

	protected bool FirstCard;
	protected bool SecondCard;
	/// <summary>
	/// Each instance starts with its own empty list.
	/// </summary>
	protected List<int> _usedIndices = new List<int>();
	[SerializeField]
	protected CombatTutorialChampion _playerChampion;
	[SerializeField]
	protected CombatTutorialChampion _enemyChampion;
	protected CombatTutorialMonster CompareOne;
	protected CombatTutorialMonster CompareTwo;
	protected uint _enemyTurnCount;
	protected uint _playerTurnCount;
	
	//Pairs
	protected bool _enemyPairDone;
	protected bool _firstPlayerPair;
	
	/// <summary>
	/// Empty by default, so calling it on a subclass that does not override it has no effect.
	/// </summary>
	public virtual void ChampionGetBothMaxDmg(){
	}
	
	public virtual void ScreenShakeActivation(int strength){
	}
	
	public virtual void FadeoutDeadChampions(){
	}
	    
}
