/*
 * Numbers each RPC_DATA_DS action by declaration order, from INVALIDE at 0 up to SHUFFLE at 26.
 */
using UnityEngine;

public enum RPC_DATA_DS_ACTION
{
    /// <summary>
    /// It is zero, so a default-initialised action field reads as invalid.
    /// </summary>
    RPC_DATA_DS_ACTION_INVALIDE,
    RPC_DATA_DS_ACTION_LOOP_INIT,
    RPC_DATA_DS_ACTION_INPUTREQUEST_ACTIVATEGUID,
    RPC_DATA_DS_ACTION_INPUTREQUEST_SELECTGUIDS,
    RPC_DATA_DS_ACTION_UPDATECHAMPION,
    RPC_DATA_DS_ACTION_UPDATE_BOARDELEMENT,
    RPC_DATA_DS_ACTION_MONSTERPAIR,
    RPC_DATA_DS_ACTION_VISULIZE_ABILITY,
    RPC_DATA_DS_ACTION_MOVEGUID,
    RPC_DATA_DS_ACTION_SHOWGUID,
    RPC_DATA_DS_ACTION_BOARD_ID_NEW,
    RPC_DATA_DS_ACTION_TURN_START,
    RPC_DATA_DS_ACTION_MODIFY_HP,
    RPC_DATA_DS_ACTION_ENDOFMATCH,
    RPC_DATA_DS_ACTION_LOOP_READY,
    RPC_DATA_DS_ACTION_TURN_END,
    RPC_DATA_DS_ACTION_INPUTRESPONSE,
    RPC_DATA_DS_ACTION_PICKABLECREATURES,
    RPC_DATA_DS_ACTION_TIMELEFT_REQUEST,
    RPC_DATA_DS_ACTION_TIMELEFT_RESPONSE,
    RPC_DATA_DS_ACTION_MINIONSINSTACK,
    RPC_DATA_DS_ACTION_FORFEIT,
    RPC_DATA_DS_ACTION_DUELNOTFOUND,
    RPC_DATA_DS_ACTION_INPUTREQUEST_SELECTGUIDSPARTIAL,
    RPC_DATA_DS_ACTION_TURN_END_INTERNAL,
    RPC_DATA_DS_ACTION_ABILITY_STATUS,
    /// <summary>
    /// Values come from position, so adding a member anywhere but just before COUNT shifts all the
    /// later codes.
    /// </summary>
    RPC_DATA_DS_ACTION_SHUFFLE,
    /// <summary>
    /// It equals 27, the number of members above it, so it can size arrays or bound loops over
    /// actions.
    /// </summary>
    RPC_DATA_DS_ACTION_COUNT
}
