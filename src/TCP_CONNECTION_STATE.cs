/// <summary>
/// Connection states covering the connect, send, receive and shutdown stages plus their errors,
/// where NONE is zero and NOT_INITIALISED comes last at 15.
/// </summary>
public enum TCP_CONNECTION_STATE
{
    NONE,
    CONNECTING,
    CANT_CONNECT_SERVER_OFFLINE,
    WAIT_FOR_RECONNECT,
    CONNECTED,
    DATAS_SEND,
    SEND_ERROR,
    WAITING_FOR_DATA,
    RECEIVE_TIMEOUT_REACHED,
    DATAS_RECEIVED,
    RECEIVE_ERROR,
    SOCKET_SHUTTING_DOWN,
    DISCONNECTED,
    SENDING,
    RECEIVING,
    NOT_INITIALISED
}
