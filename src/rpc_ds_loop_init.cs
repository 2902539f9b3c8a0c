/*
 * Holds the opening state of a duel: ruleset, both players and board. The stream constructor
 * decodes these in a fixed order from the shared builder. Lookup helpers map a player id to that
 * player or to the opponent, find which player owns a creature GUID, and fetch a creature's values
 * by searching p1 before p2.
 */
using System;
using UnityEngine;

public class RPC_DS_Loop_Init : RPCDirection_to_Client
{
	public RPC_Data_DS_Ruleset rules = new RPC_Data_DS_Ruleset();
	public RPC_Data_DS_Player p1 = new RPC_Data_DS_Player();
	public RPC_Data_DS_Player p2 = new RPC_Data_DS_Player();
	public RPC_Data_DS_Board board = new RPC_Data_DS_Board();

	public RPC_DS_Loop_Init() : base(FL_RPCTYPE.FL_RPCTYPE_DS_LOOP_INIT)
	{
	}

	public RPC_DS_Loop_Init(byte[] stream) :
		base(stream)
	{
		// Each part reads its own fields from builder, so the order rules, p1, p2, board has to
		// match the stream.
		rules = new RPC_Data_DS_Ruleset (builder);
		p1 = new RPC_Data_DS_Player (builder);
		p2 = new RPC_Data_DS_Player (builder);
		board = new RPC_Data_DS_Board (builder);
	}

    public override string getDataForDebugging()
    {
        var str = "RPC_DS_Loop_Init:\n";
        str += base.getDataForDebugging();

        str += "rules: ";
        str += rules.getDataForDebugging();
        str += "p1: ";
        str += p1.getDataForDebugging();
        str += "p2: ";
        str += p2.getDataForDebugging();
        str += "board: ";
        str += board.getDataForDebugging();

        return str;
    }

    /// <summary>
    /// Matches p1 first, then p2. An unknown id logs all three ids and throws, so callers must pass
    /// one of the two player ids.
    /// </summary>
    public RPC_Data_DS_Player getPlayerByID(uint playerID)
    {
        if (p1.id == playerID) {
            return p1;
        } else if (p2.id == playerID)  {
            return p2;
        }
        UnityEngine.Debug.LogError (p1.id + " || " + p2.id + " || " + playerID);
        throw new Exception ("Not Implemented");
    }

	/// <summary>
	/// Returns the opponent of the given id and throws for an id that belongs to neither player.
	/// </summary>
	public RPC_Data_DS_Player getOtherPlayerByID(uint playerID)
	{
		if (p1.id == playerID) {
			return p2;
		} else if (p2.id == playerID)  {
			return p1;
		}

		throw new Exception ("Not Implemented");
	}

    /// <summary>
    /// Searches p1's monster pairs, then p1's minions, then p1's champion, and then the same three
    /// for p2. It returns 0 when nothing matches, so an id of 0 cannot be told apart from "not
    /// found". If both players held the same GUID, p1 would win.
    /// </summary>
    public uint getPlayerIDOfCreature(int guid)
    {
        for (int i = 0; i < p1.monsters.Count; i++) {
            RPC_Data_DS_MonsterPair monsterPair = p1.monsters[i];
            for (int k = 0; k < monsterPair.Monsters.Count; k++) {
                if (monsterPair.Monsters[k].GUID == guid) {
                    return p1.id;
                }
            }
        }

        for (int j = 0; j < p1.minions.Count; j++) {
            if (p1.minions[j].GUID == guid) {
                return p1.id;
            }
        }

        if (p1.champion.GUID == guid)
        {
            return p1.id;
        }

        for (int i = 0; i < p2.monsters.Count; i++)
        {
            RPC_Data_DS_MonsterPair monsterPair = p2.monsters[i];
            for (int k = 0; k < monsterPair.Monsters.Count; k++)
            {
                if (monsterPair.Monsters[k].GUID == guid)
                {
                    return p2.id;
                }
            }
        }

		for (int j = 0; j < p2.minions.Count; j++) {
			if (p2.minions[j].GUID == guid) {
				return p2.id;
			}
		}

        if (p2.champion.GUID == guid)
        {
            return p2.id;
        }

        return 0;
    }

    /// <summary>
    /// Asks p1 first and falls back to p2 only when p1 returns null. It returns null if neither
    /// player knows the GUID.
    /// </summary>
    public ICreature GetCreatureValues(int GUID)
    {
        ICreature result = p1.GetCreatureValues(GUID);
        if (result == null) {
            result = p2.GetCreatureValues(GUID);
        }
        return result;
    }
}
