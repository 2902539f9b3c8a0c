using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop and reward jobs, each run from the start against the stand-in server. The reward page's
/// animation events (a reward shown, hidden, the page moving on) are its public methods, called as the
/// animations call them; the hide clip's event credits the reward.
/// </summary>
[Collection(InProcessGameLast.Name)]
public class ShopJobTests
{
    const string NextReward = "call RewardsPage.Continue false; call RewardsPage.HideReward; wait 0.2; call RewardsPage.OnRewardHide; ";
    const string Reward = "call RewardsPage.ShowReward; " + NextReward;

    static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    [Fact]
    public void AnOfferBoughtWithCoinsOpensItsRewardsAndWithTooFewCoinsTheNoticeShows()
    {
        GameRun.StartServer();
        string output = GameRun.Play(GameRun.Registered(), "wait 6; tap SHOPButton; wait 3; dump _timerViewHandler; call ShopOffer.OnClickOffer; wait 1; dump PopupCanvas; " +
            "call InfoManager.OnButtonClicked; wait 3; dump Canvas; " + Reward + Reward + Reward + "wait 3; " +
            "call ShopOffer.OnClickOffer; wait 1; call InfoManager.OnButtonClicked; wait 1; dump PopupCanvas");
        // The limited-time offer counts down.
        Assert.Matches("_timerText \\[Text \"23:5\\d:\\d\\d\"\\]", output);
        Assert.Matches("infoHeader \\[Text \"SHOP_BOOSTER_1\"\\]\\s+infoImage \\[RawImage\\]\\s+infoAdditional \\[Text \"400\"\\]", output);
        Assert.Matches("Changed to: REWARDS(.|\\n)*RewardsPage\\(Clone\\)(.|\\n)*SHOP_OFFERS_INFO_NOT_ENOUGH_CURRENCY_1", output);
        Assert.Matches("SS <- RPC_SS_Buy(.|\\n)*SS account 1001 bought offer 11 for 400 SHOP_CURRENCY_SOFT, has 200(.|\\n)*SS -> RPC_SS_Buyed(.|\\n)*SS <- RPC_SS_Get", GameRun.ServerLog);
        Assert.Equal(1, Count(GameRun.ServerLog, "SS <- RPC_SS_Buy"));
    }

    /// <summary>
    /// Offer 14 (the fourth) gives 40 XP, 20 more cap for the blue souls, 10 more for every capped
    /// currency, and the whole blue set 4, which becomes a second duel deck besides the green one.
    /// </summary>
    [Fact]
    public void AnOfferOfXpCapsAndASetShowsEachRewardKeptAtTheNextLoginAndTheSetIsASecondDeckThatStaysChosen()
    {
        GameRun.StartServer();
        string output;
        string dataPath = GameRun.Registered("wait 4; tap SHOPButton; wait 3; tap ShopOfferSlot(Clone)#3/_button; wait 1; call InfoManager.OnButtonClicked; wait 3; " +
            "call RewardsPage.ShowReward; dump _experienceView; " + NextReward + "call RewardsPage.ShowReward; dump _specificCurrencyCapView; " + NextReward +
            "call RewardsPage.ShowReward; dump _allCurrencyCapView; " + NextReward + "call RewardsPage.ShowReward; dump _creatureSetView; " + NextReward +
            "wait 3; tap CRAFTINGButton; wait 2; tap ColorBLUE; wait 1; dump Decks; tap DUELButton; wait 3; dump _deckSelection; " +
            "call DeckSelectionPage.NextClicked; wait 1; dump _deckSelection; call DeckSelectionPage.PrevClicked; wait 1; dump _deckSelection; call DeckSelectionPage.NextClicked; wait 1; " +
            "tap _fightButton; wait 1; text _nameInput Hero; tap _confirmButton; wait 1; call TutorialNameInput.DestroyPopUp; wait 3", out output);
        string next = GameRun.Play(dataPath, "wait 6; tap DUELButton; wait 3; dump _deckSelection; tap PLAYER_DEXButton; wait 2; call PlayerDexPage.OnProfileButtonClicked; wait 1; dump _profilView");
        Assert.Contains("SS account 1001 bought offer 14 for 100 SHOP_CURRENCY_SOFT", GameRun.ServerLog);
        // Each view shows its reward's name and count.
        Assert.Matches("_name \\[Text \"EXPERIENCE_HEADER_00\"\\][^>]*_countText \\[Text \"40\"\\]", output);
        Assert.Matches("_name \\[Text \"SPECIFIC_CURRENCY_CAP_HEADER_6\"\\][^>]*_countText \\[Text \"20\"\\]", output);
        Assert.Matches("_name \\[Text \"ALL_CURRENCY_CAP_HEADER_0\"\\][^>]*_countText \\[Text \"10\"\\]", output);
        Assert.Matches("_name \\[Text \"CREATURE_SET_HEADER_04\"\\][^>]*_countText \\[Text \"1\"\\]", output);
        Assert.DoesNotContain("EXCEPTION", output);
        // The blue set is complete: its deck shows no percentage.
        string decks = output.Substring(output.IndexOf("> dump Decks"), output.IndexOf("> tap DUELButton") - output.IndexOf("> dump Decks"));
        Assert.Contains("Deck1 [Deck, Button]", decks);
        Assert.DoesNotContain("_deckProgressText", decks);
        Assert.Matches("_nameText \\[Text \"THORNS\"\\](.|\\n)*_nameText \\[Text \"TIDES\"\\](.|\\n)*_nameText \\[Text \"THORNS\"\\]", output);
        Assert.Contains("DS duel 1: Hero (1001) joins against Sparring Partner, with the deck of set 4", GameRun.ServerLog);
        // The next start: the chosen deck, the XP and the caps are still there.
        Assert.Contains("_nameText [Text \"TIDES\"]", next.Substring(0, next.IndexOf("> tap PLAYER_DEXButton")));
        Assert.Contains("_xpText [Text \"EXP  40 / 100\"]", next);
        Assert.Matches("_nameText \\[Text \"Red souls\"\\]\\s+_maxLabel \\[Text \"\"\\]\\s+_capAmountText \\[Text \"110\"\\]", next);
        Assert.Matches("_nameText \\[Text \"Blue souls\"\\]\\s+_maxLabel \\[Text \"\"\\]\\s+_capAmountText \\[Text \"130\"\\]", next);
    }

    /// <summary>
    /// The game runs in this process, so that the test itself can set the billing stand-in paid after
    /// the unpaid attempt.
    /// </summary>
    [Fact]
    public void ARealMoneyPackageIsCancelledUnpaidAndWhenPaidItsReceiptIsValidatedAndTheGemsCredited()
    {
        GameRun.StartServer();
        ObscuredPrefs.DeleteKey("accountID");
        using InProcessGame game = new InProcessGame();
        game.Send("wait 5; call TutorialManager.OnRegister; wait 8; tap SHOPButton; wait 4; dump _priceView; call AndroidInAppPurchaseManager.SetPaidForTests true; " +
            "tap HardCurrencyButton(Clone)/_button; wait 1");
        game.WaitFor("not paid, cancelled");
        AndroidInAppPurchaseManager.SetPaidForTests(true);
        game.Send("tap HardCurrencyButton(Clone)/_button; wait 2; dump PopupCanvas; dump _hardCurrencyView");
        string output = game.End();

        Assert.Contains("call: no method AndroidInAppPurchaseManager.SetPaidForTests", output);
        Assert.Contains("_currencyAmountText [Text \"0.99 €\"]", output);
        Assert.Matches("Billing: purchase of iap_1 not paid, cancelled(.|\\n)*Billing: purchase of iap_1 paid", output);
        Assert.Contains("infoHeader [Text \"HC_SUCCESS_POPUP_HEADER\"]", output);
        Assert.Contains("_amountText [Text \"120\"]", output);
        Assert.Equal(1, Count(GameRun.ServerLog, "SS <- RPC_SS_ValidateReceipe"));
        Assert.Matches("SS account 1001 paid order GPA\\.\\w+ for offer 21, has 120 HARD", GameRun.ServerLog);
    }

    [Fact]
    public void TheHourlyBoosterAndAWatchedAdGiveTheirRewardsAndStartTheirTimers()
    {
        GameRun.StartServer();
        string output = GameRun.Play(GameRun.Registered(), "wait 5; dump HourlyBoosterView; tap HourlyBoosterView/_collectButton; wait 3; " +
            Reward + Reward + "wait 3; dump HourlyBoosterView; tap HourlyBoosterView/_collectButton; wait 3; " +
            "tap AdButton/_button; wait 3; " + Reward + "wait 2; dump AdButton; call _softCurrencyView:Button.get_interactable; tap AdButton/_button; wait 1; dump _currencyController");
        Assert.Matches("_timeText \\[Text \"59:5\\d\"\\]\\s+_notificationImage \\[Image\\]\\s+_notificationText \\[Text \"1\"\\]", output);
        Assert.Matches("_timeText \\[Text \"5\\d:\\d\\d\"\\]\\s+_notificationImage \\[Image \\(disabled\\)\\]\\s+_notificationText \\[Text \"\"\\]", output);
        Assert.Matches("Advertisement: ad rewardedVideo watched(.|\\n)*Changed to: REWARDS(.|\\n)*_timeText \\[Text \"00:00:(0[1-9]|1\\d)\"\\]", output);
        Assert.Equal(1, Count(output, "Advertisement: ad"));
        // After the ad the page's currency buttons are on again.
        Assert.Contains("call: Button.get_interactable = True", output);
        Assert.Matches("PS account 1001 collected an hourly booster, 0 left(.|\\n)*PS account 1001 rewarded for an ad", GameRun.ServerLog);
        Assert.Equal(1, Count(GameRun.ServerLog, "PS <- RPC_PS_HourlyBooster_Collect"));
        // The screen's balance is the server's: 600 coins and 20 gems, the booster's 50 coins and the ad's 5 gems.
        Assert.Matches("_softCurrencyView(.|\\n)*_amountText \\[Text \"650\"\\](.|\\n)*_hardCurrencyView(.|\\n)*_amountText \\[Text \"25\"\\]",
            output.Substring(output.LastIndexOf("> dump _currencyController")));
    }

    /// <summary>
    /// The first login after registering is the day's first: its reward page shows each reward in turn
    /// and then returns to the radar, where the next inbox request brings no second daily reward. Its coins are
    /// credited once, and a watched ad after the start's restart opens the rewards page once.
    /// </summary>
    [Fact]
    public void TheDaysFirstLoginShowsItsRewardsInTurnAndContinueReturnsToTheRadar()
    {
        GameRun.StartServer();
        string output = GameRun.Play(GameRun.NewDataPath(), "wait 5; call TutorialManager.OnRegister; wait 8; dump _advisorView; " +
            "call RewardsPage.ShowReward; dump _currenciesView; " + NextReward + "call RewardsPage.ShowReward; dump _currenciesView; " + NextReward +
            "wait 3; dump Canvas; wait 10; tap AdButton/_button; wait 3; " + Reward + "wait 2; dump _currencyController");
        Assert.Contains("Analytics: TutorialDailyLogin {Day=1}", output);
        Assert.Equal(2, Count(output, "Changed to: REWARDS"));
        Assert.Matches("_softCurrencyView(.|\\n)*_amountText \\[Text \"600\"\\](.|\\n)*_hardCurrencyView(.|\\n)*_amountText \\[Text \"25\"\\]",
            output.Substring(output.LastIndexOf("> dump _currencyController")));
        Assert.Contains("_advisorText [Text \"TUTORIAL_SECOND_DAY_LOGIN_01\"]", output);
        Assert.Matches("_name \\[Text \"COINS\"\\](.|\\n)*_countText \\[Text \"100\"\\](.|\\n)*_name \\[Text \"RED SOULS\"\\](.|\\n)*_countText \\[Text \"5\"\\]" +
            "(.|\\n)*RadarPage::Init(.|\\n)*Canvas \\[Canvas, CanvasScaler, GraphicRaycaster\\]\\s+RadarPage\\(Clone\\)", output);
        Assert.Equal(1, Count(GameRun.ServerLog, "PS account 1001 daily login day 1"));
        Assert.True(Count(GameRun.ServerLog, "PS <- RPC_PS_Inbox_Get") >= 2);
    }

    /// <summary>
    /// The game's start in this process: commands are handed to it as they are sent, and its output is
    /// kept. Ending it quits the game and resets the engine.
    /// </summary>
    private sealed class InProcessGame : TextReader, IDisposable
    {
        private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();
        private readonly StringWriter _output = new StringWriter();
        private readonly TextWriter _writer, _console = Console.Out;
        private readonly TextReader _input = Console.In;
        private readonly Thread _thread;

        public InProcessGame()
        {
            _writer = TextWriter.Synchronized(_output);
            Console.SetOut(_writer);
            Console.SetIn(this);
            _thread = new Thread(() => GameStart.Main(new string[0]));
            _thread.Start();
        }

        public override string ReadLine()
        {
            try
            {
                return _lines.Take();
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        public void Send(string script)
        {
            foreach (string line in script.Split("; "))
                _lines.Add(line);
        }

        private string Output
        {
            get { lock (_writer) return _output.ToString(); }
        }

        public void WaitFor(string text)
        {
            for (int i = 0; i < 600 && !Output.Contains(text); i++)
                Thread.Sleep(100);
            Assert.Contains(text, Output);
        }

        public string End()
        {
            if (!_lines.IsAddingCompleted)
                _lines.CompleteAdding();
            Assert.True(_thread.Join(TimeSpan.FromSeconds(120)), "the game did not end");
            return Output;
        }

        public new void Dispose()
        {
            End();
            AndroidInAppPurchaseManager.SetPaidForTests(false);
            Console.SetOut(_console);
            Console.SetIn(_input);
            EngineHost.Reset();
        }
    }
}
