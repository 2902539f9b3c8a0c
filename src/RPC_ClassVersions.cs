/*
 * Defines binary RPC messages: two client-to-server requests that can be built from fields or
 * parsed from a byte stream, and a family of duel-server actions parsed from streams. Each stream
 * constructor reads fields through an RPC_Builder in a fixed order, and each serializer must write
 * them in the same order with the same widths. In the duel action chain, each subclass's stream
 * constructor continues reading where its base stopped, so field order follows inheritance order.
 * priority and priorityBlock expose per-action ranking values.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// Crafting request. After what ReadFrom consumes, the wire layout is player id (4 bytes), crafting
/// type (1), crafting set id (2), quantity (2), then the recipe's own fields.
/// </summary>
public class RPC_CS_Craft : RPCDirection_to_Server
	{
		private uint idPlayer;
		private RPC_CRAFTING_TYPE craftingType;
		private uint idCraftingSet;
		private Recipe recipe;
		private ushort quantity;

		public RPC_CS_Craft()
		: base(FL_RPCTYPE.FL_RPCTYPE_CS_CRAFT, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
	{
		this.idPlayer = 0;
		this.craftingType = RPC_CRAFTING_TYPE.CRAFTING_TYPE_INVALIDE;
		this.idCraftingSet = 0;
		this.recipe = new Recipe();
		this.quantity = 0;
	}
	public RPC_CS_Craft(uint idPlayer, RPC_CRAFTING_TYPE craftingType, uint idCraftingSet, Recipe recipe, ushort quantity = 1)
		: base(FL_RPCTYPE.FL_RPCTYPE_CS_CRAFT, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
	{
		this.idPlayer = idPlayer;
		this.craftingType = craftingType;
		this.idCraftingSet = idCraftingSet;
		this.recipe = recipe;
		this.quantity = quantity;
	}
	public RPC_CS_Craft(RPC_CS_Craft other)
		: base(FL_RPCTYPE.FL_RPCTYPE_CS_CRAFT, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
	{
		this.idPlayer = other.idPlayer;
		this.craftingType = other.craftingType;
		this.idCraftingSet = other.idCraftingSet;
		this.recipe = other.recipe;
		this.quantity = other.quantity;
	}
	public RPC_CS_Craft(byte[] stream)
		: base(FL_RPCTYPE.FL_RPCTYPE_CS_CRAFT, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.STREAM)
	{
		// The builder reads over the whole array, and ReadFrom must run first so the field reads
		// start after the part it consumes.
		this.builder = new RPC_Builder(stream, stream.Length, RPC_BUILDER_STATE.READ);
		this.ReadFrom(this.builder);
		this.idPlayer = this.builder.Read_UINT4();
		this.craftingType = (RPC_CRAFTING_TYPE)this.builder.Read_UINT1();
		// Read from 2 bytes, so a parsed crafting set id is at most 65535.
		this.idCraftingSet = this.builder.Read_UINT2();
		this.quantity = this.builder.Read_UINT2();
		this.recipe = new Recipe(this.builder);
	}
	public Recipe _recipe { get { return recipe; } }
	public int _quantity { get { return quantity; } }
	public override byte[] getByteArray()
	{
		// The serialized array is built on the first call and cached in rpcAsStream; later calls
		// return that same array without rewriting it.
		if( this.rpcAsStream == null )
		{
			switch(this.createType)
			{
			case RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT:
				this.builder.Write_UINT4(this.idPlayer);
				this.builder.Write_UINT1((byte)this.craftingType);
				// Only the low 16 bits of idCraftingSet are written, so 70000 would be sent as
				// 4464.
				this.builder.Write_UINT2((ushort)this.idCraftingSet);
				this.builder.Write_UINT2((ushort)this.quantity);
				this.recipe.AddTo(this.builder);
				// Called only after the last field, the recipe included, has been appended.
				this.builder.FillSizePlaceholder();
				this.rpcAsStream = this.builder.GetStream();
				break;
			case RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.STREAM:
				// A message parsed from a stream returns the reading builder's stream instead of
				// re-encoding its fields.
				this.rpcAsStream = this.builder.GetStream();
				break;
			}
		}
		return this.rpcAsStream;
	}
	public override string getDataForDebugging()
	{
		string s = "RPC_CS_Craft:\n"
			+ "idPlayer=" + this.idPlayer + "\n"
			+ "craftingType=" + this.craftingType + "\n"
			+ "idCraftingSet=" + this.idCraftingSet + "\n"
			+ "quantity=" + this.quantity + "\n"
			+ this.recipe.getDataForDebugging();
		return s;
	}

};
/// <summary>
/// Fusion request. After what ReadFrom consumes, the layout is player id (4 bytes), creature id
/// (4), current duplicates (2) and needed duplicates (2).
/// </summary>
public class RPC_CS_Fusion : RPCDirection_to_Server
{
	private uint idPlayer;
	private uint idCreature;
	private int duplicatsCurrent;
	private int duplicatsNeeded;

	/// <summary>
	/// Leaves every field at its default of 0.
	/// </summary>
	public RPC_CS_Fusion()
		: base(FL_RPCTYPE.FL_RPCTYPE_CS_FUSION, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
	{
	}
	public RPC_CS_Fusion( uint idPlayer, uint idCreature, int duplicatsCurrent, int duplicatsNeeded )
	: base( FL_RPCTYPE.FL_RPCTYPE_CS_FUSION, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT )
	{
		this.idPlayer = idPlayer;
		this.idCreature = idCreature;
		this.duplicatsCurrent = duplicatsCurrent;
		this.duplicatsNeeded = duplicatsNeeded;
	}
	public RPC_CS_Fusion( byte[] stream )
	: base( FL_RPCTYPE.FL_RPCTYPE_CS_FUSION, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.STREAM )
	{
		this.builder = new RPC_Builder( stream, stream.Length, RPC_BUILDER_STATE.READ );
		this.ReadFrom( this.builder );
		this.idPlayer = this.builder.Read_UINT4();
		this.idCreature = this.builder.Read_UINT4();
		// The duplicate counts are stored as int but travel as 2 bytes, so parsed values fall
		// between 0 and 65535.
		this.duplicatsCurrent = this.builder.Read_UINT2();
		this.duplicatsNeeded = this.builder.Read_UINT2();
	}
	public override byte[] getByteArray()
	{
		if( this.rpcAsStream == null )
		{
			switch( this.createType )
			{
				case RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT:
					this.builder.Write_UINT4( this.idPlayer );
					this.builder.Write_UINT4( this.idCreature );
					// The ushort casts keep the low 16 bits, so -1 is sent as 65535 and 70000 as
					// 4464.
					this.builder.Write_UINT2( (ushort)this.duplicatsCurrent );
					this.builder.Write_UINT2( (ushort)this.duplicatsNeeded );
					this.builder.FillSizePlaceholder();
					this.rpcAsStream = this.builder.GetStream();
					break;
				case RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.STREAM:
					this.rpcAsStream = this.builder.GetStream();
					break;
			}
		}
		return this.rpcAsStream;
	}

	public override string getDataForDebugging()
	{
		string s = "RPC_CS_Fusion:\n"
			+ " idPlayer=" + this.idPlayer + "\n"
			+ " idCreature=" + this.idCreature + "\n"
			+ " duplicatsCurrent=" + this.duplicatsCurrent + "\n"
			+ " duplicatsNeeded=" + this.duplicatsNeeded + "\n";

		return s;
	}

};
/// <summary>
/// Base duel action sent by the server. After what base(stream) consumes, it holds a 1-byte action
/// code and a 4-byte performer id. Every subclass stream constructor reads its own fields after
/// these two.
/// </summary>
public class RPC_DS_Action : RPCDirection_to_Client
	{
		public RPC_DATA_DS_ACTION action;
		public uint IDPerformer;	//Player.ID

		public RPC_DS_Action()
			: base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION)
		{
			this.action = RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INVALIDE;
			this.IDPerformer = 0;
		}

		public RPC_DS_Action(RPC_DATA_DS_ACTION actionType, uint performer)
			: base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION)
		{
			this.action = actionType;
			this.IDPerformer = performer;
		}

		public RPC_DS_Action(byte[] stream)
			: base(stream)
		{
			this.action = (RPC_DATA_DS_ACTION)this.builder.Read_UINT1();
			this.IDPerformer = this.builder.Read_UINT4();
		}

		/// <summary>
		/// Lets subclasses supply their own RPC type and action; IDPerformer starts at 0.
		/// </summary>
		public RPC_DS_Action(FL_RPCTYPE t, RPC_DATA_DS_ACTION a)
			: base(t)
		{
			this.action = a;
			this.IDPerformer = 0;
		}

		public virtual int priority
		{
			get
			{
				// Only DUELNOTFOUND ranks 2; every other action, INVALIDE included, ranks 0.
				switch (this.action)
				{
					case RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_DUELNOTFOUND:
						return 2;
				}

				return 0;
			}
		}

		public virtual int priorityBlock
		{
			get
			{
				// A plain action always returns 0, while RPC_DS_Action_Ability returns 1 unless it
				// allows multiple effects.
				return 0;
			}
		}

		/// <summary>
		/// Reads the same two fields as the stream constructor, from the builder's current
		/// position. Called after that constructor, it would consume the next bytes instead.
		/// </summary>
		protected void RPC_DS_Action_Init()
		{
			this.action = (RPC_DATA_DS_ACTION)this.builder.Read_UINT1();
			this.IDPerformer = this.builder.Read_UINT4();
		}

		public override string getDataForDebugging()
		{
			string s = "RPC_DS_Action: " + "RPC_SIZE=" + this.RPC_SIZE + " " + "action=" + this.action + " " + "IDPerformer=" + this.IDPerformer + "\n";
			return s;
		}

		public override byte[] getByteArray()
		{
			// Unlike the client requests, this builds a fresh RPC_Builder and array on every call,
			// with no caching.
			RPC_Builder b = new RPC_Builder();
			// AddTo writes the inherited part first, so action and performer follow in the order
			// the stream constructor reads them. RPC_DS_Action_Ability, _BaseReceiver,
			// _AbilityStatus and _EndOfMatch do not override this method, so serializing one of
			// them writes only these two fields.
			this.AddTo(b);
			b.Write_UINT1((byte)this.action);
			b.Write_UINT4(this.IDPerformer);
			b.FillSizePlaceholder();
			return b.GetStream();
		}
	};
/// <summary>
/// Ability effect in a duel, carrying target indices, a target order, a particle effect and two
/// flags, read after the base action and performer.
/// </summary>
public class RPC_DS_Action_Ability : RPC_DS_Action
{
	public List<int> targets = new List<int>();	//Index
	public ABILITY_TARGET_ORDER order;
	public DUEL_PARTICEL_EFFECT effectId; //ParticeEffect
	public bool allowMultipleEffects;
	public bool screenShake;

	/// <summary>
	/// Builds exactly two targets, from then to; screenShake stays false.
	/// </summary>
	public RPC_DS_Action_Ability(int targetFrom, int targetTo, ABILITY_TARGET_ORDER targetOrder, DUEL_PARTICEL_EFFECT effect, bool multipleEffects = false)
		: base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_ABILITY, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTRESPONSE)
	{
		this.targets.Add(targetFrom);
		this.targets.Add(targetTo);

		this.order = targetOrder;
		this.effectId = effect;
		this.allowMultipleEffects = multipleEffects;
	}

	public RPC_DS_Action_Ability()
		: base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_ABILITY, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTRESPONSE)
	{

	}

	public RPC_DS_Action_Ability(byte[] stream)
		: base(stream)
	{
		// The target count is one byte, so there are at most 255 targets, each an index from 0 to
		// 255.
		int len = (int)this.builder.Read_UINT1();
		for (int i = 0; i < len; i++)
		{
			this.targets.Add((int)this.builder.Read_UINT1());
		}
		this.order = (ABILITY_TARGET_ORDER)this.builder.Read_UINT1();
		this.effectId = (DUEL_PARTICEL_EFFECT)this.builder.Read_UINT2();
		// Any nonzero byte reads as true.
		this.allowMultipleEffects = (this.builder.Read_UINT1() != 0) ? true : false;
		this.screenShake = (this.builder.Read_UINT1() != 0) ? true : false;
	}

	public override int priorityBlock
	{
		get
		{
			// An ability that allows multiple effects does not block (0); otherwise it blocks with
			// 1.
			return (this.allowMultipleEffects) ? 0 : 1;
		}
	}

	public override string getDataForDebugging()
	{
		string s = "RPC_DS_Action_Ability:\n";
		s += base.getDataForDebugging();

		// Targets print comma-separated: a list holding 3 and 5 gives "targets: 2) 3,5".
		s += "targets: " + this.targets.Count + ") ";
		for (int i = 0; i < this.targets.Count; i++)
		{
			s += this.targets[i];
			if (i != this.targets.Count - 1)
				s += ",";
		}
		s += "\n";

		s += "order =" + this.order + "\n"
		+ "effectId =" + this.effectId + "\n"
		+ "allowMultipleEffects =" + this.allowMultipleEffects + "\n"
		+ "screenShake =" + this.screenShake + "\n";

		return s;
	}
};
/// <summary>
/// Ability status list. Because it inherits RPC_DS_Action_BaseReceiver, its stream reading starts
/// after action, performer and receiver id.
/// </summary>
public class RPC_DS_Action_AbilityStatus : RPC_DS_Action_BaseReceiver
{
	public List<Data> data = new List<Data> { };

	/// <summary>
	/// Passes performer 0, and the receiver id falls to its default of 0.
	/// </summary>
	public RPC_DS_Action_AbilityStatus()
		: base(0, FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_ABILITY_STATUS, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_ABILITY_STATUS)
	{

	}

	public RPC_DS_Action_AbilityStatus(byte[] stream)
		: base(stream)
	{
		// The count is one byte, so there are at most 255 entries. Each Data consumes 14 bytes, so
		// 3 entries take 42 bytes after the count.
		int dataCount = (int)this.builder.Read_UINT1();
		for (int i = 0; i < dataCount; ++i)
		{
			this.data.Add(new Data(this.builder));
		}
	}

	/// <summary>
	/// One ability entry, read field by field in the order of its constructor. id and count are
	/// 32-bit fields read from single bytes, so they range from 0 to 255.
	/// </summary>
	public struct Data
	{
		public UInt32 id;
		public AbilityIcon abilityIcon;
		public UInt32 count;
		public bool visible;
		public DUEL_PARTICEL_EFFECT effect;
		public UInt32 creatureOwnerID;
		public UInt16 creatureID;
		public UInt16 abilityID;

		public Data(RPC_Builder builder)
		{
			this.id = builder.Read_UINT1();
			this.abilityIcon = (AbilityIcon)builder.Read_UINT1();
			this.count = builder.Read_UINT1();
			this.visible = (builder.Read_UINT1() != 0) ? true : false;
			this.effect = (DUEL_PARTICEL_EFFECT)builder.Read_UINT2();
			this.creatureOwnerID = builder.Read_UINT4();
			this.creatureID = builder.Read_UINT2();
			this.abilityID = builder.Read_UINT2();
		}
	};

	public override string getDataForDebugging()
	{
		string s = "RPC_DS_Action_AbilityStatus:\n";
		s += base.getDataForDebugging();

		s += "data.Count: " + this.data.Count + "\n";
		for (int i = 0; i < this.data.Count; ++i)
		{
			s += "#################### \n";
			s += "id: " + this.data[i].id + "\n";
			s += "abilityIcon: " + this.data[i].abilityIcon + "\n";
			s += "count: " + this.data[i].count + "\n";
			s += "visible: " + this.data[i].visible + "\n";
			s += "effect: " + this.data[i].effect + "\n";
			s += "creatureOwnerID: " + this.data[i].creatureOwnerID + "\n";
			s += "creatureID: " + this.data[i].creatureID + "\n";
			s += "abilityID: " + this.data[i].abilityID + "\n";
		}

		return s;
	}
};
/// <summary>
/// Adds a 4-byte receiver id, read after the action and performer.
/// </summary>
public class RPC_DS_Action_BaseReceiver : RPC_DS_Action
	{
		public uint mIDReceiver;
		public RPC_DS_Action_BaseReceiver(uint performer, FL_RPCTYPE type, RPC_DATA_DS_ACTION action, uint idReceiver = 0)
			: base(type, action)
		{
			this.mIDReceiver = idReceiver;
			// Set after the base call, because the RPC_DS_Action constructor used here resets
			// IDPerformer to 0.
			this.IDPerformer = performer;
		}

		public RPC_DS_Action_BaseReceiver()
			: base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_BASERECEIVER, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INVALIDE)
		{
			mIDReceiver = 0;
		}

		public RPC_DS_Action_BaseReceiver(byte[] stream)
			: base(stream)
		{
			this.mIDReceiver = this.builder.Read_UINT4();
		}

		public override string getDataForDebugging()
		{
			string s = "RPC_DS_Action_BaseReceiver:\n";
			s += base.getDataForDebugging();
			s += "mIDReceiver: " + this.mIDReceiver + ") ";
			return s;
		}
	};
/// <summary>
/// Match result. After action and performer it reads result (1 byte), description (1 byte), a
/// RewardItem that reads its own fields, then a 4-byte float Elo bonus. The float's position
/// therefore depends on how many bytes RewardItem consumes.
/// </summary>
public class RPC_DS_Action_EndOfMatch : RPC_DS_Action
	{
		public MATCH_RESULT result;
		public MATCH_RESULT_DESCRIPTION description;
		public RewardItem reward;
		public float mAdditionalElo;

		public RPC_DS_Action_EndOfMatch()
			: base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_ENDOFMATCH, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_ENDOFMATCH)
		{

		}

		public RPC_DS_Action_EndOfMatch(byte[] stream)
			: base(stream)
		{
			this.result = (MATCH_RESULT)this.builder.Read_UINT1();
			this.description = (MATCH_RESULT_DESCRIPTION)this.builder.Read_UINT1();
			this.reward = new RewardItem(this.builder);
			this.mAdditionalElo = this.builder.Read_FLOAT4();
		}

		public override string getDataForDebugging()
		{
			string s = "RPC_DS_Action_EndOfMatch:\n";
			s += base.getDataForDebugging();

			s += "result=" + this.result + "\n"
			+ "description=" + this.description + "\n"
			+ reward.getDataForDebugging()
			+ "mAdditionalElo=" + this.mAdditionalElo + "\n";
			return s;
		}
	};
