/*
 * Each test starts the server, plays a registered player's data folder through a script of game
 * commands separated by "; ", then checks what the game printed and the server's log. Contains
 * checks single lines, while Matches with (.|\n)* between parts requires those parts in that
 * order, and \s+ requires them on neighbouring lines. The xUnit collection runs these tests one at
 * a time with the other classes of that collection, which matters because the server and its log
 * are shared through static members of GameRun.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The profile jobs (inbox, player dex, XP, friends, quests), each run from the start against the
/// stand-in server.
/// </summary>
[Collection("server")]
public class ProfileJobTests
{
    /// <summary>
    /// Waits for the login, opens the player dex and switches it to its profile; it ends in "; " so
    /// a test can append its own commands directly.
    /// </summary>
    const string OpenProfile = "wait 6; tap PLAYER_DEXButton; wait 2; call PlayerDexPage.OnProfileButtonClicked; wait 1; ";

    [Fact]
    public void InboxReadsATextRunsAConfigurationChangeAndClaimsAReward()
    {
        GameRun.StartServer();
        // The first notification is clicked twice, reading the text item and then the
        // configuration-change item; the profile is left for the friends tab and reopened before
        // the second dump, and the third click opens the reward.
        string output = GameRun.Play(GameRun.Registered(), OpenProfile + "dump _notificationView; call Notification.OnClick; wait 1; " +
            "call Notification.OnClick; wait 1; call PlayerDexPage.OnFriendsButtonClicked; call PlayerDexPage.OnProfileButtonClicked; wait 1; " +
            "dump _notificationView; call Notification.OnClick; wait 2; call RewardsPage.ShowReward; dump _currenciesView");
        // Only the output from the last inbox dump on, so the next checks see the list after the
        // two reads; the first dump remains in the whole output.
        string last = output.Substring(output.LastIndexOf("> dump _notificationView"));
        Assert.Contains("_bodyText [Text \"Welcome! Walk around to find creatures.\"]", output);
        Assert.Contains("RPC_DATA_Inbox_Item_ConfigChange: Workaround_V9_RPC_KEEPER=\"\"", output);
        Assert.DoesNotContain("Welcome!", last);
        Assert.Contains("_headerText [Text \"A gift for you\"]", last);
        Assert.Matches("Changed to: REWARDS(.|\\n)*_countText \\[Text \"10\"\\]", last);
        // The server must have read item 1 successfully before handling items 2 and 3, and
        // answered the reward item with RPC_SS_Buyed right after logging it.
        Assert.Matches("item 1 \\(TEXT\\)(.|\\n)*SUCCESS for RPC_PS_Inbox_ReadItem(.|\\n)*item 2 \\(CLIENT_CONFIG_CHANGE\\)(.|\\n)*item 3 \\(REWARD\\)\\s+PS -> RPC_SS_Buyed",
            GameRun.ServerLog);
    }

    [Fact]
    public void PlayerDexShowsTheProfileLevelStatsAndInventory()
    {
        GameRun.StartServer();
        string output = GameRun.Play(GameRun.Registered(), OpenProfile + "dump _profilView");
        Assert.Contains("_levelText [Text \"1\"]", output);
        Assert.Contains("_xpText [Text \"EXP  0 / 100\"]", output);
        Assert.Contains("_valueMaxElo [Text \"1000\"]", output);
        Assert.Matches("_amountText \\[Text \"30\"\\]\\s+_nameText \\[Text \"Blue souls\"\\]\\s+_maxLabel \\[Text \"\"\\]\\s+_capAmountText \\[Text \"100\"\\]", output);
    }

    [Fact]
    public void XpIsSavedAndALevelUpGivesTheLevelsRewards()
    {
        GameRun.StartServer();
        // 30 XP stays within level 1; the next 100 bring the total to 130, which passes level 1's
        // 100 and leaves 30 of level 2's 150.
        string output = GameRun.Play(GameRun.Registered(), "wait 6; call XpManager.AddXp 30 EXPLORATION; call XpManager.SendXp; wait 1; " +
            "call XpManager.AddXp 100 FIGHTING; call XpManager.SendXp; wait 3; dump PlayerDexRadarXpButton; call PlayerDexRadarXpButton.OnClickCollectLevelUp; wait 2; " +
            "call RewardsPage.ShowReward; dump _currenciesView");
        Assert.Matches("\\+30 XP: level 1, 30 / 100\\s+PS -> RPC_PS_XP_Current(.|\\n)*\\+100 XP: level 2, 30 / 150\\s+PS -> RPC_PS_XP_LevelUp", GameRun.ServerLog);
        Assert.Contains("_levelText [Text \"LVL 2\"]", output);
        // Collecting the level-up opens the reward page, whose coins reward shows a count of 100.
        Assert.Matches("Changed to: REWARDS(.|\\n)*_name \\[Text \"COINS\"\\]\\s+_icon \\[RawImage\\](.|\\n)*_countText \\[Text \"100\"\\]", output);
    }

    [Fact]
    public void FriendsAreAddedSentAGiftAndRemovedAndTheFriendClaimsTheGift()
    {
        GameRun.StartServer();
        string friend = GameRun.Registered();
        string player = GameRun.Registered();
        // Each friend code in the log once, in the order first seen: codes[0] belongs to the
        // friend, registered first, and codes[1] to the player.
        string[] codes = Regex.Matches(GameRun.ServerLog, "friend code (\\w+)").Select(m => m.Groups[1].Value).Distinct().ToArray();
        // The second registration's name, the player's, which the friend's gift notice quotes.
        string name = Regex.Matches(GameRun.ServerLog, "registered as (\\w+)")[1].Groups[1].Value;
        // Four add attempts: an unknown code, the player's own code, the friend's code, and the
        // friend's code again; each popup is dumped and closed before the next.
        string output = GameRun.Play(player, "wait 6; tap PLAYER_DEXButton; wait 2; " + string.Concat(new[] { "NOSUCH99", codes[1], codes[0], codes[0] }.Select(code =>
            "call FriendListView.OnAddFriendClicked; text _codeInputField " + code + "; call EnterFriendCodePopUp.OnSendCodeClicked; wait 1; dump PopupCanvas; call InfoManager.OnButtonClicked; ")) +
            "call FriendItem.OnSendGiftClicked; wait 1; dump _friendListView; call FriendItem.OnRemoveClicked; wait 1; call InfoManager.OnButtonClicked; wait 1; dump _friendListView");
        Assert.Contains("infoText [Text \"No player has this friend code.\"]", output);
        Assert.Contains("infoText [Text \"This is your own friend code.\"]", output);
        Assert.Contains("infoText [Text \"You are already friends.\"]", output);
        Assert.Contains("_counter [Text \"1/1\"]", output);
        Assert.Contains("_counter [Text \"0/0\"]", output.Substring(output.LastIndexOf("> dump _friendListView")));
        Assert.Matches("ADD \\w+(.|\\n)*sent a gift(.|\\n)*SEND_GIFT(.|\\n)*REMOVE", GameRun.ServerLog);

        // The friend then starts from its own data folder, where the gift waits in the inbox; its
        // first notification click collects 25.
        string claimed = GameRun.Play(friend, OpenProfile + "dump _notificationView; call Notification.OnClick; wait 2; call RewardsPage.ShowReward; dump _currenciesView");
        Assert.Contains("_bodyText [Text \"" + name + " sent you a gift. Tap to collect it.\"]", claimed);
        Assert.Matches("Changed to: REWARDS(.|\\n)*_countText \\[Text \"25\"\\]", claimed);
        Assert.Matches("\\(FRIENDLIST_GIFT\\)\\s+PS -> RPC_SS_Buyed", GameRun.ServerLog);
    }

    [Fact]
    public void AShopQuestIsFinishedItsTimerStartedItsRewardCollectedAndTheNextOneBought()
    {
        GameRun.StartServer();
        // The offer's three rewards are shown in turn (their animation events called as the animations call them).
        string output = GameRun.Play(GameRun.Registered(), "wait 6; tap SHOPButton; wait 3; call ShopOffer.OnClickOffer; wait 1; call InfoManager.OnButtonClicked; wait 2; " +
            string.Concat(Enumerable.Repeat("call RewardsPage.Continue false; call RewardsPage.HideReward; wait 0.2; call RewardsPage.OnRewardHide; ", 3)) + "wait 2; tap GAMEButton; wait 3; " +
            "call GamePage.GoToQuestPage; wait 2; dump _slotListTransform; call QuestSlot.OnSlotClicked; wait 4; call QuestSlot.OnSlotClicked; wait 1; " +
            "call QuestSlot.OnBuyClicked; wait 1; dump _slotListTransform");
        Assert.Matches("_progressText \\[Text \"1 / 1\"\\]\\s+_questInfo \\[QuestInfo\\]\\s+_difficultyHeader \\[Text \"Easy\"\\]", output);
        Assert.Contains("RewardItem: type=REWARD_TYPE_CURRENCY subType=1 typeValue=0 count=50", output);
        Assert.Matches("_progressText \\[Text \"0 / 1\"\\]\\s+_questInfo \\[QuestInfo\\]\\s+_difficultyHeader \\[Text \"Medium\"\\]\\s+_infoText \\[Text \"Win a match.\"\\]",
            output.Substring(output.LastIndexOf("> dump _slotListTransform")));
        // The server log must show, in order: the timer started for slot 1, the quest's reward
        // collected, quest 4 filling slot 1, the quest reward bought, and quest 5 in slot 1.
        Assert.Matches("RPC_PS_Quest_Timer_Has_Started\\s+PS -> RPC_PS_SendCollectingTime slot 1(.|\\n)*RPC_PS_Get_Reward_For_Quest\\s+PS -> RPC_PS_Quest_Reward" +
            "(.|\\n)*RPC_PC_Quest_GetNew\\s+PS -> RPC_PS_New_Quest quest 4 in slot 1(.|\\n)*RPC_PS_Buy_QuestReward\\s+PS -> RPC_PS_Quest_Reward(.|\\n)*quest 5 in slot 1",
            GameRun.ServerLog);
    }
}
