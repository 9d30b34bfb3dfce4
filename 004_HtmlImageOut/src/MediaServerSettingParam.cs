/*
 * Holds one media server setting and moves it between callers, other instances and XML. The
 * setting is a mode, an address, a port and parallel arrays of user names and auth hashes. Getters
 * and setters copy the arrays, so callers never share them with the stored object. mGetXmlElement
 * writes a version attribute, a Params child and one Users child per user. mSetFromXmlElement
 * reads that layout back and rejects any other version or a user count outside 0 to 100. Every
 * path that fills the arrays gives both the same length, which the readers rely on when they index
 * the hashes by the user-name count.
 */
#define DEBUG

using System;

using Lorrabex.Tools;
using Lorrabex.Tools.XMLToolsAdv;

using System.Xml;
using static HtmlImageOut.SettingManager;

namespace HtmlImageOut
{
    internal class MediaServerSettingParam
    {
        //'-- パラメータ
        private MediaServerMode msmServerMode;
        private String strServerAddress;
        private int iServerPort;
        /// <summary>
        /// Index i of this array and of ServerAuthHash belong to the same user; both are null, or
        /// both have the same length.
        /// </summary>
        private String[] ServerAuthUserName;
        private String[] ServerAuthHash;

        //'-- Constructor/Destructor
        public MediaServerSettingParam()
        {
            mInitialize();
        }
        //'---
        public MediaServerSettingParam(MediaServerSettingParam Object)
        {
            mCopy(Object);
        }

        //'-- public functions

        //'--- コピー
        public void mCopy(MediaServerSettingParam Object)
        {
            // Makes this a full copy of Object: new arrays holding the same strings, or null where
            // Object's array is null.
            msmServerMode = Object.msmServerMode;
            strServerAddress = Object.strServerAddress;
            iServerPort = Object.iServerPort;
            if (ServerAuthUserName != null)
            {
                ServerAuthUserName = null;
            }
            if (Object.ServerAuthUserName != null)
            {
                ServerAuthUserName = new String[Object.ServerAuthUserName.Length];
                for (int i = 0; i < ServerAuthUserName.Length; i++)
                {
                    ServerAuthUserName[i] = Object.ServerAuthUserName[i];
                }
            }
            if (ServerAuthHash != null)
            {
                ServerAuthHash = null;
            }
            if (Object.ServerAuthHash != null)
            {
                ServerAuthHash = new String[Object.ServerAuthHash.Length];
                for (int i = 0; i < ServerAuthHash.Length; i++)
                {
                    ServerAuthHash[i] = Object.ServerAuthHash[i];
                }
            }
        }

        //'--- 初期化
        public void mInitialize()
        {
            msmServerMode = MediaServerMode.Off;
            strServerAddress = "";
            // mSetFromXmlElement starts from these defaults, so they are also what it keeps for
            // Params attributes that are missing from the XML.
            iServerPort = -1;
            ServerAuthUserName = null;
            ServerAuthHash = null;
        }

        //'--- 等値か確認
        public Boolean mConfirmEqual(MediaServerSettingParam Object)
        {
            // Compares every field, strings by content and arrays element by element. Two null
            // arrays are equal, but a null array and an empty one are not.
            if (msmServerMode != Object.msmServerMode) { return false; }
            if (strServerAddress != Object.strServerAddress) { return false; }
            if (iServerPort != Object.iServerPort) { return false; }
            if (ServerAuthUserName != null && Object.ServerAuthUserName != null)
            {
                if (ServerAuthUserName.Length != Object.ServerAuthUserName.Length)
                {
                    return false;
                }
                else
                {
                    for (int i = 0; i < ServerAuthUserName.Length; i++)
                    {
                        if (ServerAuthUserName[i] != Object.ServerAuthUserName[i])
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                if (ServerAuthUserName != null || Object.ServerAuthUserName != null)
                {
                    return false;
                }
            }
            if (ServerAuthHash != null && Object.ServerAuthHash != null)
            {
                if (ServerAuthHash.Length != Object.ServerAuthHash.Length)
                {
                    return false;
                }
                else
                {
                    for (int i = 0; i < ServerAuthHash.Length; i++)
                    {
                        if (ServerAuthHash[i] != Object.ServerAuthHash[i])
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                if (ServerAuthHash != null || Object.ServerAuthHash != null)
                {
                    return false;
                }
            }
            return true;
        }

        //'--- Parameter処理
        public int mGetServerParams(ref MediaServerMode msmOutServerMode, ref String strOutServerAddress, ref int iOutServerPort)
        {
            msmOutServerMode = msmServerMode;
            strOutServerAddress = strServerAddress;
            iOutServerPort = iServerPort;
            return 0;
        }
        public int mSetServerParams(MediaServerMode msmInServerMode, String strInServerAddress, int iInServerPort)
        {
            msmServerMode = msmInServerMode;
            strServerAddress = strInServerAddress;
            iServerPort = iInServerPort;
            return 0;
        }

        //'---
        public int mGetAuthParams(ref int iOutAuthNum, ref String[] OutServerAuthUserName, ref String[] OutServerAuthHash)
        {
            // The count comes from the user-name array alone. Both outputs are new arrays, so
            // changing them does not alter the stored values. With no users the count is 0 and
            // both outputs are null.
            if (ServerAuthUserName == null)
            {
                iOutAuthNum = 0;
                OutServerAuthUserName = null;
                OutServerAuthHash = null;
            }
            else
            {
                iOutAuthNum = ServerAuthUserName.Length;
                OutServerAuthUserName = new String[iOutAuthNum];
                for (int i = 0; i < iOutAuthNum; i++)
                {
                    OutServerAuthUserName[i] = ServerAuthUserName[i];
                }
                OutServerAuthHash = new String[iOutAuthNum];
                for (int i = 0; i < iOutAuthNum; i++)
                {
                    OutServerAuthHash[i] = ServerAuthHash[i];
                }
            }
            return 0;
        }
        public int mSetAuthParams(int iInAuthNum, String[] InServerAuthUserName, String[] InServerAuthHash)
        {
            // Checks run before anything is changed, so on a return of 128 the stored users stay
            // as they were. A count of 0 or less skips both checks, and the input arrays are never
            // read.
            if (0 < iInAuthNum)
            {
                if (InServerAuthUserName == null || InServerAuthHash == null)
                {
                    Debug.mWriteComment(Debug.enSpace.Debug_Out, "MediaServerSettingParam.mSetAuthParams iInAuthNum Error.(1)");
                    return 128;
                }
            }
            if (0 < iInAuthNum)
            {
                // Arrays longer than the count are accepted and only their first entries are
                // copied: a count of 2 with three names stores the first two.
                if (InServerAuthUserName.Length < iInAuthNum || InServerAuthHash.Length < iInAuthNum)
                {
                    Debug.mWriteComment(Debug.enSpace.Debug_Out, "MediaServerSettingParam.mSetAuthParams iInAuthNum Error.(2)");
                    return 128;
                }
            }

            ServerAuthUserName = null;
            ServerAuthHash = null;
            // A count of 0 stores empty arrays, not null. mConfirmEqual treats empty and null as
            // different, so settings that were reset and settings that were set to zero users do
            // not compare equal.
            ServerAuthUserName = new String[Math.Max(0, iInAuthNum)];
            for (int i = 0; i < iInAuthNum; i++)
            {
                ServerAuthUserName[i] = InServerAuthUserName[i];
            }
            ServerAuthHash = new String[Math.Max(0, iInAuthNum)];
            for (int i = 0; i < iInAuthNum; i++)
            {
                ServerAuthHash[i] = InServerAuthHash[i];
            }
            return 0;
        }

        //'--- XmlElement関係
        private static class XmlId
        {
            public const String VersionID = "version";
            public const String Version_01 = "svp01";
            public const String ParamsName = "Params";
            public const String server_mode = "server_mode";
            public const String server_address = "server_address";
            public const String server_port = "server_port";
            public const String user_count = "user_count";
            public const String Users = "Users";
            public const String index = "index";
            public const String user_name = "user_name";
            public const String auth_hash = "auth_hash";
        }

        /// <summary>
        /// Writes this object into OutElem, which the caller has already created. The version and
        /// user_count attributes go on OutElem itself and the server values on a Params child.
        /// Example: two users give user_count="2" and Users children with index 0 and 1. Any
        /// exception is logged and rethrown.
        /// </summary>
        public int mGetXmlElement(XmlDocument DocHdr, XmlElement OutElem)
        {
            try
            {
                XMLWrite.mAddAttribute(DocHdr, OutElem, XmlId.VersionID, XmlId.Version_01);

                XmlElement sr_Node = XMLWrite.mAddChildElement(DocHdr, OutElem, XmlId.ParamsName);

                // The mode is stored as its integer value.
                XMLWrite.mAddAttribute(DocHdr, sr_Node, XmlId.server_mode, (int)msmServerMode);
                XMLWrite.mAddAttribute(DocHdr, sr_Node, XmlId.server_address, strServerAddress);
                XMLWrite.mAddAttribute(DocHdr, sr_Node, XmlId.server_port, iServerPort);

                int iNumEntries = 0;
                if (ServerAuthUserName != null)
                {
                    iNumEntries = ServerAuthUserName.Length;
                }
                XMLWrite.mAddAttribute(DocHdr, OutElem, XmlId.user_count, iNumEntries);

                for (int i = 0; i < iNumEntries; i++)
                {
                    sr_Node = XMLWrite.mAddChildElement(DocHdr, OutElem, XmlId.Users);
                    XMLWrite.mAddAttribute(DocHdr, sr_Node, XmlId.index, i);
                    XMLWrite.mAddAttribute(DocHdr, sr_Node, XmlId.user_name, ServerAuthUserName[i]);
                    XMLWrite.mAddAttribute(DocHdr, sr_Node, XmlId.auth_hash, ServerAuthHash[i]);
                }
            }
            catch (Exception e)
            {
                Debug.mWriteComment(Debug.enSpace.Warning, "MediaServerSettingParam.mGetXmlElement Error -> " + e.Message);
                throw;
            }
            return 0;
        }

        /// <summary>
        /// Reads the layout written by mGetXmlElement and returns 0 on success. A missing or
        /// different version throws XmlDataVersionException, and a bad user count throws
        /// InvalidOperationException. Any error raised while reading is logged and rethrown.
        /// </summary>
        public int mSetFromXmlElement(XmlElement InElem)
        {
            try
            {
                String version = "";
                version = XMLRead.mGetXMLAttValue(InElem, XmlId.VersionID, version);
                if (version == XmlId.Version_01)
                {
                    // The old values are cleared only after the version and the user count have
                    // been checked. With a missing or different version, or a count out of range,
                    // the exception leaves the current values untouched.
                    int iNumEntries = 0;
                    iNumEntries = XMLRead.mGetXMLAttValue(InElem, XmlId.user_count, iNumEntries);
                    if (iNumEntries < 0 || 100 < iNumEntries)
                    {
                        Debug.mWriteComment(Debug.enSpace.Warning, "MediaServerSettingParam.mGetXmlElement user_count error.");
                        throw (new System.InvalidOperationException("user_count : 値が大きすぎるか小さすぎます"));
                    }
                    // From here on the old values are gone, so an exception raised while reading
                    // the children leaves this object partly filled.
                    mInitialize();

                    ServerAuthUserName = new String[iNumEntries];
                    ServerAuthHash = new String[iNumEntries];
                    XmlElement sr_TgtElem;
                    for (int i = 0; i < iNumEntries; i++)
                    {
                        // Every slot starts as an empty string, so a user without a matching Users
                        // element gets an empty name and hash instead of null. Example: user_count
                        // 2 with only index 1 present leaves slot 0 empty.
                        ServerAuthUserName[i] = "";
                        ServerAuthHash[i] = "";
                    }
                    // Children are matched by name in document order and unknown names are
                    // skipped. If Params appears twice, the later one's attributes win.
                    for (sr_TgtElem = XMLRead.mGetFirstChild(InElem); sr_TgtElem != null; sr_TgtElem = XMLRead.mGetNextSibling(sr_TgtElem))
                    {
                        String strName = XMLRead.mGetXMLElementName(sr_TgtElem);
                        if (strName == XmlId.ParamsName)
                        {
                            // Each attribute defaults to the value set by mInitialize. The mode
                            // integer is cast without checking that it names a defined
                            // MediaServerMode.
                            msmServerMode = (MediaServerMode)XMLRead.mGetXMLAttValue(sr_TgtElem, XmlId.server_mode, (int)msmServerMode);
                            strServerAddress = XMLRead.mGetXMLAttValue(sr_TgtElem, XmlId.server_address, strServerAddress);
                            iServerPort = XMLRead.mGetXMLAttValue(sr_TgtElem, XmlId.server_port, iServerPort);
                        }
                        else if (strName == XmlId.Users)
                        {
                            // A Users element without an index goes to slot 0. Indexes outside 0
                            // to count-1 are ignored, and a repeated index overwrites the earlier
                            // entry.
                            int index = XMLRead.mGetXMLAttValue(sr_TgtElem, XmlId.index, 0);
                            if (0<=index && index < iNumEntries)
                            {
                                ServerAuthUserName[index] = XMLRead.mGetXMLAttValue(sr_TgtElem, XmlId.user_name, "");
                                ServerAuthHash[index] = XMLRead.mGetXMLAttValue(sr_TgtElem, XmlId.auth_hash, "");
                            }
                        }
                    }
                }
                else
                {
                    Debug.mWriteComment(Debug.enSpace.Warning, "MediaServerSettingParam.mGetXmlElement Version error.");
                    // This exception also passes through the catch below, so it is logged a second
                    // time before leaving the method.
                    throw (new XmlDataVersionException("MediaServerSettingParam : バージョンが異なります"));
                }
            }
            catch (Exception e)
            {
                Debug.mWriteComment(Debug.enSpace.Warning, "MediaServerSettingParam.mSetFromXmlElement XML Error. ->" + e.Message);
                throw;
            }
            return 0;
        }
    };
}
