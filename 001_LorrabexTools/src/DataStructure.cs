using System;

namespace Lorrabex.Tools
{
    /// <summary>
    /// A list that keeps copies of the nodes added to it, in order
    /// </summary>
    public class DataStructure : IDisposable
    {
        private DataIndex diHead = null;
        private DataIndex diTail = null;

        /// <summary>
        /// Adds a copy of the node (mCopyInstance) at the end
        /// </summary>
        public int mAddDataToTail(IDataNode dnData)
        {
            DataIndex diNew = new DataIndex { Data = (IDataNode)dnData.mCopyInstance() };
            if (diTail == null)
            {
                diHead = diNew;
            }
            else
            {
                diTail.diNext = diNew;
            }
            diTail = diNew;
            return 0;
        }

        /// <summary>
        /// The first place; null when empty
        /// </summary>
        public int mGetListHeadHdr(ref DataIndex diOutHead)
        {
            diOutHead = diHead;
            return 0;
        }

        /// <summary>
        /// Removes every node, disposing those that are disposable
        /// </summary>
        public int mDeleteAllData()
        {
            for (DataIndex di = diHead; di != null; di = di.diNext)
            {
                (di.Data as IDisposable)?.Dispose();
            }
            diHead = null;
            diTail = null;
            return 0;
        }

        public void Dispose()
        {
            mDeleteAllData();
        }
    }
}
