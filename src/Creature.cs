/*
 * Holds the base behaviour for a duel creature's on-screen visualization: click handling for
 * select and peek input, plus the movement and scale animations for playing and activating it.
 * Playing moves the visualization from its player position to the CreatureManager position and
 * grows it up to 1.5 times. Activating waits for that move, then shrinks it back to normal scale
 * and resets the play timer. The isMovingToMid flag orders these coroutines, and activeCreature
 * holds the last played creature until its destroy, sleep or revive animation finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(Button))] // Needs the button to receive events
public class Creature : GeneralUnit {

	/// <summary>
	/// Shared across all creatures; set when one starts moving to the middle, and cleared by that
	/// creature's destroy, sleep or revive coroutine.
	/// </summary>
	public static Creature activeCreature;

	// Animation variables
	public AnimationCurve playAnimCurve;
	public float playDuration;

	public AnimationCurve activateAnimCurve;
	public float activateDuration;

	// Other creature data
	public GameObject selectedVisualization;

	[SerializeField]
	private string _destroyAnimation;
	[SerializeField]
	private string _sleepAnimation;
	[SerializeField]
	private string _reviveAnimation;

	// DS variables
	int creatureID; // The id of the game object of the creatures containing this script

	// Animation variables
	float currentPlayDuration = 0; // The remaining time until the creature has to be in his waiting position again
	/// <summary>
	/// Guards the movement coroutines: true while moving to the middle or running the activation
	/// scale, and the other coroutines wait while it is set.
	/// </summary>
	bool isMovingToMid = false;
	
	protected bool destroyAnimActive = false;
	protected bool sleepAnimActive = false;
	protected bool reviveAnimActive = false;

	// Data to the creature gameobject itself
	protected ICreature _creatureRPC; // The creature data itself.
	/// <summary>
	/// The setter reads the new value to fetch fusion data for its creature ID and level, so
	/// assigning null throws.
	/// </summary>
	public ICreature creatureRPC { get { return _creatureRPC; } set { _creatureRPC = value; mFusionData = FusionMaster.GetCreatureFusionData(_creatureRPC.CreatureID, _creatureRPC.Level);    } } // The creature data itself.

    public CreatureFusionData mFusionData;
    protected int abilitySetID = -1;


	protected IEnumerator MoveToScreenMid (AnimationCurve curve, float dur) {
        // Exact type checks, so a subclass of Minion or Champion logs the error instead of playing
        // a sound.
        if (this.GetType() == typeof(Minion))
        {
            AudioManager.PlayAudio(SFXFILES.DUELPLAYMINION);
        }
        else if(this.GetType() == typeof(Champion))
        {
            AudioManager.PlayAudio(SFXFILES.DUELPLAYCHAMPION);
        }
        else
        {
            Debug.LogError("Cant find SFX for creatureplay");
        }

		activeCreature = this;

		isMovingToMid = true;
		// Move the creature from its player position to the middle of the battlefield
		Vector3 startPos = visualization.transform.position;

		currentPlayDuration = 0;
		while(currentPlayDuration <= dur){
			visualization.transform.position = Vector3.Lerp(startPos, CreatureManager.Instance.transform.position, curve.Evaluate(currentPlayDuration / dur));
			currentPlayDuration += Time.deltaTime;
			// Grows from 1 toward 1.5 as the curve rises; a curve ending at 1 leaves the scale at
			// 1.5 until activation shrinks it.
			visualization.transform.localScale = Vector3.one + Vector3.one * 0.5f * curve.Evaluate(currentPlayDuration / dur);
			yield return new WaitForEndOfFrame();
		}

		// Snaps to the exact target, since the last loop frame may stop short of it.
		visualization.transform.position = CreatureManager.Instance.transform.position;
		isMovingToMid = false;
	}

    protected IEnumerator MoveToActivationPos(AnimationCurve curve, float dur, Vector3 targetPos)
    {
        // Waits for any move to the middle to finish, plus a further second, before heading to the
        // target position at normal scale.
        while(isMovingToMid)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1);
		Vector3 startPos = visualization.transform.position;

		currentPlayDuration = 0;
		visualization.transform.localScale = Vector3.one;

		while(currentPlayDuration <= dur){
			visualization.transform.position = Vector3.Lerp(startPos, targetPos, curve.Evaluate(currentPlayDuration / dur));
			currentPlayDuration += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
    }

    public override void OnButtonClicked()
    {
        // The select check runs first and short-circuits the peek check; base handling runs only
        // if neither one consumed the click.
        if(!CheckForSelectVisualization() && !CheckForPeekVisualization())
        {
	        base.OnButtonClicked();
        }
    }

    public bool CheckForSelectVisualization()
    {
        // Consumes the click only while a select request is pending and the button is
        // interactable; the marker shows whatever DuelInputManager.selectTarget returns for this
        // unit.
        if (selectedVisualization != null && DuelInputManager.Instance.selectRequest != null && GetComponent<Button>().interactable)
        {
            selectedVisualization.SetActive(DuelInputManager.selectTarget(generalUnitID));
            return true;
        }
        return false;
    }

    public bool CheckForPeekVisualization()
    {
        if(DuelInputManager.Instance.peekRequest != null && GetComponent<Button>().interactable)
        {
            // Answers the pending peek request with this unit's GUID as the only target, sends it
            // to the server and ends peek mode.
            List<int> guids = new List<int>();
            guids.Add(generalUnitID);
            RPC_DS_Action_InputResponse response = new RPC_DS_Action_InputResponse(RPC_LS_ClientDatabaseInit.instance.playerData.playerId,DuelInputManager.Instance.peekRequest, guids);
            LIVE_TCP_Connection_DS.instance.Send(response);
            DuelInputManager.AbortPeek();
            return true;
        }
        
        return false;
    }

    protected override void OnSelectRequest(List<int> targets)
    {
        if(selectedVisualization != null)
        {
            // A null target list hides the marker as well; targeted creatures keep their current
            // marker state.
            if(targets == null || targets.Contains(generalUnitID) == false)
            {
                selectedVisualization.SetActive(false);
            }
        }
        base.OnSelectRequest(targets);
    }


	public void ActivateCreature(){
		// Starts the move only if none is running and the play timer has not run out, so a
		// creature already in the middle is not moved again before activation. The move coroutine
		// runs up to its first yield at once and sets isMovingToMid, so the activation coroutine
		// started next waits for it.
		if(!isMovingToMid && currentPlayDuration < playDuration){
			StartCoroutine(MoveToScreenMid(playAnimCurve, playDuration));
		}
		StartCoroutine(ActivateCreatureCoroutine());
	}

	public void MoveToActivationPosition(Vector3 targetPos)
	{
		StartCoroutine(MoveToActivationPos(playAnimCurve, playDuration, targetPos));
	}

	/// <summary>
	/// Waits for the move, then takes the isMovingToMid flag itself so other moves wait. It makes
	/// sure the info activator exists and shrinks the scale from 1.5 to 1 along activateAnimCurve.
	/// </summary>
	IEnumerator ActivateCreatureCoroutine(){
		// Wait until the creature is finished waiting and has to be moved back to the player position
		
		while(isMovingToMid){
			yield return new WaitForEndOfFrame();
		}
		
		isMovingToMid = true;
		
		float tmp = 0;

        if(visualization.GetComponent<CreatureInfoActivator>() == null)
        {
            visualization.AddComponent<CreatureInfoActivator>();
        }
		
		while(tmp <= activateDuration){
			visualization.transform.localScale = Vector3.one * Mathf.Lerp(1.5f, 1, activateAnimCurve.Evaluate(tmp / activateDuration));
			tmp += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		visualization.transform.localScale = Vector3.one;

		// Resets the play timer so that ActivateCreature can start a new move to the middle and
		// remainingMoveTime reads the full duration again.
		currentPlayDuration = 0;

		isMovingToMid = false;
	}

	public float remainingMoveTime {
		get {
			// With playDuration 1 and 0.4 elapsed this is 0.6; after a finished move it can be
			// slightly negative.
			return  playDuration - currentPlayDuration;
		}
	}


	public virtual void DestroyCreature(){
		StartCoroutine(DestroyCreatureCoroutine());
	}

	/// <summary>
	/// Waits for the destroy clip when a clip name and an Animation component are present, and
	/// otherwise finishes at once; destroyAnimActive stays true meanwhile.
	/// </summary>
	IEnumerator DestroyCreatureCoroutine(){
		destroyAnimActive = true;
		
		if(!string.IsNullOrEmpty(_destroyAnimation))
		{
			Animation anim = GetComponent<Animation>();
			if(anim != null)
			{
				anim.Play(_destroyAnimation);
				while(anim.isPlaying)
				{
					yield return null;
				}
			}
		}
		
		// Clears the shared reference only if no other creature has taken it since.
		if (activeCreature == this) activeCreature = null;
		
		destroyAnimActive = false;
	}


    public virtual void SleepCreature()
    {
        StartCoroutine(SleepCreatureCoroutine());
    }

    /// <summary>
    /// Same sequence as destroy, with the sleep clip and flag.
    /// </summary>
    IEnumerator SleepCreatureCoroutine(){
	    sleepAnimActive = true;

	    if(!string.IsNullOrEmpty(_sleepAnimation) && GetComponent<Animation>() != null){
		    Animation anim = GetComponent<Animation>();
		    anim.Play(_sleepAnimation);
		    while(anim.isPlaying){
			    yield return null;
		    }
	    }
	    if(activeCreature == this) activeCreature= null;
	    sleepAnimActive = false;

    }

    public virtual void ReviveCreature()
    {
        StartCoroutine(ReviveCreatureCoroutine());
    }

	/// <summary>
	/// Same sequence as destroy, with the revive clip and flag.
	/// </summary>
	IEnumerator ReviveCreatureCoroutine(){
	    reviveAnimActive = true;

	    if(!string.IsNullOrEmpty(_reviveAnimation) && GetComponent<Animation>() != null){
		    Animation anim = GetComponent<Animation>();
		    anim.Play(_reviveAnimation);
		    while(anim.isPlaying){
			    yield return null;
		    }
	    }
        if(activeCreature == this) activeCreature= null;
	    reviveAnimActive = false;
    }
}
