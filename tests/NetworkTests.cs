/*
 * Runs a real TCP server and client over loopback, each made through its own NetworkManager. It
 * checks sending both ways, the one-byte length limit, shutdown from either side and port reuse.
 * Received messages reach the tests through static DelegateMessageReceived hooks that fill
 * blocking collections. The end of each side is seen by joining its private service thread. Every
 * wait is bounded by TIMEOUT, so a hung side fails a test rather than stalling it.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using ClosedCAVE.Networking;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A server and a client, each started through its own NetworkManager as an engine does, on
    /// the loopback address.
    /// </summary>
    public class NetworkTests
    {
        private const string IP = "127.0.0.1";
        private const int TIMEOUT = 5000;

        /// <summary>
        /// The server starts first so its listener is up before the client connects; both must
        /// report IsRunning within the timeout.
        /// </summary>
        private static void Connect(out INetwork pServer, out INetwork pClient)
        {
            NetworkManager server = new NetworkManager();
            NetworkManager client = new NetworkManager();
            Assert.True(server.Start(IP, true));
            Assert.True(client.Start(IP));
            pServer = server.NetworkEngine;
            pClient = client.NetworkEngine;
            Assert.True(Until(pServer.IsRunning) && Until(pClient.IsRunning));
        }

        /// <summary>
        /// Polls every 10 ms until pDone holds or TIMEOUT passes; a final call decides the result,
        /// so a condition that turns true at the deadline still counts.
        /// </summary>
        private static bool Until(Func<bool> pDone)
        {
            DateTime end = DateTime.Now.AddMilliseconds(TIMEOUT);
            while (!pDone() && DateTime.Now < end)
                Thread.Sleep(10);
            return pDone();
        }

        /// <summary>Waits for the service thread of the given side to end.</summary>
        private static bool Ended(INetwork pNetwork)
        {
            // Gets the private "thread" field by reflection; Join returns false if that thread is
            // still alive after TIMEOUT.
            FieldInfo field = pNetwork.GetType().GetField("thread", BindingFlags.NonPublic | BindingFlags.Instance);
            return ((Thread)field.GetValue(pNetwork)).Join(TIMEOUT);
        }

        [Fact]
        public void MessagesGoBothWaysAndStoppingTheClientEndsBothSides()
        {
            BlockingCollection<byte[]> atServer = new BlockingCollection<byte[]>();
            BlockingCollection<byte[]> atClient = new BlockingCollection<byte[]>();
            // The static hooks are set before Connect so both are in place before the first
            // message can arrive.
            TCPServer.DelegateMessageReceived = m => atServer.Add(m);
            TCPClient.DelegateMessageReceived = m => atClient.Add(m);
            INetwork server, client;
            Connect(out server, out client);
            byte[] message;

            Assert.True(client.Send(Encoding.ASCII.GetBytes("hello server")));
            // TryTake waits up to TIMEOUT for the receiving side to hand the message over.
            Assert.True(atServer.TryTake(out message, TIMEOUT));
            Assert.Equal("hello server", Encoding.ASCII.GetString(message));
            Assert.True(server.Send(Encoding.ASCII.GetBytes("hello client")));
            Assert.True(atClient.TryTake(out message, TIMEOUT));
            Assert.Equal("hello client", Encoding.ASCII.GetString(message));
            // A message longer than its one-byte length allows is refused, not cut.
            Assert.False(client.Send(new byte[300]));
            Assert.False(server.Send(new byte[300]));

            // The client's loop sees its flag; the server sees the closed connection by itself.
            client.DisposeThread();
            Assert.True(Ended(client));
            Assert.True(Ended(server));
            Assert.False(server.IsRunning());
            // With the server's thread ended, Send returns false instead of writing.
            Assert.False(server.Send(new byte[] { 1 }));
        }

        [Fact]
        public void StoppingTheServerEndsBothSidesAndFreesThePort()
        {
            INetwork server, client;
            Connect(out server, out client);

            // Stopping the server must also end the client. The second Connect on the same PORT
            // then shows the old listener let the port go.
            server.DisposeThread();
            Assert.True(Ended(server));
            Assert.True(Ended(client));
            Assert.False(client.IsRunning());
            // A new server can listen on the port again.
            Connect(out server, out client);
            client.DisposeThread();
            Assert.True(Ended(server));

            // A server that no client reached stops as well.
            NetworkManager idle = new NetworkManager();
            idle.Start(IP, true);
            // The thread must end within TIMEOUT even though no client ever connected.
            idle.NetworkEngine.DisposeThread();
            Assert.True(Ended(idle.NetworkEngine));
        }

        [Fact]
        public void AServerOnATakenPortThrowsToTheCaller()
        {
            // Occupies NetworkManager.PORT on the same address first; Start must throw
            // SocketException, not return false, and finally frees the port again.
            TcpListener taken = new TcpListener(IPAddress.Parse(IP), NetworkManager.PORT);
            taken.Start();
            try
            {
                Assert.Throws<SocketException>(() => new NetworkManager().Start(IP, true));
            }
            finally
            {
                taken.Stop();
            }
        }
    }
}
