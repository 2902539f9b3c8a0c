/*
 * Drives a minion card in the combat tutorial. Dragging is added or removed through a DragHandler,
 * progress is reported on the static EventTutorialMinionMove, and a drop accepted by
 * CreatureActivator plays the card. Playing the card notifies CombatTutorialManager with the
 * creature data and moves the card to the world origin over one second. It then reveals the
 * monster in the shader, raises EventMinionDestroy with the creature's ID, fades the graphic and
 * destroys the GameObject. Own creatures get their info activator from AddActivator; enemy
 * creatures get it only after they are played.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CombatTutorialMinion : CombatTutorialCreature {
    [SerializeField]
    private Graphic _visualization;
    [SerializeField]
    AnimationCurve _playAnimCurve;

    public Graphic graphic;

    public GameObject SelectionFrame;

    public delegate void CombatTutorialDestroyMinionDelegate(int minionID);

    /// <summary>
    /// Both static events start with an empty handler, so they can be raised without subscribers.
    /// Because they are static, each subscriber hears every minion.
    /// </summary>
    public static event CombatTutorialDestroyMinionDelegate EventMinionDestroy = (minionID) => { };
    public static event TutorialMinionMove EventTutorialMinionMove = (value, done) => { };

    CombatTutorialMinion activeCreature;

    /// <summary>
    /// Does nothing for enemy creatures; MoveToScreenMid attaches their activator once they are
    /// played.
    /// </summary>
    public void AddActivator() {
        if (!data.isEnemyCreature) {
            visualization.gameObject.AddComponent<CombatTutorialCreatureInfoActivator>();
            visualization.gameObject.GetComponent<CombatTutorialCreatureInfoActivator>().data = data;
        }
    }

    public override GameObject visualization {
        get {
            return _visualization.gameObject;
        }
    }

    /// <summary>
    /// Unlike the champion version, this does not toggle SelectionFrame; the frame is hidden when
    /// the card is played.
    /// </summary>
    public void enableDragging(bool enable) {
        if (enable) {
            if (visualization.GetComponent<DragHandler>() == null) {
                visualization.AddComponent<DragHandler>().OnEndDragEvent += CheckForSuccessfulDragEnd;
                visualization.GetComponent<DragHandler>().OnDragEvent += CheckForSuccessfulDrag;
            }

        } else if (visualization.GetComponent<DragHandler>() != null) {
            visualization.GetComponent<DragHandler>().OnDragEvent -= CheckForSuccessfulDrag;
            visualization.GetComponent<DragHandler>().OnEndDragEvent -= CheckForSuccessfulDragEnd;
            Destroy(visualization.GetComponent<DragHandler>());
        }
    }

    void CheckForSuccessfulDrag(Vector3 position) {
        EventTutorialMinionMove(true, false);
    }

    /// <summary>
    /// Uses the same drop test as the champion, but a played minion animates over 1 s.
    /// </summary>
    void CheckForSuccessfulDragEnd(Vector3 position) {
        if (SingletonMonobehaviour<CreatureActivator>.Instance.Check(Camera.main.WorldToScreenPoint(position))) {
            EventTutorialMinionMove(false, true);
            StartCoroutine(MoveToScreenMid(_playAnimCurve, 1f));
        } else {
            EventTutorialMinionMove(false, false);
            ResetVisualizationPosition();
        }
    }

	/// <summary>
	/// Sets the same shader value that the play animation sets at its end, revealing the monster
	/// without moving the card.
	/// </summary>
	public void RevealMinion(){
		_visualization.material.SetFloat("_EffectMonsterStrength", 1);		        
	}

	/// <summary>
	/// Plays the card with no drag or drop check. The manager is still notified, because the
	/// coroutine does that itself.
	/// </summary>
	public void MoveToScreenMid(){
		StartCoroutine(MoveToScreenMid(_playAnimCurve, 1f));
	}
		
	public void ResetVisualizationPosition(){
		StartCoroutine(ResetVisualizationPositionCoroutine());
	}

	/// <summary>
	/// Unlike the champion version, this returns only the position over 0.5 s. It does not restore
	/// scale and sets no final position after the loop.
	/// </summary>
	IEnumerator ResetVisualizationPositionCoroutine(){
		
		float animDur = 0.5f;
		float localAnimDur = animDur;
		Vector3 startPos = visualization.transform.position;
		while(localAnimDur>=0.0f){
			
			visualization.transform.position = Vector3.Lerp(startPos, this.transform.position, (animDur-localAnimDur)/animDur);
			localAnimDur -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}


    /// <summary>
    /// The manager hears of the play before the motion starts. The destroy sequence begins only
    /// after the card reaches its final pose and the monster is revealed.
    /// </summary>
    IEnumerator MoveToScreenMid(AnimationCurve curve, float dur) {
        SingletonMonobehaviour<CombatTutorialManager>.Instance.MinionPlayed(data);
        SelectionFrame.SetActive(false);
        AudioManager.PlayAudio(SFXFILES.DUELPLAYMINION);
        Vector3 startPos = visualization.transform.position;
        Vector3 targetPos = new Vector3(0, 0, 0);


        float currentPlayDuration = 0;
        while (currentPlayDuration <= dur) {
            visualization.transform.position = Vector3.Lerp(startPos, targetPos, curve.Evaluate(currentPlayDuration / dur));
            Vector3 tmp = visualization.transform.localPosition;
            tmp = new Vector3(tmp.x, tmp.y, 0);
            visualization.transform.localPosition = tmp;
            currentPlayDuration += Time.deltaTime;
            visualization.transform.localScale = Vector3.one + Vector3.one * 0.5f * curve.Evaluate(currentPlayDuration / dur);
            yield return new WaitForEndOfFrame();
        }

        // Enemy minions receive the info activator only here, after the move.
        if (data.isEnemyCreature) {
            visualization.gameObject.AddComponent<CombatTutorialCreatureInfoActivator>();
            visualization.gameObject.GetComponent<CombatTutorialCreatureInfoActivator>().data = data;
        }

        _visualization.material.SetFloat("_EffectMonsterStrength", 1);
        StartCoroutine(DestroyCreatureCoroutine());
    }

    /// <summary>
    /// Raises the destroy event at once, then waits 1 s. If graphic is set, it fades graphic's
    /// _Color alpha from 1 (tmp 0.5 times 2) toward 0 over about 0.5 s. Finally it destroys the
    /// whole GameObject, this component included.
    /// </summary>
    IEnumerator DestroyCreatureCoroutine() {
        EventMinionDestroy(data.CreatureID);
        yield return new WaitForSeconds(1f);
        float tmp = 0.5f;
        if (graphic != null) {
            while (tmp > 0) {
                graphic.material.SetColor("_Color", new Color(1, 1, 1, tmp * 2));
                tmp -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
        if (activeCreature == this) {
            activeCreature = null;
        }
        Destroy(gameObject);
    }
}
