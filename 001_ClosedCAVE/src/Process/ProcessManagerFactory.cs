namespace ClosedCAVE.Process
{
    internal class ProcessManagerFactory
    {
        public static IProcessManager CreateProcessManager()
        {
            // The capacities only presize the lists; they grow beyond these numbers when needed.
            return new ProcessManagerImpl(
                    50,  // initial process capacity
                    10,  // initial attch capacity
                    10); // initial detach capacity
        }
    }
}
