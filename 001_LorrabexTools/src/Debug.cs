namespace Lorrabex.Tools
{
    /// <summary>
    /// Comments to the debug trace, tagged with their space
    /// </summary>
    public static class Debug
    {
        public enum enSpace
        {
            None, General, Other, Information, Warning, WARN, Error, lError, File, FILESPACE, PROGSPACE,
            COMM, Capture, Captureing, Debug_Out, Dll, IN_HOUSE, Web, web_warn, WebCaptLib, WebCaptLibDetail,
            iPublic, lGUIResult, s_postcall, s_process, s_system,
            AppConsole, ConsoleApplicationSpace, DbgWin, ErrConsole, FormApplicationSpace,
            Library_Complex, Library_Ordinary, Library_Trivial, _DEBUG, _TIMER_TICK,
        }

        /// <summary>
        /// Writes a comment to the trace listeners
        /// </summary>
        public static void mWriteComment(enSpace Space, string strComment)
        {
            System.Diagnostics.Trace.WriteLine(strComment, Space.ToString());
        }
    }
}
