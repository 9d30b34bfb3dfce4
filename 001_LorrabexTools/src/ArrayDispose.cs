using System;

namespace Lorrabex
{
    /// <summary>
    /// Disposes every element of an array
    /// </summary>
    public static class ArrayDispose
    {
        /// <summary>
        /// Disposes each element; a null array or element is passed over
        /// </summary>
        public static void mDispose(IDisposable[] arrTargets)
        {
            if (arrTargets == null)
            {
                return;
            }
            foreach (IDisposable dTarget in arrTargets)
            {
                dTarget?.Dispose();
            }
        }
    }
}
