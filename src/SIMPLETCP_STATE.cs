/// <summary>
/// Stages and error outcomes of a simple TCP exchange, with STARTING at zero.
/// </summary>
public enum SIMPLETCP_STATE
{
    STARTING,
    CONNECTING,
    CONNECTED,
    CONNECTING_ERROR,
    SENDING,
    SEND_ERROR,
    RECEIVING,
    RECEIVING_ERROR,
    RECEIVE_WAITING_TIME_REACED,
    FINISH,
    CONNECTION_MANUALY_CLOSED
}
