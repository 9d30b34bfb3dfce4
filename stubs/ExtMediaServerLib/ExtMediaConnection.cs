// Stand-in for the maker's image-server library (ExtMediaServerLib): one client connection speaking
// HTTP/1.1. The client asks "GET /<source>/<media>"; the connection reads that request by itself,
// checks HTTP Digest credentials (MD5, qop=auth) and then waits for one file to send.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ExtServerLib;
using ExtServerLib.Log;

namespace ExtMediaServerLib
{
    public class ExtMediaConnection : IDisposable
    {
        private enum State { Reading, RequestRead, WaitingData, Sending, DisconnectRequired, Closed }

        private const int iMAX_HEADER_BYTES = 16384;

        private static readonly HashSet<string> hsIssuedNonces = new HashSet<string>();

        private readonly object lockState = new object();
        private readonly TcpClient tcClient;
        private readonly NetworkStream nsStream;
        private readonly IServerCommLog Log;
        private readonly Thread thReader;
        private State stState = State.Reading;
        private string strMethod = "";
        private string strPath = "";
        private string strSourceName = null;
        private string strMediaName = "";
        private readonly Dictionary<string, string> dicHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal ExtMediaConnection(TcpClient client, IServerCommLog log)
        {
            tcClient = client;
            nsStream = client.GetStream();
            Log = log;
            thReader = new Thread(_mReadLoop) { IsBackground = true, Name = "ExtMediaConnection reader" };
            thReader.Start();
        }

        /// <summary>
        /// Reads the request, then keeps reading so that a client closing its end is noticed
        /// </summary>
        private void _mReadLoop()
        {
            try
            {
                byte[] buff = new byte[4096];
                MemoryStream msHeader = new MemoryStream();
                while (stState == State.Reading)
                {
                    int n = nsStream.Read(buff, 0, buff.Length);
                    if (n == 0)
                    {
                        break;
                    }
                    msHeader.Write(buff, 0, n);
                    string strText = Encoding.ASCII.GetString(msHeader.ToArray());
                    int iEnd = strText.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    if (iEnd >= 0)
                    {
                        _mParseRequest(strText.Substring(0, iEnd));
                    }
                    else if (msHeader.Length > iMAX_HEADER_BYTES)
                    {
                        _mRespondAndEnd("400 Bad Request", null);
                    }
                }
                while (nsStream.Read(buff, 0, buff.Length) > 0)
                {
                }
            }
            catch (Exception)
            {
                // the socket was closed
            }
            lock (lockState)
            {
                if (stState != State.Sending && stState != State.Closed)
                {
                    stState = State.DisconnectRequired;
                }
            }
        }

        private void _mParseRequest(string strHeader)
        {
            string[] lines = strHeader.Split(new[] { "\r\n" }, StringSplitOptions.None);
            string[] parts = lines[0].Split(' ');
            string[] path = parts.Length == 3 ? parts[1].Split('/') : new string[0];
            if (path.Length != 3 || path[0] != "" || path[1] == "")
            {
                Log?.mOutputLog(LogingSpace.Details1, "ExtMediaConnection: bad request: " + lines[0]);
                _mRespondAndEnd("400 Bad Request", null);
                return;
            }
            for (int i = 1; i < lines.Length; i++)
            {
                int iColon = lines[i].IndexOf(':');
                if (iColon > 0)
                {
                    dicHeaders[lines[i].Substring(0, iColon).Trim()] = lines[i].Substring(iColon + 1).Trim();
                }
            }
            strMethod = parts[0];
            strPath = parts[1];
            strMediaName = Uri.UnescapeDataString(path[2]);
            lock (lockState)
            {
                strSourceName = Uri.UnescapeDataString(path[1]);
                stState = State.RequestRead;
            }
            Log?.mOutputLog(LogingSpace.Log, "ExtMediaConnection: request " + strMethod + " " + strPath);
        }

        /// <summary>
        /// The source the client asked for; false until the request has been read
        /// </summary>
        public bool GetRequiredSourceName(ref string strOutSourceName)
        {
            lock (lockState)
            {
                if (strSourceName == null)
                {
                    return false;
                }
                strOutSourceName = strSourceName;
                return true;
            }
        }

        /// <summary>
        /// Checks the media name and the credentials: the connection then waits for data, or has
        /// answered 404 / 401 and asks to be disconnected.
        /// </summary>
        public void SetInitialMediaParameters(string[] mediaNames, string realm, ExtAuthParameter[] auth, bool bypassAuth)
        {
            if (Array.IndexOf(mediaNames, strMediaName) < 0)
            {
                _mRespondAndEnd("404 Not Found", null);
            }
            else if (bypassAuth || _mCheckDigest(realm, auth))
            {
                lock (lockState)
                {
                    if (stState == State.RequestRead)
                    {
                        stState = State.WaitingData;
                    }
                }
            }
            else
            {
                string strNonce = Guid.NewGuid().ToString("N");
                lock (hsIssuedNonces)
                {
                    if (hsIssuedNonces.Count > 1024)
                    {
                        hsIssuedNonces.Clear();
                    }
                    hsIssuedNonces.Add(strNonce);
                }
                _mRespondAndEnd("401 Unauthorized", "WWW-Authenticate: Digest realm=\"" + realm + "\", nonce=\"" + strNonce + "\", qop=\"auth\", algorithm=MD5\r\n");
            }
        }

        private bool _mCheckDigest(string realm, ExtAuthParameter[] auth)
        {
            string strAuth;
            if (auth == null || !dicHeaders.TryGetValue("Authorization", out strAuth) || !strAuth.StartsWith("Digest ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            Dictionary<string, string> dicParams = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match m in Regex.Matches(strAuth.Substring(7), "(\\w+)\\s*=\\s*(?:\"([^\"]*)\"|([^,\\s]*))"))
            {
                dicParams[m.Groups[1].Value] = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
            }
            string strUser, strNonce, strUri, strQop, strNc, strCnonce, strResponse, strRealm;
            if (!dicParams.TryGetValue("username", out strUser) || !dicParams.TryGetValue("nonce", out strNonce)
                || !dicParams.TryGetValue("uri", out strUri) || !dicParams.TryGetValue("qop", out strQop)
                || !dicParams.TryGetValue("nc", out strNc) || !dicParams.TryGetValue("cnonce", out strCnonce)
                || !dicParams.TryGetValue("response", out strResponse) || !dicParams.TryGetValue("realm", out strRealm)
                || strRealm != realm || strQop != "auth" || strUri != strPath)
            {
                return false;
            }
            lock (hsIssuedNonces)
            {
                if (!hsIssuedNonces.Contains(strNonce))
                {
                    return false;
                }
            }
            foreach (ExtAuthParameter ap in auth)
            {
                if (ap.strUser == strUser && ap.strRealm == realm)
                {
                    string strHA2 = _mMd5Hex(strMethod + ":" + strUri);
                    string strExpected = _mMd5Hex(ap.strHash.ToLowerInvariant() + ":" + strNonce + ":" + strNc + ":" + strCnonce + ":" + strQop + ":" + strHA2);
                    return strExpected == strResponse.ToLowerInvariant();
                }
            }
            return false;
        }

        private static string _mMd5Hex(string strText)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(strText))).Replace("-", "").ToLowerInvariant();
            }
        }

        /// <summary>
        /// Answers 404 for a source that is not served; the connection then asks to be disconnected
        /// </summary>
        public void SendSourceNotAvailable()
        {
            _mRespondAndEnd("404 Not Found", null);
        }

        private void _mRespondAndEnd(string strStatus, string strExtraHeaders)
        {
            _mWrite("HTTP/1.1 " + strStatus + "\r\n" + (strExtraHeaders ?? "") + "Content-Length: 0\r\nConnection: close\r\n\r\n", null);
            lock (lockState)
            {
                if (stState != State.Closed)
                {
                    stState = State.DisconnectRequired;
                }
            }
        }

        private bool _mWrite(string strHeader, byte[] bytBody)
        {
            try
            {
                byte[] bytHeader = Encoding.UTF8.GetBytes(strHeader);
                nsStream.Write(bytHeader, 0, bytHeader.Length);
                if (bytBody != null)
                {
                    nsStream.Write(bytBody, 0, bytBody.Length);
                }
                nsStream.Flush();
                return true;
            }
            catch (Exception ex)
            {
                Log?.mOutputLog(LogingSpace.Details1, "ExtMediaConnection: write failed. " + ex.Message);
                return false;
            }
        }

        internal bool mTryBeginSend()
        {
            lock (lockState)
            {
                if (stState != State.WaitingData)
                {
                    return false;
                }
                stState = State.Sending;
                return true;
            }
        }

        internal void mSendFile(byte[] bytData, string strFileName, long lTimestamp)
        {
            _mWrite("HTTP/1.1 200 OK\r\nContent-Type: application/octet-stream\r\nContent-Length: " + bytData.Length
                + "\r\nContent-Disposition: attachment; filename=\"" + strFileName + "\"\r\nX-File-Timestamp: " + lTimestamp
                + "\r\nConnection: close\r\n\r\n", bytData);
            lock (lockState)
            {
                if (stState != State.Closed)
                {
                    stState = State.DisconnectRequired;
                }
            }
        }

        internal bool mGetIsDisconnectRequired()
        {
            lock (lockState)
            {
                return stState == State.DisconnectRequired;
            }
        }

        internal bool mGetIsRequestRead()
        {
            lock (lockState)
            {
                return stState == State.RequestRead;
            }
        }

        internal bool mGetIsClosed()
        {
            lock (lockState)
            {
                return stState == State.Closed;
            }
        }

        /// <summary>
        /// Closes the socket; the reader thread ends with it
        /// </summary>
        public void Disconnect()
        {
            lock (lockState)
            {
                stState = State.Closed;
            }
            try
            {
                tcClient.Client.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
                // already closed
            }
            tcClient.Close();
        }

        public void Dispose()
        {
            Disconnect();
            if (Thread.CurrentThread != thReader)
            {
                thReader.Join(1000);
            }
        }
    }
}
