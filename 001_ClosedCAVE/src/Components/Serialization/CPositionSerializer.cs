using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

using ClosedCAVE.Helper.Math;
using ClosedCAVE.Helper.Xml;

namespace ClosedCAVE.Components.Serialization
{
    /// <summary>
    /// Reads and writes <see cref="CPosition"/> as &lt;Position X="1" Y="2" Z="3"/&gt;, as three
    /// floats (12 bytes) or as the database pairs X, Y and Z.
    /// </summary>
    public class CPositionSerializer : IComponentSerializer
    {
        /// <summary>
        /// Number of bytes of one binary position: X, Y and Z.
        /// </summary>
        public const int BINARY_LENGTH = 3 * sizeof(float);

        public string ComponentName
        {
            get { return "Position"; }
        }

        #region binary
        public IComponent FromBinary(ref byte[] pData, out int oLength)
        {
            return FromBinary(ref pData, 0, out oLength);
        }

        public IComponent FromBinary(ref byte[] pData, int pStartIndex, out int oLength)
        {
            float[] vValues = new float[3];
            Buffer.BlockCopy(pData, pStartIndex, vValues, 0, BINARY_LENGTH);
            oLength = BINARY_LENGTH;
            return new CPosition(new Vector3F(vValues[0], vValues[1], vValues[2]));
        }

        public int ToBinary(IComponent pComponent, ref byte[] pData)
        {
            return ToBinary(pComponent, ref pData, 0);
        }

        public int ToBinary(IComponent pComponent, ref byte[] pData, int pStartIndex)
        {
            Vector3F vPosition = ((CPosition)pComponent).Position;
            float[] vValues = new float[] { vPosition.X, vPosition.Y, vPosition.Z };
            // a buffer that is too small (or null) is replaced by a larger copy
            if (pData == null || pData.Length < pStartIndex + BINARY_LENGTH)
            {
                Array.Resize(ref pData, pStartIndex + BINARY_LENGTH);
            }
            Buffer.BlockCopy(vValues, 0, pData, pStartIndex, BINARY_LENGTH);
            return BINARY_LENGTH;
        }
        #endregion

        #region xml
        /// <summary>
        /// A missing attribute counts as 0.
        /// </summary>
        public IComponent FromXml(XElement pXmlElement)
        {
            float vX = XmlConvert.ToSingle(XElementHelper.GetAttributeValue("X", pXmlElement, "0"));
            float vY = XmlConvert.ToSingle(XElementHelper.GetAttributeValue("Y", pXmlElement, "0"));
            float vZ = XmlConvert.ToSingle(XElementHelper.GetAttributeValue("Z", pXmlElement, "0"));
            return new CPosition(new Vector3F(vX, vY, vZ));
        }

        public XElement ToXml(IComponent pComponent)
        {
            Vector3F vPosition = ((CPosition)pComponent).Position;
            // XAttribute writes floats culture-independent, as XmlConvert reads them
            return new XElement(ComponentName,
                                new XAttribute("X", vPosition.X),
                                new XAttribute("Y", vPosition.Y),
                                new XAttribute("Z", vPosition.Z));
        }
        #endregion

        #region database
        /// <summary>
        /// Each entry is a pair { key, value }; the keys X, Y and Z are read, others are ignored and
        /// missing ones stay 0.
        /// </summary>
        public IComponent FromDatabaseParams(List<string[]> pParameter)
        {
            Vector3F vPosition = new Vector3F(0, 0, 0);
            foreach (string[] vPair in pParameter)
            {
                switch (vPair[0])
                {
                    case "X":
                        vPosition.X = float.Parse(vPair[1], CultureInfo.InvariantCulture);
                        break;
                    case "Y":
                        vPosition.Y = float.Parse(vPair[1], CultureInfo.InvariantCulture);
                        break;
                    case "Z":
                        vPosition.Z = float.Parse(vPair[1], CultureInfo.InvariantCulture);
                        break;
                }
            }
            return new CPosition(vPosition);
        }
        #endregion
    }
}
