///Message (From Client to Server)
using System.Collections.Generic;

public class RPC_PS_Get_Reward_For_Quest : RPCDirection_to_Server
{
    private uint playerId;
    private ushort mSlotID;

    public RPC_PS_Get_Reward_For_Quest()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_QUEST_GETREWARD)
    {
        playerId = 0;
        mSlotID = 0;
    }

    public RPC_PS_Get_Reward_For_Quest(uint playerId, ushort mSlotID)
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_QUEST_GETREWARD)
    {
        this.playerId = playerId;
        this.mSlotID = mSlotID;

    }

    /// <summary>
    /// Payload layout after whatever AddTo puts into the builder: the player id through
    /// Write_UINT4, then the slot id through Write_UINT2. FillSizePlaceholder is called only after
    /// the last field is written. The receiving side must read the fields in this same order, so
    /// reordering these writes changes the message.
    /// </summary>
    public override byte[] getByteArray()
    {
        RPC_Builder builder = new RPC_Builder();
        AddTo(builder);
        builder.Write_UINT4(playerId);
        builder.Write_UINT2(mSlotID);
        builder.FillSizePlaceholder();

        return builder.GetStream();
    }
}

///Message (From Client to Server)
public class RPC_PS_Buy_QuestReward : RPCDirection_to_Server
{
    /// <summary>
    /// Set only by the four-argument constructor. The parameterless constructor zeroes all four, so
    /// a default instance sends zeros for player, slot, price and currency.
    /// </summary>
    private uint mPlayerId;
    private ushort mSlotID;
    private uint mPrice;
    private ushort mIDCurrency;

    public RPC_PS_Buy_QuestReward()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_BUY_QUESTREWARD)
    {
        mPlayerId = 0;
        mSlotID = 0;
        mPrice = 0;
        mIDCurrency = 0;
    }

    public RPC_PS_Buy_QuestReward(uint IDPlayer, ushort IDSlot, uint Price, ushort IDCurrency)
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_BUY_QUESTREWARD)
    {
        mPlayerId = IDPlayer;
        mSlotID = IDSlot;
        mPrice = Price;
        mIDCurrency = IDCurrency;
    }

    /// <summary>
    /// Writes the player id, slot id, price and currency id in that order, through Write_UINT4,
    /// Write_UINT2, Write_UINT4 and Write_UINT2. The price and currency id go out exactly as the
    /// caller passed them, with no check in this class.
    /// </summary>
    public override byte[] getByteArray()
    {
        RPC_Builder builder = new RPC_Builder();
        AddTo(builder);
        builder.Write_UINT4(mPlayerId);
        builder.Write_UINT2(mSlotID);
        builder.Write_UINT4(mPrice);
        builder.Write_UINT2(mIDCurrency);
        builder.FillSizePlaceholder();

        return builder.GetStream();
    }
}

//Struct: RPC_PS_Quest_Reward
//Type: Message
//Direction: SERVER -> CLIENT

public class RPC_PS_Quest_Reward : RPCDirection_to_Client
{
    /// Data
    public ushort mSlotID;
    /// <summary>
    /// Starts empty and only InitFrom adds to it, so an object from the parameterless constructor
    /// reports zero rewards.
    /// </summary>
    public List<RewardItem> rewards = new List<RewardItem>(); ///< Indicidual Reward information
    /// <summary>
    /// Instantiate a new object type RPC_PS_Quest_Reward.
    /// </summary>
    public RPC_PS_Quest_Reward()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_QUEST_GETREWARD_RESPONSE)
    {
    }

    /// <summary>
    /// Initialize the object with a byte stream. (Deserialisation)
    /// </summary>
    public RPC_PS_Quest_Reward(byte[] stream) : base(stream)
    {
        // builder here is the one the base constructor prepared from stream. Parsing is handed to
        // InitFrom so the same reading can run on any RPC_Builder positioned at this payload.
        InitFrom(builder);
    }

    /// <summary>
    /// read the members from a byte stream.
    /// </summary>    
    public void InitFrom(RPC_Builder b)
    {

        // The slot id comes first, then a count read through Read_UINT1, then that many RewardItem
        // records, each parsed by its own constructor from b. The list is never cleared, so a
        // second InitFrom on the same object appends to rewards instead of replacing them. A count
        // of zero leaves rewards empty.
        mSlotID = b.Read_UINT2();
       
        int count = b.Read_UINT1(); //< get length of array

        for (int i = 0; i < count; i++) //< for each element...
        {
            rewards.Add(new RewardItem(b)); // add new one that is initialized with stream b
        }
       
    }

    /// <summary>
    /// Prints the base data, the reward count and one numbered line per reward. For example, two
    /// rewards give lines starting "0) " and "1) ".
    /// </summary>
    public override string getDataForDebugging()
    {
        string str = "RPC_PS_Quest_Reward:\n";
        str += base.getDataForDebugging() + "\n";
        str += "countRewards=" + rewards.Count + "\n";
        for (int i = 0; i < rewards.Count; i++)
        {
            str += i + ") " + rewards[i].getDataForDebugging() + "\n";
        }

        return str;
    }
}

///Message (From Server to Client)
[System.Serializable]
public class RPC_PS_Leaderboard_Update : RPCDirection_to_Client
{
    /// <summary>
    /// A default instance so that getDataForDebugging has something to print on an object built
    /// without a stream. The stream constructor replaces it.
    /// </summary>
    public RPC_DATA_Leaderboard mData = new RPC_DATA_Leaderboard();     ///< Data

    public RPC_PS_Leaderboard_Update():base(FL_RPCTYPE.FL_RPCTYPE_PS_LEADERBOARD_UPDATE){

    }
    public RPC_PS_Leaderboard_Update(byte[] stream) : base(stream)
    {
        // Everything this message carries is parsed by RPC_DATA_Leaderboard from the builder the
        // base constructor set up.
        mData = new RPC_DATA_Leaderboard(builder);
    }

   public override string getDataForDebugging()
   {
	   string str = "RPC_PS_Leaderboard_Update:\n";
	   str += base.getDataForDebugging();
	   str += mData.getDataForDebugging();
	   return(str);
   }
}

/// <summary>
/// sending inital quests to client
/// message (from server to client)
/// </summary>
public class RPC_PS_SendInitialQuests : RPCDirection_to_Client
{
    /// Data
    public RPC_DATA_Questdata_Collection newQuests; ///< Indicidual information about new Quest

    //Constructor
    public RPC_PS_SendInitialQuests()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_SENDINITIALQUESTS)
    {
    }

    //Constructor
    public RPC_PS_SendInitialQuests(byte[] stream)
        : base(stream)
    {
        // newQuests stays null until InitFrom runs, so an object made with the parameterless
        // constructor holds no collection.
        InitFrom(builder);
    }

    public void InitFrom(RPC_Builder b)
    {
        // This message has no fields of its own. All parsing is left to the
        // RPC_DATA_Questdata_Collection constructor reading from b.
        newQuests = new RPC_DATA_Questdata_Collection(b);
    }

    public override string getDataForDebugging()
    {
        string str = "RPC_PS_SendInitialQuests:\n";
        return str;
    }
}

public class RPC_PS_SendCollectingTime : RPCDirection_to_Client
{
    /// Data
    public ulong    mTime;
    public ushort   mSlotId; // slot id of the quest the core collects the xp for

    //Constructor
    public RPC_PS_SendCollectingTime()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_Quest_SEND_COLLECTINGTIME)
    {
    }

    //Constructor
    public RPC_PS_SendCollectingTime(byte[] stream)
        : base(stream)
    {
        InitFrom(builder);
    }

    /// <summary>
    /// mTime is read through Read_UINT8 before the slot id through Read_UINT2, so the sender has to
    /// write them in that order.
    /// </summary>
    public void InitFrom(RPC_Builder b)
    {
        mTime = b.Read_UINT8();
        mSlotId = b.Read_UINT2();
    }

    public override string getDataForDebugging()
    {
        string str = "RPC_PS_SendCollectingTime:\n";
        str += base.getDataForDebugging() + "\n";

        return str;
    }
}
/// <summary>
/// sent from the player server when a new Quest (reward) is avaible (prize was already given)
/// message (from server to client)
/// </summary>
public class RPC_PS_New_Quest : RPCDirection_to_Client
{
        /// <summary>
        /// Null until InitFrom runs. getDataForDebugging dereferences it, so that method needs an
        /// object built from a stream.
        /// </summary>
        public RPC_DATA_Questdata             newQuest; ///< Indicidual information about new Quest
    
    //Constructor
    public RPC_PS_New_Quest():base(FL_RPCTYPE.FL_RPCTYPE_PS_QUEST_GETNEW_RESPONSE){

    }

    //Constructor
	public RPC_PS_New_Quest( byte[] stream ) : base( stream ) {
		InitFrom(builder);
	}

    public void InitFrom(RPC_Builder b)
    {
        newQuest = new RPC_DATA_Questdata(b);
    }
    
   public override string getDataForDebugging () {
		string str = "RPC_PS_New_Quest:\n";
		str += newQuest.getDataForDebugging()+"\n";
	   
	   return(str);
   }
}


public class RPC_PS_Quest_Timer_Has_Started : RPCDirection_to_Server
{
    /// <summary>
    /// Both fields default to private in C# and are set only through the constructors.
    /// </summary>
    uint playerId;
    ushort slotID;
    public RPC_PS_Quest_Timer_Has_Started()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_QUEST_TIMER_HAS_STARTED)
    {
        playerId = 0;
        slotID = 0;
    }

    public RPC_PS_Quest_Timer_Has_Started(uint IDPlayer, ushort IDSlot)
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_QUEST_TIMER_HAS_STARTED)
    {
        playerId = IDPlayer;
        slotID = IDSlot;
    }

    /// <summary>
    /// Same layout as RPC_PS_Get_Reward_For_Quest under a different message type: the player id
    /// through Write_UINT4, then the slot id through Write_UINT2.
    /// </summary>
    public override byte[] getByteArray()
    {
        RPC_Builder builder = new RPC_Builder();
        AddTo(builder);
        builder.Write_UINT4(playerId);
        builder.Write_UINT2(slotID);
        builder.FillSizePlaceholder();
        return builder.GetStream();
    }
}



///Message (From Client to Server)
public class RPC_PS_Leaderboard_Get : RPCDirection_to_Server
{
	/// <summary>
	/// Zero unless the one-argument constructor sets it, and a zero is then sent as the player id.
	/// </summary>
	private uint playerId;
	
    public RPC_PS_Leaderboard_Get()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_LEADERBOARD_GET)
    {
		playerId=0;
	}
	
	public RPC_PS_Leaderboard_Get(uint playerId)
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_LEADERBOARD_GET)
    {
		this.playerId		= playerId;
	}
	
	/// <summary>
	/// The payload is only the player id.
	/// </summary>
	public override byte[] getByteArray()
   {
        RPC_Builder builder = new RPC_Builder();
        AddTo(builder);
        builder.Write_UINT4(playerId);
        builder.FillSizePlaceholder();
		return builder.GetStream();
   }
}

///Message (From Client to Server)
public class RPC_PS_HourlyBooster_Collect : RPCDirection_to_Client
{
    /// <summary>
    /// Both ids are filled only by the constructor that takes a booster. The parameterless one
    /// leaves them at zero.
    /// </summary>
    private uint mIdPlayer;
    private uint mIdHourlyBooster;
	
    public RPC_PS_HourlyBooster_Collect() : base(FL_RPCTYPE.FL_RPCTYPE_PS_HOURLYBOOSTER_COLLECT)
    {

	}

    /// <summary>
    /// Takes the player id from RPC_LS_ClientDatabaseInit.instance, whose playerData must already
    /// exist. From the booster only mID is kept, so none of its other data is sent.
    /// </summary>
    public RPC_PS_HourlyBooster_Collect(RPC_DATA_HourlyBooster hourlyBoosterToCollect)
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_HOURLYBOOSTER_COLLECT)
    {
		mIdPlayer				= RPC_LS_ClientDatabaseInit.instance.playerData.playerId;
		mIdHourlyBooster		= hourlyBoosterToCollect.mID;
	}
	

	/// <summary>
	/// Writes the player id, then the booster id, each through Write_UINT4.
	/// </summary>
	public override byte[] getByteArray()
   {
        RPC_Builder builder = new RPC_Builder();
        AddTo(builder);
		builder.Write_UINT4(mIdPlayer);
		builder.Write_UINT4(mIdHourlyBooster);
        builder.FillSizePlaceholder();
		return builder.GetStream();
   }
}

///Message (From Server to Client)
public class RPC_PS_HourlyBooster_Update : RPC_SS_Buyed {

	
	/// <summary>
	/// Starts as an empty booster so that debugging output works before any stream has been parsed.
	/// </summary>
	public RPC_DATA_HourlyBooster mHourlyBooster=new RPC_DATA_HourlyBooster(); 	///< Data of the hourly booster
	
    public RPC_PS_HourlyBooster_Update()
        : base()
    {
        // RPC_SS_Buyed is built through its parameterless constructor, so the message type is
        // assigned afterwards through typ.
        typ = FL_RPCTYPE.FL_RPCTYPE_PS_HOURLYBOOSTER_UPDATE;
    }
	
    public RPC_PS_HourlyBooster_Update(byte[] stream)
        : base()
    {
		// The chained base() receives no stream, so FL_RPCBaseInit is called here by hand. It has
		// to run before InitFrom, which reads through builder.
		FL_RPCBaseInit(stream);
		InitFrom(builder);
	}
	
	public void  InitFrom(RPC_Builder b){
		// The RPC_SS_Buyed fields are read first and the booster data after them, so in the stream
		// the booster sits behind the inherited fields.
		base.InitFrom(builder);
		mHourlyBooster			= new RPC_DATA_HourlyBooster(b);
	}
	
	public override string getDataForDebugging()
   {
		string str = "RPC_PS_HourlyBooster_Update:\n";
		str +=  base.getDataForDebugging()+"\n";
		str +=  mHourlyBooster.getDataForDebugging();
	    return(str);
	}
}


///Message (From Client to Server)
public class RPC_PS_Updates_Get : RPCDirection_to_Server
{
	/// <summary>
	/// Zero unless the one-argument constructor sets it.
	/// </summary>
	private uint playerId;
	
    public RPC_PS_Updates_Get()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_UPDATES_GET)
    {
		playerId=0;
	}
	
	public RPC_PS_Updates_Get(uint playerId) : 
		base(FL_RPCTYPE.FL_RPCTYPE_PS_UPDATES_GET){
		this.playerId		= playerId;
	}
	
	/// <summary>
	/// The payload is only the player id.
	/// </summary>
	public override byte[] getByteArray()
   {
        RPC_Builder builder = new RPC_Builder();
        AddTo(builder);
        builder.Write_UINT4(playerId);
        builder.FillSizePlaceholder();
		return builder.GetStream();
   }
}



[System.Serializable]
///Message (From Server to Client)
public class RPC_PS_Updates_Respond : RPCDirection_to_Client
{
	
	/// <summary>
	/// Filled by the stream constructor in stream order; otherwise empty.
	/// </summary>
	public List<RPC_Data_AppChangeHighlight> data=new List<RPC_Data_AppChangeHighlight>(); 	///<Array with changes
	
	//Constructor
    public RPC_PS_Updates_Respond()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_UPDATES_RESPOND)
    {

    }

	//Constructor
	public RPC_PS_Updates_Respond( byte[] stream) : base( stream ) {
		
		// A count read through Read_UINT1, then that many records parsed by
		// RPC_Data_AppChangeHighlight from the same builder. A zero count leaves data empty.
		uint count	= builder.Read_UINT1(); //< get length of array
        for (int i = 0; i < count; i++) { //< for each element...

      		data.Add(new RPC_Data_AppChangeHighlight(builder)); // add new one that is initialized with stream b
        }
	}
	
	public override string getDataForDebugging () {
		string str = "RPC_PS_Updates_Respond:\n";
		str += 		"countElements="+data.Count+"\n";
		for (int i=0; i<data.Count; i++)
		{
			str += 		"data["+i+"].appPosition="+data[i].appPosition+"\n";
			str += 		"data["+i+"].countChanges="+data[i].countChanges+"\n";
		}
		return(str);
	}
}

//Updates
[System.Serializable]
public class RPC_Data_AppChangeHighlight
{
   
    /// Data
    public CLIENT_APP_REGION    appPosition;    ///< App where the App was clicked
    public int                  countChanges;   ///< Indicidual information about updates


    /// <summary>
    /// Instantiate a new object type RPC_Data_AppChangeHighlight.
    /// </summary>
    public RPC_Data_AppChangeHighlight()
    {
		// INVALIDE and a zero count mark an entry that was not read from a stream.
		appPosition=CLIENT_APP_REGION.CLIENT_APP_REGION_INVALIDE;
		countChanges=0;
    }

    /// <summary>
    /// Initialize the object with a byte stream. (Deserialisation)
    /// </summary>
    public RPC_Data_AppChangeHighlight(RPC_Builder b)
    {
		// Each record is two Read_UINT1 values: first the region, cast to CLIENT_APP_REGION
		// without a range check, then the change count.
		appPosition			= (CLIENT_APP_REGION)b.Read_UINT1();
		countChanges		= b.Read_UINT1();
    }
}


///XP
///Message (From Client to Server)
public class RPC_PS_XP_Save : RPCDirection_to_Server  {
	private uint mIdPlayer;
	private uint mCurrent;
	/// <summary>
	/// Extra XP per source, keyed by XP_CLIENT_SRC. Add merges repeats, so there is at most one
	/// entry per source.
	/// </summary>
	private Dictionary <XP_CLIENT_SRC, uint> mAdditional = new Dictionary<XP_CLIENT_SRC, uint>();
		
    public RPC_PS_XP_Save()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_XP_SAVE)
    {

	}

    public RPC_PS_XP_Save(uint current)
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_XP_SAVE)
    {
        // The player id comes from the global client data, so RPC_LS_ClientDatabaseInit.instance
        // and its playerData must exist. current is stored as passed.
        mIdPlayer = RPC_LS_ClientDatabaseInit.instance.playerData.playerId;
        mCurrent = current;
    }
	
	/// <summary>
	/// Adds to an existing source instead of inserting a second key, which Dictionary.Add would
	/// reject with an exception. For example, Add(a, 10), Add(a, 5), Add(b, 3) leaves a=15 and b=3.
	/// The += runs unchecked by default, so a sum past uint.MaxValue wraps around.
	/// </summary>
	public void Add(XP_CLIENT_SRC src, uint additional)
	{
		if (mAdditional.ContainsKey(src)) 
		{
		
			mAdditional[src] += additional;
		} else {
			mAdditional.Add(src, additional);
		}
	}
	
	/// <summary>
	/// Sums only the extra XP in mAdditional and leaves out mCurrent. With the example above it
	/// returns 18, and it returns 0 when nothing was added; a total past uint.MaxValue wraps.
	/// </summary>
	public uint GetTotalXP()
	{
		uint totalXp = 0;
		foreach (KeyValuePair<XP_CLIENT_SRC, uint> entry in mAdditional)
		{
			totalXp += entry.Value;
		}
		
		return totalXp;
	}
	
	
	public override string getDataForDebugging()
	{
		string str=string.Empty;
		str+=base.getDataForDebugging();
		str+=	"mIdPlayer="+mIdPlayer+"\n";
		str+=	"mCurrent="+mCurrent+"\n";
		
		str+=	"mAdditional.Count="+mAdditional.Count+"\n";
		foreach (KeyValuePair<XP_CLIENT_SRC, uint> entry in mAdditional)
		{
			str+=	"mAdditional["+entry.Key+"]="+entry.Value+"\n";
		}				
	
		return(str);
	}

	/// <summary>
	/// Layout: player id, current XP, a one-byte entry count, then for each entry a one-byte source
	/// and a Write_UINT4 amount. Both the count and the source key are cast to byte. The written
	/// count therefore matches the entries only while there are at most 255 sources and each
	/// XP_CLIENT_SRC value fits in a byte.
	/// </summary>
	public override byte[] getByteArray()
  {
        RPC_Builder builder = new RPC_Builder();
        AddTo(builder);
		builder.Write_UINT4(mIdPlayer);
		builder.Write_UINT4(mCurrent);
		
		builder.Write_UINT1((byte)mAdditional.Count);
		// Entries go out in the dictionary's enumeration order, each paired with its own key.
		foreach (KeyValuePair<XP_CLIENT_SRC, uint> entry in mAdditional)
		{
			builder.Write_UINT1((byte)entry.Key);
			builder.Write_UINT4(entry.Value);
		}
		
        builder.FillSizePlaceholder();
		return builder.GetStream();
	}
}

///Message (From Server to Client)
[System.Serializable]
public class RPC_PS_XP_Current : RPCDirection_to_Client {
	
	
	/// <summary>
	/// Replaced by the stream constructor; otherwise an empty RPC_DATA_XP.
	/// </summary>
	public RPC_DATA_XP mXP =new RPC_DATA_XP(); 	///< Indicidual information about xps
	
	
	/// <summary>
	/// Instantiate a new object type RPC_PS_XP_Current.
	/// </summary>
    public RPC_PS_XP_Current()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_XP_CURRENT)
    {

    }

	/// <summary>
	/// Initialize the object with a byte stream. (Deserialisation)
	/// </summary>
	public RPC_PS_XP_Current(byte[] stream): base(stream){
		mXP			= new RPC_DATA_XP(builder);
	}
	
	public override string getDataForDebugging ()
   {
		string str = "RPC_PS_XP_Current:\n";
		str+=base.getDataForDebugging();
		str+=mXP.getDataForDebugging();

		return(str);
	}
}

///Message (From Server to Client)
[System.Serializable]
public class RPC_PS_XP_LevelUp : RPCDirection_to_Client {
	
	
	public List<RPC_DATA_XP_LevelUp> mLevelUps = new List<RPC_DATA_XP_LevelUp>();
	
	/// <summary>
	/// Instantiate a new object type RPC_PS_XP_LevelUp.
	/// </summary>
    public RPC_PS_XP_LevelUp()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_XP_LEVELUP)
    {

    }

	/// <summary>
	/// Initialize the object with a byte stream. (Deserialisation)
	/// </summary>
	public RPC_PS_XP_LevelUp(byte[] stream): base(stream){
		
		// A count read through Read_UINT1, then that many RPC_DATA_XP_LevelUp records, each
		// parsing itself from the builder. Several level-ups can therefore arrive in one message.
		uint count		= builder.Read_UINT1(); //< get length of array
        for (int i = 0; i < count; i++) { //< for each element...

      		mLevelUps.Add( new RPC_DATA_XP_LevelUp(builder)); // add new one that is initialized with stream b
        }
	}
	
	public override string getDataForDebugging ()
   {
		string str = "RPC_PS_XP_LevelUp:\n";
		str+=base.getDataForDebugging();
		str+="CountLevelUps: "+mLevelUps.Count+"\n";
		for (int i=0; i<mLevelUps.Count; i++)
		{
			str+=i+") "+mLevelUps[i].getDataForDebugging();
		}
		return(str);
	}
}

///Message (From Client to Server)
public class RPC_PS_Friendlist_Add : RPCDirection_to_Server  {
	private uint idPlayerSend;
	private string friend_code;
public RPC_PS_Friendlist_Add()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_FRIENDLIST_ADD)
    {

	}

    /// <summary>
    /// The sender id is read from RPC_LS_ClientDatabaseInit.instance rather than passed in, and
    /// friend_code is stored as given. The parameterless constructor sets neither.
    /// </summary>
    public RPC_PS_Friendlist_Add(string friend_code)
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_FRIENDLIST_ADD)
    {
        idPlayerSend = RPC_LS_ClientDatabaseInit.instance.playerData.playerId;
		this.friend_code = friend_code;
	}
	
	public override string getDataForDebugging()
	{
		string str=string.Empty;
		str+=base.getDataForDebugging();
		
		str+=	"idPlayerSend="+idPlayerSend+"\n";
		str+=	"friend_code="+friend_code+"\n";
		return(str);
	}
	
	public override byte[] getByteArray()
  {
        RPC_Builder builder = new RPC_Builder();
        AddTo(builder);
		builder.Write_UINT4(idPlayerSend);
		// After the sender id, the friend code is written through Write_STRING.
		builder.Write_STRING(friend_code);
        builder.FillSizePlaceholder();
		return builder.GetStream();
	}
}
///Message (From Client to Server)
public class RPC_PS_Friendlist_Action : RPCDirection_to_Server  {
	/// <summary>
	/// Sent ahead of both ids as a single byte, so every RPC_FRIENDLIST_ACTION_TYPE value used here
	/// must fit in a byte.
	/// </summary>
	private RPC_FRIENDLIST_ACTION_TYPE actionType;
	private uint idPlayerSend;
	private uint idPlayerTargetFriend;
	public RPC_PS_Friendlist_Action()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_FRIENDLIST_ACTION)
    {

	}
    /// <summary>
    /// Takes only friend.id from the friend record, so friend must not be null. Both this
    /// constructor and the next read the sender id from RPC_LS_ClientDatabaseInit.instance.
    /// </summary>
    public RPC_PS_Friendlist_Action(RPC_FRIENDLIST_ACTION_TYPE actionType, RPC_DATA_Friend friend)
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_FRIENDLIST_ACTION)
    {
		this.actionType = actionType;
        idPlayerSend = RPC_LS_ClientDatabaseInit.instance.playerData.playerId;
		this.idPlayerTargetFriend = friend.id;
	}
	
	/// <summary>
	/// Same result as the constructor above when the caller already has the target id instead of a
	/// friend record.
	/// </summary>
	public RPC_PS_Friendlist_Action( RPC_FRIENDLIST_ACTION_TYPE actionType, uint idPlayerfriend)
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_FRIENDLIST_ACTION)
    {
		this.actionType = actionType;
        idPlayerSend = RPC_LS_ClientDatabaseInit.instance.playerData.playerId;
        this.idPlayerTargetFriend = idPlayerfriend;
	}
	
	public override string getDataForDebugging()
	{
		string str=string.Empty;
		str+=base.getDataForDebugging();
		str+=	"actionType="+actionType+"\n";
		str+=	"idPlayerSend="+idPlayerSend+"\n";
		str+=	"idPlayerTargetFriend="+idPlayerTargetFriend+"\n";
		return(str);
	}
	
	/// <summary>
	/// The wire order is action type, sender id, then target id.
	/// </summary>
	public override byte[] getByteArray()
  {
        RPC_Builder builder = new RPC_Builder();
        AddTo(builder);
		builder.Write_UINT1((byte)actionType);
		builder.Write_UINT4(idPlayerSend);
		builder.Write_UINT4(idPlayerTargetFriend);
        builder.FillSizePlaceholder();
		return builder.GetStream();
	}
}

///Message (From Client to Server)
public class RPC_PS_Inbox_Get : RPCDirection_to_Server 
{
	private uint playerId;
	
    public RPC_PS_Inbox_Get()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_GET)
    {
		// Zero unless the one-argument constructor sets it.
		playerId=0;
	}
	
	public RPC_PS_Inbox_Get ( uint playerId ) : 
        base(FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_GET)
    {
		this.playerId		= playerId;
	}
	
	/// <summary>
	/// The payload is only the player id.
	/// </summary>
	public override byte[] getByteArray()
  {
        RPC_Builder builder = new RPC_Builder();
        AddTo(builder);
        builder.Write_UINT4(playerId);
        builder.FillSizePlaceholder();
		return builder.GetStream();
	}
}

/// Message (From Server to Client)
[System.Serializable]
public class RPC_PS_Inbox_Respond : RPCDirection_to_Client
{    
    /// Data
    public RPC_DATA_Inbox       mInbox = new RPC_DATA_Inbox(); ///< Indicidual information about Inbox

    /// <summary>
    /// Instantiate a new object type RPC_PS_Inbox_Respond.
    /// </summary>
    public RPC_PS_Inbox_Respond()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_RESPOND)
    {

    }

    /// <summary>
    /// Initialize the object with a byte stream. (Deserialisation)
    /// </summary>
    public RPC_PS_Inbox_Respond(byte[] stream) : base(stream)
    {
        // Replaces the default inbox with one parsed from the builder the base constructor
        // prepared.
        mInbox = new RPC_DATA_Inbox(builder);
	}
	
   public override string getDataForDebugging () {
		string str = "RPC_PS_Inbox_Respond:\n";
		str+=base.getDataForDebugging();
		str+=	mInbox.getDataForDebugging();
	   return(str);
   }
}

/// Message (From Server to Client)
public class RPC_PS_Friendlist_Update : RPCDirection_to_Client  {
	/// <summary>
	/// Read from the stream as one byte, ahead of the friend data.
	/// </summary>
	public RPC_FRIENDLIST_ACTION_TYPE prevActionType;
	public RPC_DATA_Friend mFriend;
	
	public RPC_PS_Friendlist_Update():base(FL_RPCTYPE.FL_RPCTYPE_PS_FRIENDLIST_UPDATE)
    {
                
      	
	}
	
    public RPC_PS_Friendlist_Update(byte[] stream) : base(stream)
    {
		prevActionType=(RPC_FRIENDLIST_ACTION_TYPE)builder.Read_UINT1();
        mFriend = new RPC_DATA_Friend(builder);
      	
	}
	
	/// <summary>
	/// mFriend is dereferenced here and is null on an object from the parameterless constructor, so
	/// call this only on an object built from a stream.
	/// </summary>
	public override string getDataForDebugging()
	{
		string str=string.Empty;
		str+=base.getDataForDebugging();
		str+=	"prevActionType="+prevActionType+"\n";
		str+=	"mFriend="+mFriend.getDataForDebugging()+"\n";

		return(str);
	}
}


///Message (From Client to Server)
public class RPC_PS_GetAdvertiseReward : RPCDirection_to_Server  {
	private uint playerId;
	
    public RPC_PS_GetAdvertiseReward()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_GET_ADVERTISE_REWARD)
    {
		playerId=0;
	}
	
    public RPC_PS_GetAdvertiseReward(uint player_id)
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_GET_ADVERTISE_REWARD)
    {
		// The id is read from RPC_LS_ClientDatabaseInit.instance, which must already hold
		// playerData.
		playerId = RPC_LS_ClientDatabaseInit.instance.playerData.playerId;
	}
	
	public override byte[] getByteArray()
  {
        RPC_Builder builder = new RPC_Builder();
        AddTo(builder);
        // The payload is only the player id.
        builder.Write_UINT4(playerId);
        builder.FillSizePlaceholder();

        return builder.GetStream();
   }
}
///Message (From Client to Server)
public class RPC_PS_Inbox_ReadItem : RPCDirection_to_Server  {
	private uint mPlayerId;
	private uint mIdInboxItem;
	
    public RPC_PS_Inbox_ReadItem()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_READITEM)
    {

        mPlayerId = 0;
		mIdInboxItem=0;
	}

    public RPC_PS_Inbox_ReadItem(uint playerId, uint idInboxItem) : 
        base(FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_READITEM)
    {
		mPlayerId		= playerId;
		mIdInboxItem	= idInboxItem;
	}
	
	/// <summary>
	/// Writes the player id, then the inbox item id, both through Write_UINT4.
	/// </summary>
	public override byte[] getByteArray()
  {
        RPC_Builder builder = new RPC_Builder();
        AddTo(builder);
		builder.Write_UINT4(mPlayerId);
		builder.Write_UINT4(mIdInboxItem);
        builder.FillSizePlaceholder();

        return builder.GetStream();
   }
}


///Message (From Server to Client)
public class RPC_PS_DailyLogin_Received : RPCDirection_to_Client
{
        public DAILYLOGIN_TYPE dayliLoginType;
        public int             day;

        public List<RewardItem> rewards = new List<RewardItem>();
	
	public RPC_PS_DailyLogin_Received()
        : base(FL_RPCTYPE.FL_RPCTYPE_PS_DAILYLOGIN_RECEIVED)
    {

	}
	
	/// <summary>
	/// Layout: the login type as one byte, a one-byte reward count, that many RewardItem records,
	/// and only then the day through Read_UINT2. The day sits behind the variable-length list, so
	/// it can only be read after every reward has been parsed.
	/// </summary>
	public RPC_PS_DailyLogin_Received(byte[] stream) : base(stream)
    {
		dayliLoginType	=(DAILYLOGIN_TYPE) builder.Read_UINT1();
   		uint count         = builder.Read_UINT1(); //< get length of array
        for (int i = 0; i < count; i++) { //< for each element...

         	rewards.Add(new RewardItem(builder)); // add new one that is initialized with stream b
        }
        day = builder.Read_UINT2();


	}
	
	/// <summary>
	/// Prints the login type, then each reward numbered from 0, then the day.
	/// </summary>
	public override string getDataForDebugging()
	{
		string str="RPC_PS_DailyLogin_Received:\n";
		str+=base.getDataForDebugging();
		str+=	"dayliLoginType="+dayliLoginType+"\n";
		str+=	"rewards: "+rewards.Count+"\n";
		for (int i=0; i<rewards.Count; i++)
		{
			str+=i+") "+rewards[i].getDataForDebugging();
		}
		str+=	"day="+day+"\n";
		return(str);
	}
	
}
