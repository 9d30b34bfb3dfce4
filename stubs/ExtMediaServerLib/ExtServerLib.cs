// Stand-in for the maker's server library (ExtServerLib): authentication entries, status codes and
// the log interface, only the members the program calls.
namespace ExtServerLib
{
    /// <summary>
    /// A user allowed to connect: user name, realm and the HTTP Digest hash MD5("user:realm:password")
    /// </summary>
    public class ExtAuthParameter
    {
        internal readonly string strUser;
        internal readonly string strRealm;
        internal readonly string strHash;

        public ExtAuthParameter(string user, string realm, string hash)
        {
            strUser = user;
            strRealm = realm;
            strHash = hash;
        }

        public ExtAuthParameter(ExtAuthParameter source) : this(source.strUser, source.strRealm, source.strHash)
        {
        }
    }

    /// <summary>
    /// Result codes
    /// </summary>
    public static class Status
    {
        public const int Success = 0;
        public const int Error = 1;
        public const int Error2 = 2;
    }
}

namespace ExtServerLib.Log
{
    public enum LogingSpace
    {
        Normal,
        Error,
        Information,
        Log,
        Details1,
        Details2,
        Details3,
    }

    /// <summary>
    /// Where the server writes its log
    /// </summary>
    public interface IServerCommLog
    {
        int mOutputLog(LogingSpace OutputSpace, string strOutputText);
    }
}
