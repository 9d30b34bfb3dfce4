namespace Lorrabex.Tools
{
    /// <summary>
    /// A node that DataStructure keeps copies of
    /// </summary>
    public interface IDataNode
    {
        int mCompareIndex(IDataNode CompareTo);
        void mCopyData(IDataNode Original);
        object mCreateNewInstance();
        object mCopyInstance();
    }
}
