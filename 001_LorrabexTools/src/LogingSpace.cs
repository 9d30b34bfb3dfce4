namespace Lorrabex.Tools
{
    /// <summary>
    /// Kind of a log entry
    /// </summary>
    public enum LogingSpace
    {
        Normal,
        Error,
        Warning,
        Information,
        Log,
        Communication,
        Debug,
        Trace,
        Details1,
        Details2,
        Details3,
        Console,
        Dbg,

        /// <summary>A failed save, shown as an error</summary>
        s_fail = Error,
        /// <summary>A successful save, shown as communication</summary>
        s_success = Communication,
        _ERROR = Error,
        _DEBUG = Debug,
    }
}
