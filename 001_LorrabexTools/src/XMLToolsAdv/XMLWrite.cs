using System.Globalization;
using System.Xml;

namespace Lorrabex.Tools.XMLToolsAdv
{
    /// <summary>
    /// Writes settings elements and attributes. An array element carries its entry count in the
    /// attribute "count"; each entry is an element "Entry" carrying its own "index".
    /// </summary>
    public static class XMLWrite
    {
        internal const string strARRAY_COUNT = "count";
        internal const string strARRAY_ENTRY = "Entry";
        internal const string strARRAY_INDEX = "index";

        public static int mAddAttribute(XmlDocument DocHdr, XmlElement Elem, string strName, string strValue)
        {
            XmlAttribute att = DocHdr.CreateAttribute(strName);
            att.Value = strValue ?? "";
            Elem.Attributes.Append(att);
            return 0;
        }

        public static int mAddAttribute(XmlDocument DocHdr, XmlElement Elem, string strName, int iValue)
        {
            return mAddAttribute(DocHdr, Elem, strName, iValue.ToString(CultureInfo.InvariantCulture));
        }

        public static int mAddAttribute(XmlDocument DocHdr, XmlElement Elem, string strName, bool bValue)
        {
            return mAddAttribute(DocHdr, Elem, strName, XmlConvert.ToString(bValue));
        }

        public static XmlElement mAddChildElement(XmlDocument DocHdr, XmlElement ParentElem, string strName)
        {
            XmlElement elem = DocHdr.CreateElement(strName);
            ParentElem.AppendChild(elem);
            return elem;
        }

        /// <summary>
        /// Adds an array element that records its entry count
        /// </summary>
        public static XmlElement mAddArrayChildElement(XmlDocument DocHdr, XmlElement ParentElem, string strName, int iCount)
        {
            XmlElement elem = mAddChildElement(DocHdr, ParentElem, strName);
            mAddAttribute(DocHdr, elem, strARRAY_COUNT, iCount);
            return elem;
        }

        /// <summary>
        /// Adds the entry of the index to an array element
        /// </summary>
        public static XmlElement mAddArrayDataChildElement(XmlDocument DocHdr, XmlElement ArrayElem, int iIndex)
        {
            XmlElement elem = mAddChildElement(DocHdr, ArrayElem, strARRAY_ENTRY);
            mAddAttribute(DocHdr, elem, strARRAY_INDEX, iIndex);
            return elem;
        }
    }
}
