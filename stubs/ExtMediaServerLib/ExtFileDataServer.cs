// Stand-in for the maker's image-server library (ExtMediaServerLib): the listening server.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExtServerLib.Log;

namespace ExtMediaServerLib
{
    /// <summary>
    /// Gives the handler the new connection
    /// </summary>
    public class ExtMediaClientConnectedEventArgs : EventArgs
    {
        private readonly ExtMediaConnection Connection;

        internal ExtMediaClientConnectedEventArgs(ExtMediaConnection conn)
        {
            Connection = conn;
        }

        public ExtMediaConnection GetConnectionHdr()
        {
            return Connection;
        }
    }

    public delegate void ExtMediaClientConnectedEventHandler(ExtMediaClientConnectedEventArgs e);

    /// <summary>
    /// Accepts clients on ip:port on its own thread, at most maxConnection at once
    /// </summary>
    public class ExtFileDataServer : IDisposable
    {
        private readonly string strIp;
        private readonly int iPort;
        private readonly int iMaxConnection;
        private readonly IServerCommLog Log;
        private readonly List<ExtMediaConnection> lstCreated = new List<ExtMediaConnection>();
        private TcpListener tlListener = null;
        private Thread thAccept = null;

        /// <summary>
        /// Raised on the accept thread for every new client
        /// </summary>
        public event ExtMediaClientConnectedEventHandler NewClientConnected;

        public ExtFileDataServer(string ip, int port, int maxConnection, int mediaStockNum, int messageCharNum, IServerCommLog log)
        {
            strIp = ip;
            iPort = port;
            iMaxConnection = maxConnection;
            Log = log;
        }

        /// <summary>
        /// Binds ip:port and starts accepting; throws when it can't bind
        /// </summary>
        public void StartServer()
        {
            tlListener = new TcpListener(IPAddress.Parse(strIp), iPort);
            tlListener.Start();
            thAccept = new Thread(_mAcceptLoop) { IsBackground = true, Name = "ExtFileDataServer accept" };
            thAccept.Start();
            Log?.mOutputLog(LogingSpace.Information, "ExtFileDataServer: listening on " + strIp + ":" + iPort);
        }

        private void _mAcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = tlListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;     // stopped
                }
                ExtMediaConnection conn;
                lock (lstCreated)
                {
                    lstCreated.RemoveAll(c => c.mGetIsClosed());
                    if (lstCreated.Count >= iMaxConnection)
                    {
                        Log?.mOutputLog(LogingSpace.Error, "ExtFileDataServer: too many connections.");
                        client.Close();
                        continue;
                    }
                    conn = new ExtMediaConnection(client, Log);
                    lstCreated.Add(conn);
                }
                try
                {
                    NewClientConnected?.Invoke(new ExtMediaClientConnectedEventArgs(conn));
                }
                catch (Exception ex)
                {
                    Log?.mOutputLog(LogingSpace.Error, "ExtFileDataServer: handler failed. " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Stops listening and closes every connection it accepted
        /// </summary>
        public void StopServer()
        {
            if (tlListener != null)
            {
                tlListener.Stop();
                tlListener = null;
            }
            if (thAccept != null)
            {
                thAccept.Join(5000);
                thAccept = null;
            }
            lock (lstCreated)
            {
                foreach (ExtMediaConnection conn in lstCreated)
                {
                    conn.Disconnect();
                }
                lstCreated.Clear();
            }
        }

        public void Dispose()
        {
            StopServer();
        }
    }
}
