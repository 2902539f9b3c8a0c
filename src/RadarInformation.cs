/*
 * Shows a time-of-day sprite driven by the timestamp in spawnables responses. Init applies the
 * last cached response, if there is one, and then subscribes to new ones, and CleanUp
 * unsubscribes. UpdateTime takes the hour of the timestamp and shows the sprite of the first
 * configured range that contains it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RadarInformation : SingletonMonobehaviour<RadarInformation>
{
    [Serializable]
    public class TimeImageData
    {
        /// <summary>
        /// from and to are inclusive hour bounds. Entries are checked in list order and the first
        /// match wins, so overlapping ranges go to the earlier entry.
        /// </summary>
        [Range(0, 24)]
        public uint from = 0;
        [Range(0, 24)]
        public uint to;
        public Sprite image;
    }

    [SerializeField]
    private Image _timeImage;
    [SerializeField]
    private Sprite _defaultTimeImage;

    [SerializeField]
    private List<TimeImageData> _timeImageData;

    protected override void Init()
    {
        ConnectWithNetwork();
    }

    private void ConnectWithNetwork()
    {
		if (RadarManager.GetLastSpawnablesRespond() != null)
			UpdateData(RadarManager.GetLastSpawnablesRespond());
        NetworkResponseManager.GetRPCEvent<RPC_WS_Spawnables_Respond>(FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_RESPOND).GenericRPCEvent += UpdateData;
    }

    private void UpdateData(RPC_WS_Spawnables_Respond rpc)
    {
        UpdateTime(rpc.Timestamp);
    }

    public void UpdateTime(uint time)
    {
        // A zero timestamp hides the image and clears its sprite.
        if (time == 0)
        {
            _timeImage.sprite = null;
            _timeImage.gameObject.SetActive(false);
            return;
        }
        _timeImage.gameObject.SetActive(true);

        uint hours = (uint)Utility.TimeStampToDateTime((int)time).Hour;

        // If no range contains the hour, the image stays visible with whatever sprite it already
        // had.
        for (int i = 0; i < _timeImageData.Count; i++)
        {
            TimeImageData data = _timeImageData[i];
            if (data.from <= hours && data.to >= hours)
            {
                _timeImage.sprite = data.image;
                _timeImage.SetNativeSize();
                return;
            }
        }
    }

    protected override void CleanUp()
    {
        NetworkResponseManager.GetRPCEvent<RPC_WS_Spawnables_Respond>(FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_RESPOND).GenericRPCEvent -= UpdateData;
    }
}
