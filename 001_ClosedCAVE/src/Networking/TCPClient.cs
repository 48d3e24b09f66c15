namespace ClosedCAVE.Networking
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using ClosedCAVE.Helper.Logging;

	public class TCPClient : INetwork
	{
        public delegate void MessageReceived(byte[] message);

        private static readonly string TAG = Log.Tag(typeof(TCPClient));
        private static TcpClient client;
        private static StreamReader sr = null;
        private static StreamWriter sw = null;
        private static Stream stream = null;
        private static bool ThreadIsRunning = false;
        private static NetworkStream networkStream = null;
        public static MessageReceived DelegateMessageReceived = null;
        private Thread thread;

        /// <summary>
        /// Connect blocks until the connection succeeds or throws; the receive thread only starts
        /// once connected.
        /// </summary>
        public TCPClient(string ipv4, int port)
        {
            // Connect to the given host.
            client = new TcpClient();
            client.Connect(IPAddress.Parse(ipv4), port);
            // Start receiving messages in the background.
            thread = new Thread(Service);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Connection, stream and running flag are static, so a second client replaces the state
        /// shared with the first.
        /// </summary>
        public static void Service()
        {
            networkStream = client.GetStream();
            ThreadIsRunning = true;
            while (ThreadIsRunning)
            {
                // Wait until data arrives.
                while (ThreadIsRunning && !client.Client.Poll(0, SelectMode.SelectRead))
                {
                    // Polls instead of blocking so the loop notices the running flag; Poll also
                    // reports a closed connection, for which ReadByte returns -1.
                    Thread.Sleep(10);
                }
                if (!ThreadIsRunning)
                {
                    break;
                }
                // Each message is prefixed by its length in a single byte.
                int length = networkStream.ReadByte();
                if (length < 0)
                {
                    // The remote side closed the connection.
                    ThreadIsRunning = false;
                    break;
                }
                byte[] message = new byte[length];
                int offset = 0;
                // Read can return fewer bytes than asked, so it loops until the whole message has
                // arrived or the stream ends.
                while (offset < length)
                {
                    int read = networkStream.Read(message, offset, length - offset);
                    if (read <= 0)
                    {
                        break;
                    }
                    offset += read;
                }
                if (offset < length)
                {
                    // The connection ended in the middle of a message.
                    ThreadIsRunning = false;
                    break;
                }
                if (DelegateMessageReceived != null)
                {
                    // Called on the receive thread, not the game thread.
                    DelegateMessageReceived(message);
                }
            }
            networkStream.Close();
        }

        public bool IsRunning()
        {
            return ThreadIsRunning;
        }

        public void DisposeThread()
        {
            ThreadIsRunning = false;
        }

        public bool Send(byte[] message)
        {
            // The length prefix is one byte, so a longer message can not be framed.
            if (!ThreadIsRunning || message.Length > 255)
            {
                return false;
            }
            else
            {
                // Prefix the message with its length.
                byte length = (byte)message.Length;
                byte[] buffer = new byte[length + 1];
                buffer[0] = length;
                for (int i = 0; i < length; i++)
                {
                    buffer[i + 1] = message[i];
                }
                try
                {
                    networkStream.Write(buffer, 0, buffer.Length);
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }
        }
	}
}
