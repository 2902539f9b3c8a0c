/*
 * TCP modes: none, connect for each send, or hold the connection open.
 */
using System.Net.Sockets;
using UnityEngine;

public enum TCPBASE_MODE
{
    NONE,
    CONNECT_FOR_EACH_SEND,
    HOLD_CONNECTION
}
