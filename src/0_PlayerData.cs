/*
 * Player profile data is decoded from an RPC_Builder stream. RPC_Data_PlayerData reads scalar
 * account fields and passes the same builder to nested records (inbox, XP, hourly booster,
 * leaderboard, currency, quests, friend list) in a fixed order, so every nested constructor must
 * consume exactly its own bytes. Collected items, friend lists and fusion tier data follow the
 * same count-then-entries pattern. After loading, RemoveFriend and SetTimeStampOfFriendGift update
 * the friend list by matching friend ids. AddElo moves the current rating while keeping the best
 * and max ratings as high-water marks.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class PlayerCollected
{
    public int id;
    public int count;

    public PlayerCollected(RPC_Builder b)
    {
        // Two 2-byte fields. The creature subclass reads its level byte after these, because the
        // base constructor runs first.
        id = b.Read_UINT2();
        count = b.Read_UINT2();
    }

    public PlayerCollected(int id, int count)
    {
        this.id = id;
        this.count = count;
    }

    public void AddResource(int count)
    {
        // Adds the delta to the stored count; a negative value lowers it, with no floor at zero.
        this.count = this.count + count;
    }

    public virtual string getDataForDebugging()
    {
        string retVal = "PlayerCollected:\n";
        retVal += " id = " + id + "\n";
        retVal += " count = " + count + "\n";
        return retVal;
    }
}

[Serializable]
public class PlayerCollectedCreature : PlayerCollected
{
    public int currentLevel; //Note: Creature level

    public PlayerCollectedCreature(RPC_Builder b)
        : base(b)
    {
        currentLevel = b.Read_UINT1();
    }

    public PlayerCollectedCreature(int id, int count, int level)
        : base(id, count)
    {
        currentLevel = level;
    }

    public override string getDataForDebugging()
    {
        string retVal = "PlayerCollectedCreature:\n";
        retVal += base.getDataForDebugging();
        retVal += " currentLevel = " + currentLevel + "\n";
        return retVal;
    }
}


//PlayerData:
public class RPC_DATA_Friendlist
{
    public List<RPC_DATA_Friend> mData = new List<RPC_DATA_Friend>();

    public RPC_DATA_Friendlist()
    { }

    public RPC_DATA_Friendlist(RPC_Builder b)
    {
        // The friend count is one byte, so a list holds at most 255 friends.
        var count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            mData.Add(new RPC_DATA_Friend(b));
        }
    }

    public void RemoveFriend(RPC_DATA_Friend data)
    {
        // Matches by id, not by reference, so a separate object with the same id removes the
        // stored entry.
        foreach (var i in mData)
        {
            if (i.id == data.id)
            {
                mData.Remove(i);
                // Returning right after Remove leaves the foreach before it advances over the
                // changed list, which would otherwise throw. Only the first match is removed, and
                // no match leaves the list unchanged.
                return;
            }
        }
    }

    public void SetTimeStampOfFriendGift(RPC_DATA_Friend data)
    {
        foreach (var i in mData)
        {   
            // Copies only the next-gift timestamp onto the first entry whose id matches; an
            // unknown id is ignored.
            if (i.id == data.id)
            {
                i.timestampNextGiftSendAvailable = data.timestampNextGiftSendAvailable;
                return;
            }
        }   
    }

    public string getDataForDebugging()
    {
        string retVal = "RPC_DATA_Friendlist\n";
        retVal += "CountFriends: " + mData.Count + "\n";
        for (int i = 0; i < mData.Count; i++)
        {
            retVal += i + ") " + mData[i].getDataForDebugging() + "\n";
        }

        return retVal;
    }
}

public class RPC_DATA_FusionCore
{
    public RPC_DATA_FusionCore_Config config = new RPC_DATA_FusionCore_Config();
    public RPC_DATA_FusionCore_GlobalCreatureLevel globalCreatureLevel = new RPC_DATA_FusionCore_GlobalCreatureLevel();
    public RPC_DATA_FusionCore_MaxCreatureLevel maxCreatureLevel = new RPC_DATA_FusionCore_MaxCreatureLevel();
    public RPC_DATA_FusionCore_UpgradesPerLevel upgradesPerLevel = new RPC_DATA_FusionCore_UpgradesPerLevel();

    public RPC_DATA_FusionCore()
    {
    }

    /// <summary>
    /// Four sub-records are read back to back in this order, each from the same stream.
    /// </summary>
    public RPC_DATA_FusionCore(RPC_Builder b)
    {
        this.config = new RPC_DATA_FusionCore_Config(b);
        this.globalCreatureLevel = new RPC_DATA_FusionCore_GlobalCreatureLevel(b);
        this.maxCreatureLevel = new RPC_DATA_FusionCore_MaxCreatureLevel(b);
        this.upgradesPerLevel = new RPC_DATA_FusionCore_UpgradesPerLevel(b);
    }

    public string getDataForDebugging()
    {
        string retVal = "RPC_DATA_FusionCore:\n";
        retVal += this.config.getDataForDebugging();
        retVal += this.globalCreatureLevel.getDataForDebugging();
        retVal += this.maxCreatureLevel.getDataForDebugging();
        retVal += this.upgradesPerLevel.getDataForDebugging();
        return retVal;
    }
}

public class RPC_DATA_FusionData
{
    private Dictionary<int, RPC_DATA_FusionCore> mTierData = new Dictionary<int, RPC_DATA_FusionCore>();

    public RPC_DATA_FusionData()
    {
    }

    public RPC_DATA_FusionData(RPC_Builder b)
    {
        // The tier count and each tier id are one byte each; a repeated tier id overwrites the
        // earlier tier.
        var count = b.Read_UINT1();

        for (int i = 0; i < count; i++)
        {
            var tierID = b.Read_UINT1();
            var newFusionCore = new RPC_DATA_FusionCore(b);
            mTierData[tierID] = newFusionCore;
        }
    }

    public RPC_DATA_FusionCore getDataForTier(int tier)
    {
        // Returns null for an unknown tier instead of throwing, so callers must check the result.
        if (mTierData.ContainsKey(tier))
        {
            return mTierData[tier];
        }
        return null;
    }

    public string getDataForDebugging()
    {
        string retVal = "RPC_DATA_FusionData:\n";

        foreach (var kvp in mTierData)
        {
            retVal += "mTierData[" + kvp.Key + "] = " + kvp.Value.getDataForDebugging();
        }

        return retVal;
    }
}

public class RPC_Data_PlayerData
{
    public string switchCode = String.Empty;
    public string randomPlayerName = String.Empty;
    public string mPlayername = String.Empty;
    public string mFriendCode = String.Empty;

    public uint playerId;
    public USERTYPE accountType;

    public uint mWins;
    public float mMaxElo;
    public uint mMinigames;
    private uint _efficency;

    public uint mEfficencyMin;
    public uint mEfficencyMax;
    public uint mEfficencyUpdateRateInSeconds;
    public uint mTimestampPlayerCreatedUTC;

    public RPC_DATA_Inbox inbox = new RPC_DATA_Inbox();
    public RPC_DATA_XP mXP = new RPC_DATA_XP(); //xp data
    public RPC_DATA_HourlyBooster mHourlyBooster = new RPC_DATA_HourlyBooster(); //booster data
    public RPC_DATA_Leaderboard mLeaderboard = new RPC_DATA_Leaderboard(); //leaderboard
    public RPC_DATA_PlayerCurrency mPlayerCurrency = new RPC_DATA_PlayerCurrency(); //hard/softcurrency

    public RPC_DATA_Questdata_Collection mQuests = new RPC_DATA_Questdata_Collection(); 
    public RPC_DATA_Friendlist mFriendlist = new RPC_DATA_Friendlist();

    public RPC_Data_PlayerData()
    {

    }

    /// <summary>
    /// Field order is the wire format: id, account type byte, three strings, wins, max elo float,
    /// minigames, then nested records, the efficiency fields, creation timestamp, quests, friend
    /// code and friend list. Reordering any line shifts all later reads.
    /// </summary>
    public RPC_Data_PlayerData(RPC_Builder b)
    {
        playerId = b.Read_UINT4();
        accountType = (USERTYPE)b.Read_UINT1();
        switchCode = b.Read_STRING();
        randomPlayerName = b.Read_STRING();
        mPlayername = b.Read_STRING();

        mWins = b.Read_UINT4();
        mMaxElo = b.Read_FLOAT4();
        mMinigames = b.Read_UINT4();

        inbox = new RPC_DATA_Inbox(b);

        mXP = new RPC_DATA_XP(b);
        mHourlyBooster = new RPC_DATA_HourlyBooster(b);
        mLeaderboard = new RPC_DATA_Leaderboard(b);
        mPlayerCurrency = new RPC_DATA_PlayerCurrency(b);

        // The efficiency block is four 2-byte values stored in 32-bit fields, so each lies in 0 to
        // 65535.
        mEfficency = b.Read_UINT2();
        mEfficencyMin = b.Read_UINT2();
        mEfficencyMax = b.Read_UINT2();
        mEfficencyUpdateRateInSeconds = b.Read_UINT2();
        mTimestampPlayerCreatedUTC = b.Read_UINT4();

        mQuests = new RPC_DATA_Questdata_Collection(b);
        mFriendCode = b.Read_STRING();

        mFriendlist = new RPC_DATA_Friendlist(b);
    }

    /// <summary>
    /// Plain property over _efficency; reads and writes pass straight through.
    /// </summary>
    public uint mEfficency
    {
        get
        {
            return _efficency;
        }
        set
        {
            _efficency = value;
        }
    }

    public string getDataForDebugging()
    {
        string retVal = "RPC_Data_PlayerData:\n";
        retVal += " playerId=" + playerId + "\n";
        retVal += " accountType=" + accountType + "\n";
        retVal += " switchCode:" + switchCode + "\n";
        retVal += " randomPlayerName:" + randomPlayerName + "\n";
        retVal += " mPlayername:" + mPlayername + "\n";
        retVal += " mWins:" + mWins + "\n";
        retVal += " mMaxElo:" + mMaxElo + "\n";
        retVal += " mMinigames:" + mMinigames + "\n";

        retVal += inbox.getDataForDebugging();

        retVal += mXP.getDataForDebugging();
        retVal += mHourlyBooster.getDataForDebugging();
        retVal += mLeaderboard.getDataForDebugging();
        retVal += mPlayerCurrency.getDataForDebugging();

        retVal += " mEfficency:" + mEfficency + "\n";
        retVal += " mEfficencyMin:" + mEfficencyMin + "\n";
        retVal += " mEfficencyMax:" + mEfficencyMax + "\n";
        retVal += " mEfficencyUpdateRateInSeconds:" + mEfficencyUpdateRateInSeconds + "\n";
        retVal += " mTimestampPlayerCreatedUTC:" + mTimestampPlayerCreatedUTC + "\n";
        retVal += " mFriendCode:" + mFriendCode + "\n";
        retVal += mFriendlist.getDataForDebugging();
        return retVal;
    }

    /// <summary>
    /// Example: with current 1200, best 1250, max 1300 and a value of 80, current becomes 1280,
    /// best becomes 1280 and max stays 1300. A negative value lowers only the current rating; best
    /// and max never decrease here.
    /// </summary>
    public void AddElo(float value)
    {
        mLeaderboard.mCurrentElo += value;

        //if the best ELO is lower than the accumulated (current) ELO, we can update:
        if (mLeaderboard.mCurrentElo > mLeaderboard.mBestElo)
        {
            mLeaderboard.mBestElo = mLeaderboard.mCurrentElo;
        }

        if (mLeaderboard.mCurrentElo > mMaxElo)
        {
            mMaxElo = mLeaderboard.mCurrentElo;
        }
    }
}
