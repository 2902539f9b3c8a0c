/*
 * Decodes the server's minigame answer: a special-event byte for the cell, then a list of
 * boosters, each with a reward, a weight, a colour and weighted loadouts of reward items. The
 * response and each booster read in turn from the same builder, so every read must follow the wire
 * order exactly or all later fields shift. The booster list is exposed through AvailableBooster.
 */
using System.Collections.Generic;

public class RPC_DATA_Minigame_Booster
{
    public REWARD_TYPE mIdReward = 0;
    public int mRewardTypeValue;
    public int mLocationWeight;
    public Dictionary<int,List<RPC_DATA_MinigameRewardItem>> mLoadouts = new Dictionary<int, List<RPC_DATA_MinigameRewardItem>>();
    public SET_COLOR mColor = SET_COLOR.SET_COLOR_INVALIDE;

    public RPC_DATA_Minigame_Booster()
    {

    }
    
    /// <summary>
    /// Booster layout: reward type (1 byte), reward value (2), location weight (1), colour (1) and
    /// loadout count (1). Each loadout then has a chance byte, an item count byte and that many
    /// items.
    /// </summary>
    public RPC_DATA_Minigame_Booster(RPC_Builder b)
    {
            mIdReward = (REWARD_TYPE)b.Read_UINT1();
            mRewardTypeValue = b.Read_UINT2();
            mLocationWeight = b.Read_UINT1();
            mColor = (SET_COLOR)b.Read_UINT1();

            int loadoutCount = b.Read_UINT1();
            for (int i=0; i<loadoutCount; i++)
            {
                int chances = b.Read_UINT1();
                int itemCount = b.Read_UINT1();
                // Loadouts are keyed by their chance byte, so two loadouts with the same chance
                // keep only the later list; for example, chances 50 and 50 give one entry.
                mLoadouts[chances] = new List<RPC_DATA_MinigameRewardItem>();
                for ( int j=0; j<itemCount; j++)
                {
                    mLoadouts[chances].Add(new RPC_DATA_MinigameRewardItem(b));
                }
            }
    }

    public string getDataForDebugging()
    {
        string s = "RPC_DATA_Minigame_Booster:\n";
        s += " mIdReward=" + this.mIdReward + "\n";
        s += " mRewardTypeValue=" + this.mRewardTypeValue + "\n";
        s += " mLocationWeightInPercent=" + this.mLocationWeight + "\n";
        s += " mColor=" + this.mColor + "\n";

        // The printed loadout index counts the entries as they are enumerated, not the chance key.
        int lloadoutCount = 0;
        foreach(KeyValuePair<int,List<RPC_DATA_MinigameRewardItem>> keyVal in mLoadouts)
        {
            s += "  loadout[" + lloadoutCount + "]:\n" ;
            for ( int i=0; i< keyVal.Value.Count; i++)
            {
                s += "   RPC_DATA_MinigameRewardItem[" + i + "] = " + keyVal.Value[i].getDataForDebugging() + "\n";
            }
            lloadoutCount++;
        }

        return s;
    }
}



public class RPC_WS_Minigame_Response : RPCDirection_to_Client
{
    public RADAR_SPECIAL_EVENT mSpecialEventOnCell = RADAR_SPECIAL_EVENT.RADAR_SPECIAL_EVENT_NONE;
    private List<RPC_DATA_Minigame_Booster> mBooster = new List<RPC_DATA_Minigame_Booster>();
  
    public RPC_WS_Minigame_Response() : base(FL_RPCTYPE.FL_RPCTYPE_WS_MINIGAME_RESPONSE)
    {
    }
  
    public RPC_WS_Minigame_Response(byte[] stream) : base(stream)
    {
            mSpecialEventOnCell = (RADAR_SPECIAL_EVENT)builder.Read_UINT1();
            // The count is a single byte, so at most 255 boosters are read.
            int boosterCount = builder.Read_UINT1();
            for ( int i=0; i<boosterCount; i++)
            {
                mBooster.Add(new RPC_DATA_Minigame_Booster(builder));	
            }
    }

    public List<RPC_DATA_Minigame_Booster> AvailableBooster
    {
        get { return mBooster; }
    }

    public override string getDataForDebugging()
    {
        string s = "RPC_WS_Minigame_Response:\n";
        s += base.getDataForDebugging();
        
            s += "mSpecialEventOnCell=" + mSpecialEventOnCell +"\n";
            s+= "Booster: =" + this.mBooster.Count +  "\n";
            for (int i=0; i < this.mBooster.Count; i++)
            {
                s += this.mBooster[i].getDataForDebugging();
            }
        return s;
    }
}
