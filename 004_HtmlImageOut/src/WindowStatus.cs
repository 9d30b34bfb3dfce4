/*
 * Holds a window's state, position and size, and saves them to or loads them from an XML element.
 * The caller feeds in the form's current values through mUpdateWindowLocSize and reads them back
 * through ref parameters. Writing adds a "ws01" version attribute and a Params child with five
 * integer attributes. Reading rejects any other version, resets to the defaults, then takes values
 * from each Params child.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Lorrabex.Tools;
using Lorrabex.Tools.XMLToolsAdv;

namespace HtmlImageOut
{
    /// <summary>
    /// メインウィンドウの状態・位置・サイズ
    /// </summary>
    internal class WindowStatus : IDisposable
    {
        //'-- パラメータ
        private FormWindowState fwsWindowState;
        /// <summary>
        /// These are the normal-state bounds. While the window is maximized they keep the last
        /// normal values, so a restore can return to them.
        /// </summary>
        private int iLeft;
        private int iTop;
        private int iWidth;
        private int iHeight;

        //'-- Constructor/Destructor
        public WindowStatus()
        {
            mInitialize();
        }
        /// <summary>
        /// Copies all five values from Object; a null Object throws NullReferenceException inside
        /// mCopy.
        /// </summary>
        public WindowStatus(WindowStatus Object)
        {
            mCopy(Object);
        }
        public void Dispose()
        {
        }

        //'--- コピー
        public void mCopy(WindowStatus Object)
        {
            fwsWindowState = Object.fwsWindowState;
            iLeft = Object.iLeft;
            iTop = Object.iTop;
            iWidth = Object.iWidth;
            iHeight = Object.iHeight;
        }

        //'--- 初期化
        public void mInitialize()
        {
            // These are the defaults at construction and before each XML load: Normal state,
            // top-left at 100,100, and 1200 by 930.
            fwsWindowState = FormWindowState.Normal;
            iLeft = 100;
            iTop = 100;
            iWidth = 1200;
            iHeight = 930;
        }

        //'--- 等値か確認
        public bool mConfirmEqual(WindowStatus Object)
        {
            // Compares all five values one by one; a null Object throws.
            return fwsWindowState == Object.fwsWindowState && iLeft == Object.iLeft && iTop == Object.iTop
                && iWidth == Object.iWidth && iHeight == Object.iHeight;
        }

        //'--- Parameter処理
        public int mGetWindowLocSize(ref FormWindowState fwsOutState, ref int iOutLeft, ref int iOutTop, ref int iOutWidth, ref int iOutHeight)
        {
            // Hands the stored values out through the ref parameters and always returns 0.
            fwsOutState = fwsWindowState;
            iOutLeft = iLeft;
            iOutTop = iTop;
            iOutWidth = iWidth;
            iOutHeight = iHeight;
            return 0;
        }

        /// <summary>
        /// 最小化中は記録しない。最大化中は状態のみ記録し、通常時の位置とサイズを残す。
        /// </summary>
        public int mUpdateWindowLocSize(FormWindowState fwsInState, int iInLeft, int iInTop, int iInWidth, int iInHeight)
        {
            // A minimized window returns 1 and changes nothing, so the last normal or maximized
            // record survives.
            if (fwsInState == FormWindowState.Minimized)
            {
                return 1;
            }
            fwsWindowState = fwsInState;
            // Example: if the stored bounds are 100,100,1200,930 and the input is Maximized at
            // 0,0,1920,1040, only the state becomes Maximized and the bounds stay
            // 100,100,1200,930.
            if (fwsInState == FormWindowState.Normal)
            {
                iLeft = iInLeft;
                iTop = iInTop;
                iWidth = iInWidth;
                iHeight = iInHeight;
            }
            return 0;
        }

        //'--- XmlElement関係
        private static class XmlId
        {
            public const string VersionID = "version";
            /// <summary>
            /// mSetFromXmlElement compares against this value, so changing it makes previously
            /// written elements throw XmlDataVersionException on load.
            /// </summary>
            public const string Version_01 = "ws01";
            public const string ParamsName = "Params";
            public const string state = "state";
            public const string left = "left";
            public const string top = "top";
            public const string width = "width";
            public const string height = "height";
        }

        public int mGetXmlElement(XmlDocument DocHdr, XmlElement OutElem)
        {
            XMLWrite.mAddAttribute(DocHdr, OutElem, XmlId.VersionID, XmlId.Version_01);
            XmlElement ParamElem = XMLWrite.mAddChildElement(DocHdr, OutElem, XmlId.ParamsName);
            // The state is stored as the enum's integer: 0 is Normal, 1 is Minimized, 2 is
            // Maximized.
            XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.state, (int)fwsWindowState);
            XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.left, iLeft);
            XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.top, iTop);
            XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.width, iWidth);
            XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.height, iHeight);
            return 0;
        }

        public int mSetFromXmlElement(XmlElement InElem)
        {
            string strVersion = XMLRead.mGetXMLAttValue(InElem, XmlId.VersionID, "");
            // Any value other than ws01 logs a warning and throws before any field is touched.
            if (strVersion != XmlId.Version_01)
            {
                Debug.mWriteComment(Debug.enSpace.Warning, "WindowStatus.mSetFromXmlElement Version error.");
                throw new XmlDataVersionException("WindowStatus : バージョンが異なります");
            }
            // Resets first, so values not set from a Params child fall back to the defaults rather
            // than to earlier ones.
            mInitialize();
            for (XmlElement ChildElm = XMLRead.mGetFirstChild(InElem); ChildElm != null; ChildElm = XMLRead.mGetNextSibling(ChildElm))
            {
                // Only children named Params are read; if there are several, the last one's
                // attributes win.
                if (XMLRead.mGetXMLElementName(ChildElm) == XmlId.ParamsName)
                {
                    fwsWindowState = (FormWindowState)XMLRead.mGetXMLAttValue(ChildElm, XmlId.state, (int)fwsWindowState);
                    iLeft = XMLRead.mGetXMLAttValue(ChildElm, XmlId.left, iLeft);
                    iTop = XMLRead.mGetXMLAttValue(ChildElm, XmlId.top, iTop);
                    iWidth = XMLRead.mGetXMLAttValue(ChildElm, XmlId.width, iWidth);
                    iHeight = XMLRead.mGetXMLAttValue(ChildElm, XmlId.height, iHeight);
                }
            }
            return 0;
        }
    }
}
