/*
 * Raised by the resource classes for uninitialized resources, unknown IDs and unknown file
 * prefixes.
 */
using ClosedCAVE.Exceptions;
namespace ClosedCAVE.Resources
{
    internal class ResourceException : GameException
    {
        public ResourceException(string pMessage)
            : base(pMessage)
        {
        }
    }
}
