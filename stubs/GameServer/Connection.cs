// Stand-in for the game's servers: one client socket, framed and shifted as the game's TCP_Base expects.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace StandInServer
{
    /// <summary>
    /// A client connection on one role's port. A frame is u8 type | u32 total size | u32 timestamp |
    /// payload, every byte shifted by the game's StreamCoder; several frames may come in one read and
    /// one frame may be split over reads. Each answer goes out in one socket write.
    /// </summary>
    public class Connection
    {
        private static readonly string[] RoleNames = { "", "VS", "LS", "PS", "WS", "CS", "SS", "MMS", "DS", "TS" };

        public readonly FL_SERVER Server;
        public readonly string Role;
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;

        private Connection(FL_SERVER server, TcpClient client)
        {
            Server = server;
            Role = RoleNames[(int)server];
            _client = client;
            _stream = client.GetStream();
        }

        /// <summary>
        /// Listens on 127.0.0.1 and ::1 (where the machine has it) at the role's LOCALHOST port.
        /// </summary>
        public static void Listen(FL_SERVER server)
        {
            int port = ConnectionManager.getPort(server, CONNECTION_MODE.LOCALHOST);
            foreach (IPAddress ip in new[] { IPAddress.Loopback, IPAddress.IPv6Loopback })
            {
                TcpListener listener = new TcpListener(ip, port);
                try
                {
                    listener.Start();
                    _ = Accept(server, listener);
                }
                catch (SocketException e) when (ip.Equals(IPAddress.IPv6Loopback) && e.SocketErrorCode != SocketError.AddressAlreadyInUse)
                {
                    Program.Print(RoleNames[(int)server] + " not on ::1: " + e.Message);
                }
            }
        }

        private static async Task Accept(FL_SERVER server, TcpListener listener)
        {
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                _ = new Connection(server, client).Receive();
            }
        }

        private async Task Receive()
        {
            byte[] chunk = new byte[65536], pending = new byte[2 * 65536];
            int length = 0, read;
            try
            {
                while ((read = await _stream.ReadAsync(chunk, 0, chunk.Length)) > 0)
                {
                    StreamCoder.Decrypt(ref chunk, read, SC_CRYPT_TECH.SC_CRYP_CAESAR);
                    if (length + read > pending.Length)
                        throw new InvalidDataException("more than " + pending.Length + " bytes pending");
                    Buffer.BlockCopy(chunk, 0, pending, length, read);
                    length += read;
                    while (length >= 5)
                    {
                        int size = (int)BitConverter.ToUInt32(pending, 1);
                        if (size <= 9 || size > pending.Length)
                            throw new InvalidDataException("frame size " + size);
                        if (length < size)
                            break;
                        byte[] frame = new byte[size];
                        Buffer.BlockCopy(pending, 0, frame, 0, size);
                        length -= size;
                        Buffer.BlockCopy(pending, size, pending, 0, length);
                        Program.Handle(this, frame);
                    }
                }
            }
            catch (Exception e)
            {
                Program.Print(Role + " connection dropped: " + e.Message);
            }
            _client.Close();
        }

        /// <summary>
        /// Writes rpc's header (its class's type and the current time), then the payload, fills in
        /// the size and sends the frame shifted.
        /// </summary>
        public void Send(FL_RPCBase rpc, Action<RPC_Builder> writePayload, string note = null)
        {
            RPC_Builder b = new RPC_Builder();
            rpc.AddTo(b);
            writePayload(b);
            b.FillSizePlaceholder();
            byte[] frame = b.GetStream();
            if (frame.Length > 65536)
                Program.Print(Role + " warning: " + rpc.GetType().Name + " is " + frame.Length + " bytes, more than the client's buffer");
            StreamCoder.Encrypt(ref frame, frame.Length, SC_CRYPT_TECH.SC_CRYP_CAESAR);
            lock (_stream)
                _stream.Write(frame, 0, frame.Length);
            Program.Print(Role + " -> " + rpc.GetType().Name + (note == null ? string.Empty : " " + note));
        }

        /// <summary>
        /// RPC_Received_State: u8 state | u8 answered type | u32 value | str8 text.
        /// </summary>
        public void Ack(RPC_RECEIVE_STATE state, FL_RPCTYPE answered, uint value = 0)
        {
            Send(new RPC_Received_State(), b =>
            {
                b.Write_UINT1((byte)state);
                b.Write_UINT1((byte)answered);
                b.Write_UINT4(value);
                b.Write_STRING(string.Empty);
            }, state.ToString().Replace("RPC_RECEIVE_STATE_", string.Empty) + " for " + Program.Name(answered));
        }
    }
}
