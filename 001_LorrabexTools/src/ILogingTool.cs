namespace Lorrabex.Tools
{
    /// <summary>
    /// Log output destination
    /// </summary>
    public interface ILogingTool
    {
        int mOutputLog(LogingSpace OutputSpace, string strOutputText);
    }
}
