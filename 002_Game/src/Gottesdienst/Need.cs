namespace Game.Gottesdienst
{
    /// <summary>
    /// A need is identified by its IconPath; Believer and Heretic compare needs by it.
    /// </summary>
    public class Need
    {
        public string IconPath { get; protected set; }

        public Need(string pIconPath)
        {
            IconPath = pIconPath;
        }
    }
}
