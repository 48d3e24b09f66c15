namespace Game.Gottesdienst
{
    /// <summary>
    /// A need is identified by object reference, since there is no equality override; sermons must
    /// hold the same instances the level created.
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
