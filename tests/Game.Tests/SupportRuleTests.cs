/*
 * Three game rules are called directly, each test resetting shared static state before and after:
 * the error handler's throttle on client-exception reports, the persistent RPC queue that survives
 * a restart, and the language setting that relabels live texts. Reports are observed through a
 * tracking connection that cannot send, so each report shows up as its last unsent RPC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules under the support, settings and reporting jobs, called directly.
/// </summary>
public class SupportRuleTests
{
    [Fact]
    public void AnErrorIsReportedOnceInElevenSecondsAndAnotherErrorAtOnce()
    {
        EngineHost.Reset();
        // Only its log handler is used, so the initializer stays asleep on an inactive object.
        GameObject host = new GameObject("GameInitializer");
        host.SetActive(false);
        GameInitializer initializer = host.AddComponent<GameInitializer>();
        // Nothing listens there: a send records its RPC and starts to connect, and no frame runs on.
        LIVE_TCP_Connection_TS ts = new GameObject("TS").AddComponent<LIVE_TCP_Connection_TS>();
        ts.setConnectionData(new RPC_Data_ServerConnection(FL_SERVER.FL_SERVER_TRACKING, "127.0.0.1", 9));
        // The handler compares the current time with this private timestamp, so moving it back
        // stands in for waiting.
        FieldInfo appeared = typeof(GameInitializer).GetField("_appearedTime", BindingFlags.Instance | BindingFlags.NonPublic);
        bool Reported(string message, LogType type)
        {
            // A report counts only if a new unsent RPC appears and it is a client-exception RPC.
            FL_RPCBase before = ts.LastRPCUnableToSend;
            initializer.TrackClientExceptionHandler(message, "at Test()", type);
            return ts.LastRPCUnableToSend != before && ts.LastRPCUnableToSend is RPC_TS_Client_Exception;
        }

        Assert.True(Reported("disk full", LogType.Error));
        // Repeating "disk full" as an Error or an Exception stays silent. Log and Warning texts
        // are never reported. A new text, or the same text as an Assert, goes out at once.
        Assert.False(Reported("disk full", LogType.Error));
        Assert.False(Reported("disk full", LogType.Exception));
        Assert.False(Reported("a note", LogType.Log));
        Assert.False(Reported("a warning", LogType.Warning));
        Assert.True(Reported("socket closed", LogType.Exception));
        Assert.True(Reported("disk full", LogType.Assert));
        // Moved back 9.5 seconds, the stamp is still inside the eleven-second window. At 11.5
        // seconds it has passed, so the same Assert is reported again.
        appeared.SetValue(initializer, DateTime.UtcNow.AddSeconds(-9.5));
        Assert.False(Reported("disk full", LogType.Assert));
        appeared.SetValue(initializer, DateTime.UtcNow.AddSeconds(-11.5));
        Assert.True(Reported("disk full", LogType.Assert));
        UnityEngine.Object.Destroy(ts.gameObject); // its OnDestroy unhooks the connection's handlers
        // Destroy takes effect only when a frame ends, so one frame runs before the reset.
        EngineHost.RunFrames(1);
        EngineHost.Reset();
    }

    [Fact]
    public void TheKeeperHandsBackEachServersRpcsInOrderAndRemovesThemAlsoAfterARestart()
    {
        // Starts from an empty queue, so earlier tests' entries cannot shift the counts below.
        RPCKeeper.Clear();
        RPC_TS_Event play = new RPC_TS_Event(TrackingEventType.CORE, TrackingEventSubType.PLAYBUTTON_PRESSED, 7);
        RPC_CS_Fusion fusion = new RPC_CS_Fusion(7, 124, 2, 4);
        RPC_TS_Event step = new RPC_TS_Event(TrackingEventType.TUTORIAL, TrackingEventSubType.TUTORIAL_STEP, 7,
            new RPC_Data_TS_EventData(TrackingEventDataKey.TUTORIAL_STEP, "3"));
        RPCKeeper.Store(FL_SERVER.FL_SERVER_TRACKING, play);
        RPCKeeper.Store(FL_SERVER.FL_SERVER_CRAFTING, fusion);
        RPCKeeper.Store(FL_SERVER.FL_SERVER_TRACKING, step);

        // As the keeper's sender does: send the first one's bytes, then remove it.
        List<RPCKeeperLoadedData> tracking = RPCKeeper.GetAllForServer(FL_SERVER.FL_SERVER_TRACKING);
        // Entries come back per server in storing order, and the crafting fusion stays out of the
        // tracking list.
        Assert.Equal(new[] { play.getByteArray(), step.getByteArray() }, tracking.Select(d => d.b.GetStream()));
        Assert.Equal(TrackingEventSubType.PLAYBUTTON_PRESSED, Assert.IsType<RPC_TS_Event>(tracking[0].rpc).mSubType);
        Assert.True(RPCKeeper.Remove(tracking[0]));
        // Together with the first fusion, this makes 256 crafting entries, checked after the
        // reload.
        for (int i = 0; i < 255; i++)
            RPCKeeper.Store(FL_SERVER.FL_SERVER_CRAFTING, fusion);

        // The next start reads the queue back from the saved prefs.
        typeof(RPCKeeper).GetField("inited", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        typeof(RPCKeeper).GetField("_data", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new List<RPCKeeperStoreData>());
        tracking = RPCKeeper.GetAllForServer(FL_SERVER.FL_SERVER_TRACKING);
        Assert.Equal(new[] { step.getByteArray() }, tracking.Select(d => d.b.GetStream()));
        Assert.True(RPCKeeper.Remove(tracking[0]));
        Assert.Empty(RPCKeeper.GetAllForServer(FL_SERVER.FL_SERVER_TRACKING));
        // With tracking emptied, the first entry left is a crafting fusion.
        Assert.Equal(fusion.getByteArray(), RPCKeeper.GetFirst().b.GetStream());
        Assert.Equal(256, RPCKeeper.GetAllForServer(FL_SERVER.FL_SERVER_CRAFTING).Count);
        RPCKeeper.Clear();
    }

    [Fact]
    public void AChosenLanguageRelabelsTheTextsOnScreenAndAnUnknownOneChangesNothing()
    {
        EngineHost.Reset();
        // The table is tab-separated: a header row of languages, then one row per key.
        Localization.Load("KEY\tEnglish\tGerman\nSETTINGS_LANGUAGE\tLanguage\tSprache");
        SettingsManager.Language = "English";
        GameObject go = new GameObject("Label");
        // The label stays inactive until its key and event are set, so activation shows the
        // English text.
        go.SetActive(false);
        LocalizeText label = go.AddComponent<LocalizeText>();
        label.key = "SETTINGS_LANGUAGE";
        label.OnValueChanged = new UnityEngine.Events.UnityEvent();
        go.SetActive(true);
        Assert.Equal("Language", go.GetComponent<Text>().text);

        SettingsManager.Language = "German";
        Assert.Equal("Sprache", go.GetComponent<Text>().text);
        // The chosen language is also saved to PlayerPrefs.
        Assert.Equal("German", PlayerPrefs.GetString("Language"));
        // An unknown language leaves both the active language and the text unchanged.
        SettingsManager.Language = "French";
        Assert.Equal("German", Localization.language);
        Assert.Equal("Sprache", go.GetComponent<Text>().text);

        // English is restored so later tests start from it.
        SettingsManager.Language = "English";
        EngineHost.Reset();
    }
}
