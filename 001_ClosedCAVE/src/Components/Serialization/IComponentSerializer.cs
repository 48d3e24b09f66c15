using System.Collections.Generic;
using System.Xml.Linq;

namespace ClosedCAVE.Components.Serialization {
    public interface IComponentSerializer {
        string ComponentName { get; }

        /// <summary>
        /// oLength gives the number of bytes read from pData.
        /// </summary>
        IComponent FromBinary(ref byte[] pData, out int oLength);
        IComponent FromBinary(ref byte[] pData, int pStartIndex, out int oLength);
        /// <summary>
        /// Returns an int and takes the buffer by ref, so the array may be replaced.
        /// </summary>
        int ToBinary(IComponent pComponent, ref byte[] pData);
        /// <summary>
        /// This overload starts writing at pStartIndex.
        /// </summary>
        int ToBinary(IComponent pComponent, ref byte[] pData, int pStartIndex);

        IComponent FromXml(XElement pXmlElement);
        XElement ToXml(IComponent pComponent);

        // For database parameters, i have used a list of key-value pairs, expecting
        // that every component can go thru his member variables consecutively,
        // because another database query with the key as parameter is too time consuming

        IComponent FromDatabaseParams(List<string[]> pParameter);
    }
}
