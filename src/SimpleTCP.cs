/*
 * Runs one asynchronous TCP exchange. The constructor encodes the payload with StreamCoder,
 * resolves the server address and starts connecting. The callbacks then chain the connect, a
 * single send and repeated receives. Received chunks are decoded and appended to a growing buffer
 * until the server closes its side, and then the socket is closed. The public state and hasSended
 * fields are the only progress signals and are set from socket callbacks, so callers poll them and
 * read StreamFromServer once state reaches FINISH. Calling close() sets CONNECTION_MANUALY_CLOSED,
 * which the connect, send and receive paths check before doing more work.
 */
using UnityEngine;

using System;
using System.Net.Sockets;
using System.Net;

public class SimpleTCP
{
    private Socket s;

    private string ip;
    private int port;
    private byte[] datasToSend;
    /// <summary>
    /// Receive area for each BeginReceive. Every read overwrites it, and the bytes are then copied
    /// into stream_buffer.
    /// </summary>
    private byte[] stream_empfangen;

    /// <summary>
    /// Holds every decoded byte received so far. Only the first stream_buffer_length bytes are
    /// valid, and the rest is spare capacity left by growth.
    /// </summary>
    private byte[] stream_buffer;
    private int stream_buffer_length;

    public bool hasSended;
    public SIMPLETCP_STATE state;

    private string serverIdentificationString;

    public byte[] StreamFromServer
    {
        get
        {
            // Copies out only the valid bytes, so callers never see the spare capacity and get a
            // new array on each read.
            byte[] stream = new byte[stream_buffer_length];
            Buffer.BlockCopy(stream_buffer, 0, stream, 0, stream_buffer_length);
            return stream;
        }
    }

    public SimpleTCP(string serverIP, int serverPort, string serverIdentificationString, byte[] datasToSend)
    {
        this.state = SIMPLETCP_STATE.STARTING;

        this.hasSended = false;

        this.serverIdentificationString = serverIdentificationString;

        //encode and encrypt data
        StreamCoder.Encrypt(ref datasToSend, datasToSend.Length, SC_CRYPT_TECH.SC_CRYP_CAESAR);
        this.datasToSend = datasToSend;

        int buffer_size = 8192;
        this.stream_empfangen = new byte[buffer_size];
        this.stream_buffer = new byte[buffer_size];
        this.stream_buffer_length = 0;
        IPAddress serverIPAddress;
        try
        {
            serverIPAddress = IPAddress.Parse(serverIP);
        }
        catch
        {
            // If the text is not a literal IP address, it is treated as a host name and the first
            // resolved address is used. The socket below takes its address family from that
            // address.
            serverIPAddress = Dns.GetHostAddresses(serverIP)[0];
        }
        IPEndPoint endpoint = new IPEndPoint(serverIPAddress, serverPort);

        this.s = new Socket(serverIPAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
        this.s.ReceiveBufferSize = buffer_size;

        this.state = SIMPLETCP_STATE.CONNECTING;
        this.s.BeginConnect(endpoint, new AsyncCallback(ConnectCallback), null);
    }

    private void ConnectCallback(IAsyncResult ar)
    {
        try
        {
            // A close() that runs before the connect completes stops the chain here, so nothing is
            // sent or received.
            if (this.state == SIMPLETCP_STATE.CONNECTION_MANUALY_CLOSED) { return; }

            this.state = SIMPLETCP_STATE.CONNECTED;
            s.EndConnect(ar);

            // The single send is started, and receiving begins right away without waiting for
            // SendCallback to finish.
            Send(this.datasToSend);

            s.BeginReceive(this.stream_empfangen, 0, this.stream_empfangen.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), null);
        }
        catch (System.Exception e)
        {
            Debug.Log("Exception on " + serverIdentificationString + " ConnectCallback(IAsyncResult ar) at state " + this.state + "\n" + e.ToString());
            this.state = SIMPLETCP_STATE.CONNECTING_ERROR;
        }
    }

    private void Send(byte[] byteData)
    {
        if (this.state == SIMPLETCP_STATE.CONNECTION_MANUALY_CLOSED) { return; }
        this.state = SIMPLETCP_STATE.SENDING;

        // Begin sending the data to the remote device.
        this.s.BeginSend(byteData, 0, byteData.Length, 0, new AsyncCallback(SendCallback), null);
    }

    private void SendCallback(IAsyncResult ar)
    {
        try
        {
            int bytesSent = this.s.EndSend(ar);
            Debug.Log(serverIdentificationString + " Sent " + bytesSent + " bytes to server.");
            this.hasSended = true;
            this.state = SIMPLETCP_STATE.RECEIVING;
        }
        catch (System.Exception e)
        {
            Debug.Log("Exception on " + serverIdentificationString + " SendCallback(IAsyncResult ar) at state " + this.state + "\n" + e.ToString());
            this.state = SIMPLETCP_STATE.SEND_ERROR;
        }
    }

    private void ReceiveCallback(IAsyncResult ar)
    {
        try
        {
            if (this.state == SIMPLETCP_STATE.CONNECTION_MANUALY_CLOSED) { return; }

            // Read data from the remote device.
            //necessär da sonst socket verhungert gibt sonst eine null ref exception beim darauffolgenden read
            int bytesRead = this.s.EndReceive(ar);
            Debug.Log(serverIdentificationString + " Received " + bytesRead + " bytes from server.");

            // A zero-byte read means the server has closed its side, so the exchange ends and no
            // further receive is started.
            if (bytesRead == 0)
            {
                //done closing
                close();
                this.state = SIMPLETCP_STATE.FINISH;
            }
            else if (bytesRead > 0)
            {
                // Only the first bytesRead bytes are decoded, because that is all this read filled
                // in.
                StreamCoder.Decrypt(ref this.stream_empfangen, bytesRead, SC_CRYPT_TECH.SC_CRYP_CAESAR);
                if (this.stream_buffer_length + bytesRead > this.stream_buffer.Length)
                {
                    // The buffer grows to the larger of double its size and the exact size needed.
                    // For example, with 8000 bytes held in 8192 and a 500-byte read, 8500 exceeds
                    // 8192, so it grows to max(16384, 8500) = 16384.
                    Array.Resize(ref this.stream_buffer, Math.Max(this.stream_buffer.Length * 2, this.stream_buffer_length + bytesRead));
                }
                Buffer.BlockCopy(this.stream_empfangen, 0, this.stream_buffer, this.stream_buffer_length, bytesRead);

                this.stream_buffer_length = this.stream_buffer_length + bytesRead;

                // Get the rest of the data.
                s.BeginReceive(this.stream_empfangen, 0, this.stream_empfangen.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), null);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("Exception on " + serverIdentificationString + " ReceiveCallback( IAsyncResult ar ) at state " + this.state + "\n" + e.ToString());
            this.state = SIMPLETCP_STATE.RECEIVING_ERROR;
        }
    }


    /// <summary>
    /// Any caller can use this to stop the exchange, and the receive path also calls it at end of
    /// stream. It closes the socket and sets the state that the callbacks check.
    /// </summary>
    public void close()
    {
        try
        {
            this.s.Close();
            this.state = SIMPLETCP_STATE.CONNECTION_MANUALY_CLOSED;
        }
        catch (System.Exception e)
        {
            Debug.Log("" + (serverIdentificationString + " Exception on close() at state " + this.state + "\n" + e.ToString()));
        }
    }

    /// <summary>
    /// Logs the first streamLenght bytes as decimal values separated by "|", tagged with the server
    /// identification string.
    /// </summary>
    public void DebugStream(byte[] theStream, int streamLenght)
    {
        string s = serverIdentificationString + " DebugStream: ";
        for (int i = 0; i < streamLenght; i++)
            s += "|" + theStream[i];

        Debug.Log(s);
    }
}
