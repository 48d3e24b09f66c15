namespace ClosedCAVE.Networking
{
	public class NetworkManager
	{
		public const int PORT = 2055;
        private INetwork network = null;
        private bool initialized = false;
        public NetworkManager()
        {
        }

        /// <summary>
        /// Always reports success; a failed connection or a port that cannot be bound throws from
        /// the client or server constructor instead of returning false.
        /// </summary>
        public bool Start(string ip, bool isServer = false)
        {
            if (isServer)
            {
                network = new TCPServer(ip, PORT);
            }
            else
            {
                network = new TCPClient(ip, PORT);
            }
            initialized = true;
            return true;
        }

        public INetwork NetworkEngine => network;
	}
}
