namespace Lorrabex.Tools
{
    /// <summary>
    /// One place in a DataStructure's list
    /// </summary>
    public class DataIndex
    {
        /// <summary>The data kept at this place</summary>
        public IDataNode Data;

        internal DataIndex diNext;

        /// <summary>
        /// Moves to the next place; null after the last one
        /// </summary>
        public int mGetNext(ref DataIndex diOutNext)
        {
            diOutNext = diNext;
            return 0;
        }
    }
}
