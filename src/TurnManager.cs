/*
 * Drives the turn banner and the per-player turn timers during a duel. A turn start stores the
 * message, shows the timer container of the player whose turn it is and plays the banner
 * animation. It then asks the server how much time is left, or uses the full turn length once the
 * match has ended, and the answer feeds AnimateTurnTimer, which drains the matching timer bars. A
 * turn end only reacts to timeouts with a sound and to ability-forced ends with its own banner.
 * The static flags are cleared by Invoke once the banner clip's length has passed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TurnManager : SingletonMonobehaviour<TurnManager>
{
    /// <summary>
    /// True from a turn-start banner until AnimEnd runs one clip length later.
    /// </summary>
    public static bool isAnimationPlaying = false;
    public static bool isTurnEndAnimationPlaying;

    public Text turnText; //public for animation callbacks

    /// <summary>
    /// The latest turn start; AnimateTurnTimer reads it to decide whose bars to drain and does
    /// nothing while it is null.
    /// </summary>
    public RPC_DS_Action_TurnStart turnStartRPC = null;
    /// <summary>
    /// Time of the last time-left request, used to subtract the delay before the server's answer
    /// arrives.
    /// </summary>
    private DateTime timestampSendTimeLeft;

    protected override void Init()
    {
        DuelManager.GetActionEvent<RPC_DS_Action_TurnStart>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_START).ActionEvent += OnTurnStart;
        DuelManager.GetActionEvent<RPC_DS_Action_TurnEnd>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_END).ActionEvent += OnTurnEnd;
        DuelManager.GetActionEvent<RPC_DS_Action_TimeLeft_Response>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TIMELEFT_RESPONSE).ActionEvent += OnTimeLeft;
        DuelManager.GetActionEvent<RPC_DS_Action>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_DUELNOTFOUND).ActionEvent += OnDuelNotFound;
    }

    protected override void CleanUp()
    {
        DuelManager.GetActionEvent<RPC_DS_Action_TurnStart>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_START).ActionEvent -= OnTurnStart;
        DuelManager.GetActionEvent<RPC_DS_Action_TurnEnd>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_END).ActionEvent -= OnTurnEnd;
        DuelManager.GetActionEvent<RPC_DS_Action_TimeLeft_Response>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TIMELEFT_RESPONSE).ActionEvent -= OnTimeLeft;
        DuelManager.GetActionEvent<RPC_DS_Action>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_DUELNOTFOUND).ActionEvent -= OnDuelNotFound;
    }

    private void OnTimeLeft(RPC_DS_Action_TimeLeft_Response rpc)
    {
        StartCoroutine(AnimateTurnTimer(rpc));
    }

    void OnTurnStart(RPC_DS_Action_TurnStart rpc)
    {
        turnStartRPC = rpc;

        bool ownTurnStarted = rpc.mIDReceiver == RPC_LS_ClientDatabaseInit.instance.playerData.playerId;
        if (ownTurnStarted)
        {            
            AudioManager.PlayAudio(SFXFILES.DUELYOURTURN);
            CreatureManager.Instance.wrapper.ownTimerContainer.SetActive(true);
            CreatureManager.Instance.wrapper.enemyTimerContainer.SetActive(false);
            turnText.text = Localization.Get("DUEL_YOUR_TURN");
            CreatureManager.Instance.EnableTutorialOverlay = 0;
        }
        else
        {
            CreatureManager.Instance.EnableTutorialOverlay = 2;
            AudioManager.PlayAudio(SFXFILES.DUELENEMYTURN);
            CreatureManager.Instance.wrapper.enemyTimerContainer.SetActive(true);
            CreatureManager.Instance.wrapper.ownTimerContainer.SetActive(false);
            DuelInputManager.AbortSelection();
            turnText.text = Localization.Get("DUEL_OPPONENT_TURN");
        }
        GetComponent<Animation>().Play();
        isAnimationPlaying = true;
        Invoke("AnimEnd", GetComponent<Animation>().clip.length);
        // All four bars are emptied so the previous turn's fill does not linger until the new time
        // arrives.
        CreatureManager.Instance.wrapper.enemyTurnTimer.fillAmount = 0;
        CreatureManager.Instance.wrapper.enemyClockTimer.fillAmount = 0;
        CreatureManager.Instance.wrapper.ownTurnTimer.fillAmount = 0;
        CreatureManager.Instance.wrapper.ownClockTimer.fillAmount = 0;
        // Stops the previous turn's timer coroutine; it comes before the new one is started below,
        // so that one keeps running.
        StopAllCoroutines();

        if (!DuelManager.matchEnded)
        {
            var req = new RPC_DS_Action_TimeLeft_Request(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, (uint)rpc.mTurn);
            LIVE_TCP_Connection_DS.instance.Send(req, false);
        }
        else
        {
            // With the match over no request is sent, and the bars animate from the rules' full
            // seconds per turn.
            StartCoroutine(AnimateTurnTimer(new RPC_DS_Action_TimeLeft_Response(DuelManager.init.rules.SecondsPerTurn)));
        }
        timestampSendTimeLeft = DateTime.Now;
    }

    void OnTurnEnd(RPC_DS_Action_TurnEnd rpc)
    {
        switch (rpc.mTurnEndType)
        {
            case TurnEndType.TIMEOUT:
                AudioManager.PlayAudio(SFXFILES.DUELTURNEXPIRED);
                break;
            case TurnEndType.NO_ACTIONS_LEFT:
            case TurnEndType.USER_SKIP:
                break;
            // Only ability-forced ends show a banner; isTurnEndAnimationPlaying stays true until
            // TurnEndAnimEnd runs after the clip's length.
            case TurnEndType.ABILITY:
                isTurnEndAnimationPlaying = true;
                DuelInputManager.AbortSelection();
                turnText.text = Localization.Get("DUEL_END_TURN_ABILITY");
                GetComponent<Animation>().Play();
                Invoke("TurnEndAnimEnd", GetComponent<Animation>().clip.length);
                AudioManager.PlayAudio(SFXFILES.DUELABILITYENDOFTURN);
                break;
            case TurnEndType.COUNT:
            default:
                break;
        }
    }

    void OnDuelNotFound(RPC_DS_Action rpc)
    {

    }

    System.Collections.IEnumerator AnimateTurnTimer(RPC_DS_Action_TimeLeft_Response rpc)
    {
        if (turnStartRPC != null)
        {
            bool ownTurnStarted = turnStartRPC.mIDReceiver == RPC_LS_ClientDatabaseInit.instance.playerData.playerId;

            var turnTimer = ownTurnStarted ? CreatureManager.Instance.wrapper.ownTurnTimer : CreatureManager.Instance.wrapper.enemyTurnTimer;
            var clockTimer = ownTurnStarted ? CreatureManager.Instance.wrapper.ownClockTimer : CreatureManager.Instance.wrapper.enemyClockTimer;

            // The time since the request plus one second is truncated to whole seconds; with 30 s
            // left and 400 ms elapsed this gives 30 - 1 = 29, and with 1500 ms it gives 30 - 2 =
            // 28.
            float timeLeft = rpc.mTimeLeft - (int)(1 + DateTime.Now.Subtract(timestampSendTimeLeft).TotalMilliseconds * 0.001f);
            float maxTime = timeLeft;

            // If the corrected time is zero or less the loop never runs, leaving the bars at the
            // zero fill set by OnTurnStart; both bars share the same fraction of the starting
            // value.
            while (timeLeft > 0f)
            {
                timeLeft -= Time.deltaTime;
                turnTimer.fillAmount = timeLeft / maxTime;
                clockTimer.fillAmount = turnTimer.fillAmount;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    void TurnEndAnimEnd()
    {
        isTurnEndAnimationPlaying = false;
    }

    void AnimEnd()
    {
        isAnimationPlaying = false;
    }
}
