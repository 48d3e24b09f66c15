namespace ClosedCAVE.Networking {
    public enum NetworkMode {
        /// <summary>
        /// SinglePlayer has no network.
        /// </summary>
        SinglePlayer, // there is no network
        MultiPlayerTCP
    }

    // The TCP Interface
    public interface INetwork {
        // Sends a byte-array to all clients
        bool Send(byte[] message);

        // Disposes the Client or Server-Thread
        void DisposeThread();

        // Checks state of the thread
        bool IsRunning();
    }
    
}
