/*
 * Holds one quest's definition, its slot and its reward collect time, and derives whether the
 * quest is finished and how many seconds remain. Each constructor makes sure two prefs entries
 * keyed by slot and quest ID exist. CleanPrefs deletes those entries along with the per-colour
 * soul entries.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public class QuestData
{
	public uint ID { get; set; }

	public QUEST_DIFFICULTY Complexity { get; set; }

	public QUEST_TYPE Type { get; set; }

	public QUEST_MODE Mode { get; set; }
	
	public uint Amount { get; set; }

	public uint SlotId { get; set; }

	public uint TimeStampToCollectReward { get; set; }

	public QUEST_PORTAL_TIER PortalTier { get; set; }

	public virtual uint CurrentAmount { get; protected set; }

	
	public QuestData()
	{
		// SlotId and ID are still 0 here, so this creates the "0_QUEST_0" keys.
		CreatePrefsKey ();
	}

	public QuestData(QuestData data)
	{
		ID = data.ID;
		Complexity = data.Complexity;
		Type = data.Type;
		Mode = data.Mode;
		Amount = data.Amount;

		CreatePrefsKey ();
	}

	public QuestData(RPC_DATA_Questdata data)
	{
		ID = data.mQuestId;
		Complexity = data.mDifficulty;
		Type = data.mQuestType;
		Mode = data.mQuestMode;
		Amount = data.mAmount;

		PortalTier = data.mPortalTier;

		SlotId = data.mSlotID;

		CreatePrefsKey ();
	}

	private void CreatePrefsKey ()
	{
		// Keys look like "2_QUEST_17" for SlotId 2 and ID 17. Each is set to 0 only when missing,
		// so saved values survive when the object is created again.
		if (!ObscuredPrefs.HasKey (SlotId + "_" + "QUEST_" + ID)) {
			ObscuredPrefs.SetUInt (SlotId + "_" + "QUEST_" + ID, 0);
		}
		if (!ObscuredPrefs.HasKey (SlotId + "_" + "QUEST_TIMER_" + ID)) {
			ObscuredPrefs.SetUInt (SlotId + "_" + "QUEST_TIMER_" + ID, 0);
		}
	}

	public void CleanPrefs ()
	{
		if (ObscuredPrefs.HasKey (SlotId + "_" + "QUEST_" + ID)) {
			ObscuredPrefs.DeleteKey (SlotId + "_" + "QUEST_" + ID);
		}
		if (ObscuredPrefs.HasKey (SlotId + "_" + "QUEST_TIMER_" + ID)) {
			ObscuredPrefs.DeleteKey (SlotId + "_" + "QUEST_TIMER_" + ID);
		}

		// Walks each SET_COLOR from BROWN up to, but not including, COUNT, and appends the enum
		// name to the key.
		for(int i = (int)SET_COLOR.SET_COLOR_BROWN; i < (int)SET_COLOR.COUNT; i++)
		{
			if (ObscuredPrefs.HasKey (SlotId + "_" + "QUEST_" + ID + "_" + "EVERY_SOUL_" + (SET_COLOR)i)) {
				ObscuredPrefs.DeleteKey (SlotId + "_" + "QUEST_" + ID + "_" + "EVERY_SOUL_" + (SET_COLOR)i);
			}

			if(ObscuredPrefs.HasKey (SlotId + "_" + "QUEST_" + ID + "_" + "ANY_SOUL_" + (SET_COLOR)i))
			{
				ObscuredPrefs.DeleteKey (SlotId + "_" + "QUEST_" + ID + "_" + "ANY_SOUL_" + (SET_COLOR)i);
			}
		}
	}

	public virtual bool QuestFinished {
		get {
			// An Amount of 0 counts as finished at once.
			return CurrentAmount >= Amount;
		}
	}

	public virtual int RemainingTime {
		get {
			// A stamp of 0 means no collect time is set.
			if (TimeStampToCollectReward == 0) {
				return 0;
			} else {
				DateTimeOffset dtTimeStampToCollectReward = Utility.UnixTimeStart;
				dtTimeStampToCollectReward = dtTimeStampToCollectReward.AddSeconds (TimeStampToCollectReward);
				// Gives the seconds from now until the collect time, truncated toward zero. 100.7
				// s ahead gives 100 and 30 s past gives -30. Under a second either way gives 0,
				// the same value as no timer.
				var remainingTime = (int)((dtTimeStampToCollectReward - DateTime.UtcNow).TotalSeconds);
				return remainingTime;
			}
		}
	}
}
