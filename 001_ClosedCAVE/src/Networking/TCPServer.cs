using System;
using System.Threading;
using System.Drawing.Imaging;
using System.IO;
using OpenTK;
using OpenTK.Input;
using OpenTK.Graphics.OpenGL;
using ClosedCAVE.Events;
using ClosedCAVE.Exceptions;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Input;
using ClosedCAVE.Process;
using ClosedCAVE.Player;
using ClosedCAVE.Resources;
using ClosedCAVE.Scene;
using ClosedCAVE.Scene.Camera;

using System.Net.Sockets;
using System.Net;

namespace ClosedCAVE.Networking
{
    /// <summary>
    /// Accepts a single client and exchanges messages framed as one length byte followed by that
    /// many payload bytes, so a message holds at most 255 bytes.
    /// </summary>
    public class TCPServer : INetwork
    {
        private static readonly string TAG = Log.Tag(typeof(TCPServer));
        private static TcpListener listener;
        private static StreamReader sr = null;
        private static StreamWriter sw = null;
        private static Stream stream = null;
        private static bool ThreadIsRunning = false;
        private static NetworkStream networkStream = null;
        private Thread thread;
        public delegate void MessageReceived(byte[] message);
        public static MessageReceived DelegateMessageReceived = null;
        
        public TCPServer(String ipv4, int port)
        {
            IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Parse(ipv4), port);
            // The listener is static, so constructing a second server replaces the one the running
            // service thread accepts on.
            listener = new TcpListener(localEndPoint);
            // A port that cannot be bound throws to the caller, before the service thread starts.
            listener.Start();
            thread = new Thread(Service);
            thread.IsBackground = true;
            thread.Start();
        }

        public static void Service()
        {
            // Blocks until one client connects; no further clients are ever accepted.
            Socket soc;
            try
            {
                soc = listener.AcceptSocket();
            }
            catch (SocketException)
            {
                // DisposeThread stopped the listener before a client connected.
                return;
            }
            catch (InvalidOperationException)
            {
                // The same, when it stopped before AcceptSocket began; covers ObjectDisposedException.
                return;
            }
            networkStream = new NetworkStream(soc);
            ThreadIsRunning = true;
            while (ThreadIsRunning)
            {
                // Polls every 10 ms rather than blocking in ReadByte, so clearing ThreadIsRunning
                // is noticed; Poll also reports a closed connection, which ReadByte sees as -1.
                while (ThreadIsRunning && !soc.Poll(0, SelectMode.SelectRead))
                    Thread.Sleep(10);
                if (!ThreadIsRunning)
                    break;
                int len = networkStream.ReadByte();
                // ReadByte returns -1 when the peer has closed the stream, which ends the service
                // loop.
                if (len < 0)
                {
                    ThreadIsRunning = false;
                    break;
                }
                byte[] buffer = new byte[len];
                int offset = 0;
                // Read may return fewer bytes than asked for, so keep reading until the whole
                // frame has arrived.
                while (offset < len)
                {
                    int read = networkStream.Read(buffer, offset, len - offset);
                    if (read <= 0)
                        break;
                    offset += read;
                }
                // A stream that ends partway through a frame drops that partial message and ends
                // the loop.
                if (offset < len)
                {
                    ThreadIsRunning = false;
                    break;
                }
                // Runs on the service thread, not the caller's thread.
                if(DelegateMessageReceived!=null)
                    DelegateMessageReceived(buffer);
            }
            networkStream.Close();
            soc.Close();
            listener.Stop();
        }

        public bool IsRunning()
        {
            return ThreadIsRunning;
        }

        public bool Send(byte[] message)
        {
            // Returns false until a client has connected, after the loop has ended, for a message
            // longer than the one-byte length allows and when the write fails.
            if (ThreadIsRunning && message.Length <= 255)
            {
                byte length = (byte)message.Length;
                byte[] buffer = new byte[length + 1];
                buffer[0] = length;
                for (int i = 0; i < length; i++)
                    buffer[i + 1] = message[i];
                try
                {
                    networkStream.Write(buffer, 0, buffer.Length);
                }
                catch (Exception) { return false; }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Stops the listener, which ends a thread still waiting for its client, and sets the flag;
        /// a connected thread notices it within 10 ms, closes the connection and exits.
        /// </summary>
        public void DisposeThread()
        {
            ThreadIsRunning = false;
            listener.Stop();
        }
    }
}
