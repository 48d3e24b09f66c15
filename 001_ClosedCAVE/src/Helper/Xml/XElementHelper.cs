using System.Xml.Linq;

namespace ClosedCAVE.Helper.Xml
{
    public static class XElementHelper
    {
        /// <summary>
        /// Returns the value of the attribute pName of pElement, or pDefault when it has no such
        /// attribute.
        /// </summary>
        public static string GetAttributeValue(string pName, XElement pElement, string pDefault)
        {
            XAttribute vAttribute = pElement.Attribute(pName);
            if (vAttribute == null)
            {
                return pDefault;
            }
            return vAttribute.Value;
        }
    }
}
