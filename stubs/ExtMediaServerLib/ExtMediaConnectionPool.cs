// Stand-in for the maker's image-server library (ExtMediaServerLib): pools of client connections.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ExtMediaServerLib
{
    /// <summary>
    /// Holds up to a maximum number of connections
    /// </summary>
    public class ExtMediaConnectionPool : IDisposable
    {
        private readonly int iMaxConnection;
        protected readonly List<ExtMediaConnection> lstConnections = new List<ExtMediaConnection>();

        public ExtMediaConnectionPool(int max)
        {
            iMaxConnection = max;
        }

        /// <summary>
        /// Takes the connection; false when the pool is full
        /// </summary>
        public bool AddConnection(ExtMediaConnection conn)
        {
            lock (lstConnections)
            {
                if (lstConnections.Count >= iMaxConnection)
                {
                    return false;
                }
                lstConnections.Add(conn);
                return true;
            }
        }

        /// <summary>
        /// The connections that must go, taken out of the pool; null when none
        /// </summary>
        public ExtMediaConnection[] PutDisconnectRequiredConnections()
        {
            return _mPut(c => c.mGetIsDisconnectRequired());
        }

        protected ExtMediaConnection[] _mPut(Predicate<ExtMediaConnection> match)
        {
            lock (lstConnections)
            {
                List<ExtMediaConnection> lstPut = lstConnections.FindAll(match);
                lstConnections.RemoveAll(match);
                return lstPut.Count == 0 ? null : lstPut.ToArray();
            }
        }

        /// <summary>
        /// Disconnects and drops every connection
        /// </summary>
        public void DisconnectAll()
        {
            foreach (ExtMediaConnection conn in _mPut(c => true) ?? new ExtMediaConnection[0])
            {
                conn.Dispose();
            }
        }

        public virtual void Dispose()
        {
            DisconnectAll();
        }
    }

    /// <summary>
    /// New connections, until their request has been read
    /// </summary>
    public class SourceNameWaitConnectionPool : ExtMediaConnectionPool
    {
        public SourceNameWaitConnectionPool(int max) : base(max)
        {
        }

        /// <summary>
        /// The connections whose source name is known, taken out; null when none
        /// </summary>
        public ExtMediaConnection[] PutConfirmedConnections()
        {
            return _mPut(c => c.mGetIsRequestRead());
        }
    }

    /// <summary>
    /// Connections of one source that wait for its next file
    /// </summary>
    public class FileDataSendConnectionPool : ExtMediaConnectionPool
    {
        private Task tSending = Task.CompletedTask;

        public FileDataSendConnectionPool(int max) : base(max)
        {
        }

        /// <summary>
        /// Sends the file to every connection that waits for data, in the background; false while
        /// an earlier send is still being written
        /// </summary>
        public bool SendFileData(ref ExtFileData data)
        {
            if (tSending.IsCompleted == false)
            {
                return false;
            }
            ExtMediaConnection[] targets;
            lock (lstConnections)
            {
                targets = lstConnections.FindAll(c => c.mTryBeginSend()).ToArray();
            }
            byte[] bytData = data.bytData;
            string strFileName = data.strFileName;
            long lTimestamp = data.lTimestamp;
            tSending = Task.Run(() =>
            {
                foreach (ExtMediaConnection conn in targets)
                {
                    conn.mSendFile(bytData, strFileName, lTimestamp);
                }
            });
            return true;
        }

        public override void Dispose()
        {
            tSending.Wait(5000);
            base.Dispose();
        }
    }
}
