/*
 * One row in the friend list: setting Data fills the name, level, wins and Elo labels and enables
 * the gift button only once the friend's next gift time has passed; the buttons send gift or
 * remove actions through LIVE_TCP_Connection_PS.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendItem : MonoBehaviour
{
    private RPC_DATA_Friend _data;

    [SerializeField] private Text _name;
    [SerializeField] private Text _level;
    [SerializeField] private Text _wins;
    [SerializeField] private Text _elo;
    [SerializeField] private Button _sendButton;

    public RPC_DATA_Friend Data
    {
        get
        {
            return _data;
        }

        set
        {
            // Refresh is called only from this setter, so the labels are redrawn each time Data is
            // assigned.
            _data = value;
            Refresh();
        }
    }

    private string Name
    {
        set
        {
            _name.text = value;
        }
    }

    private int Level
    {
        set
        {
            _level.text = value.ToString();
        }
    }

    private int Wins
    {
        set
        {
            _wins.text = value.ToString();
        }
    }

    private int Elo
    {
        set
        {
            _elo.text = value.ToString();
        }
    }

    private void Refresh()
    {
        Level = Data.level;
        Name = Data.name;
        Wins = Data.wins;
        Elo = Data.maxElo;

        // The timestamp is seconds since the Unix start; if it lies 3600 seconds ahead, diff is
        // 3600 and the button is disabled, and a past or current time gives diff <= 0 and enables
        // it.
        System.DateTime nextAvailable = Utility.UnixTimeStart.AddSeconds(Data.timestampNextGiftSendAvailable);
        int diff = (int)(nextAvailable - System.DateTime.UtcNow).TotalSeconds;
        _sendButton.interactable = diff <= 0;
    }

    public void OnSendGiftClicked()
    {
        // Sent without waiting for a reply; the button is disabled right away and is only
        // re-evaluated the next time Data is set.
        RPC_PS_Friendlist_Action rpc = new RPC_PS_Friendlist_Action(RPC_FRIENDLIST_ACTION_TYPE.SEND_GIFT, _data.id);
        LIVE_TCP_Connection_PS.instance.SendToPS(rpc, false);
        _sendButton.interactable = false;
    }

    public void OnRemoveClicked()
    {
        string header = Localization.Get("REMOVE_FRIEND_POPUP_HEADER");
        string body = Localization.Get("REMOVE_FRIEND_POPUP_BODY");
        string yes = Localization.Get("REMOVE_FRIEND_POPUP_LEFT_BUTTON");
        string no = Localization.Get("REMOVE_FRIEND_POPUP_RIGHT_BUTTON");

        // The decline callback is null, so choosing no does nothing here; only the yes callback
        // sends the removal.
        InfoManager.ShowQuestion(body,
            header,
            yes,
            no,
            OnYesRemove,
            null);
    }

    public void OnYesRemove()
    {
        RPC_PS_Friendlist_Action rpc = new RPC_PS_Friendlist_Action(RPC_FRIENDLIST_ACTION_TYPE.REMOVE, _data.id);
        // Unlike the gift action, removal waits for the server's response.
        LIVE_TCP_Connection_PS.instance.SendToPS(rpc, true);
    }
}
