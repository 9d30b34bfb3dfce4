using System;

namespace Lorrabex.Tools
{
    /// <summary>
    /// Holds a permission of a MemoryResourceManager on a 'using' scope
    /// </summary>
    public class MemoryResourceAutoLock : IDisposable
    {
        private MemoryResourceManager mrLock;

        /// <summary>
        /// Constructor: takes a permission
        /// </summary>
        public MemoryResourceAutoLock(MemoryResourceManager mrInLock)
        {
            mrLock = mrInLock;
            mrLock.mGetPermission();
        }

        /// <summary>
        /// Dispose: returns the permission
        /// </summary>
        public void Dispose()
        {
            if (mrLock != null)
            {
                mrLock.mReturnPermission();
                mrLock = null;
            }
        }
    }
}
