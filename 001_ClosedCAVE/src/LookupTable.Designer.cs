using System.Resources;

internal class LookupTable {
    internal static global::System.Collections.Generic.Dictionary<string, int> Entries;
}
