using System.Globalization;
using System.Xml;

namespace Lorrabex.Tools.XMLToolsAdv
{
    /// <summary>
    /// Reads what XMLWrite wrote. Attribute values fall back to the caller's default when absent or unreadable.
    /// </summary>
    public static class XMLRead
    {
        public static string mGetXMLAttValue(XmlElement Elem, string strName, string strDefault)
        {
            return Elem.HasAttribute(strName) ? Elem.GetAttribute(strName) : strDefault;
        }

        public static int mGetXMLAttValue(XmlElement Elem, string strName, int iDefault)
        {
            int iValue;
            return int.TryParse(mGetXMLAttValue(Elem, strName, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue) ? iValue : iDefault;
        }

        public static bool mGetXMLAttValue(XmlElement Elem, string strName, bool bDefault)
        {
            bool bValue;
            return bool.TryParse(mGetXMLAttValue(Elem, strName, ""), out bValue) ? bValue : bDefault;
        }

        /// <summary>
        /// The first child element; null when none
        /// </summary>
        public static XmlElement mGetFirstChild(XmlElement Elem)
        {
            return _mGetElementFrom(Elem.FirstChild);
        }

        /// <summary>
        /// The next sibling element; null at the end
        /// </summary>
        public static XmlElement mGetNextSibling(XmlElement Elem)
        {
            return _mGetElementFrom(Elem.NextSibling);
        }

        private static XmlElement _mGetElementFrom(XmlNode node)
        {
            while (node != null && !(node is XmlElement))
            {
                node = node.NextSibling;
            }
            return (XmlElement)node;
        }

        public static string mGetXMLElementName(XmlElement Elem)
        {
            return Elem.Name;
        }

        /// <summary>
        /// The entry count of an array element, and its first entry (null when none)
        /// </summary>
        public static XmlElement mGetArrayChild(XmlElement ArrayElem, ref int iOutCount)
        {
            iOutCount = mGetXMLAttValue(ArrayElem, XMLWrite.strARRAY_COUNT, 0);
            return mGetFirstChild(ArrayElem);
        }

        /// <summary>
        /// Whether the entry's own index lies in 0..iCount-1 (then xeOutChild is the entry);
        /// xeEntry always moves on to its next sibling, null at the end.
        /// </summary>
        public static bool mGetIsArrayDataChild(ref XmlElement xeEntry, int iCount, ref int iOutIndex, ref XmlElement xeOutChild)
        {
            XmlElement xeCurrent = xeEntry;
            xeEntry = mGetNextSibling(xeCurrent);

            int iIndex = mGetXMLAttValue(xeCurrent, XMLWrite.strARRAY_INDEX, -1);
            if (xeCurrent.Name != XMLWrite.strARRAY_ENTRY || iIndex < 0 || iIndex >= iCount)
            {
                return false;
            }
            iOutIndex = iIndex;
            xeOutChild = xeCurrent;
            return true;
        }
    }
}
