using System;
using System.Threading;

namespace Lorrabex
{
    /// <summary>
    /// Counting lock: mGetPermission waits for one of the permissions, mReturnPermission gives it back.
    /// Taking and returning may happen in different methods or threads.
    /// </summary>
    public class MemoryResourceManager
    {
        private SemaphoreSlim ssPermissions;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iPermissionCount">How many takers may hold a permission at once</param>
        public MemoryResourceManager(int iPermissionCount)
        {
            ssPermissions = new SemaphoreSlim(iPermissionCount, iPermissionCount);
        }

        /// <summary>
        /// Waits until a permission is free and takes it
        /// </summary>
        public int mGetPermission()
        {
            ssPermissions.Wait();
            return 0;
        }

        /// <summary>
        /// Returns a permission taken by mGetPermission
        /// </summary>
        public int mReturnPermission()
        {
            ssPermissions.Release();
            return 0;
        }
    }
}
