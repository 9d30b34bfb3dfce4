// Stand-in for the WebView2 control: the environment, settings, enums and event arguments that the
// program uses.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Web.WebView2.Core
{
    public enum CoreWebView2CapturePreviewImageFormat
    {
        Png,
        Jpeg,
    }

    /// <summary>
    /// Lacks some of WebView2's members, such as CertificateExpired and Disconnected; the members
    /// present keep WebView2's numbers.
    /// </summary>
    public enum CoreWebView2WebErrorStatus
    {
        Unknown = 0,
        CertificateIsInvalid = 5,
        ServerUnreachable = 6,
        Timeout = 7,
        ErrorHttpInvalidServerResponse = 8,
        ConnectionAborted = 9,
        ConnectionReset = 10,
        CannotConnect = 12,
        HostNameNotResolved = 13,
        OperationCanceled = 14,
        UnexpectedError = 16,
        ValidAuthenticationCredentialsRequired = 17,
        ValidProxyAuthenticationCredentialsRequired = 18,
    }

    /// <summary>
    /// Empty here, and CreateAsync ignores it, unlike WebView2's options.
    /// </summary>
    public class CoreWebView2EnvironmentOptions
    {
    }

    /// <summary>
    /// Where the browser runs from and keeps its user data
    /// </summary>
    public class CoreWebView2Environment
    {
        internal string strBrowserExecutableFolder;
        internal string strUserDataFolder;

        /// <summary>
        /// A null user-data folder gives a default one in the temporary folder. Backslashes in the
        /// folder are taken as separators.
        /// </summary>
        public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder = null, string userDataFolder = null, CoreWebView2EnvironmentOptions options = null)
        {
            string strFolder = string.IsNullOrEmpty(userDataFolder) ? Path.Combine(Path.GetTempPath(), "WebView2StandIn.userdata") : userDataFolder;
            return Task.FromResult(new CoreWebView2Environment
            {
                strBrowserExecutableFolder = browserExecutableFolder,
                strUserDataFolder = Path.GetFullPath(strFolder.Replace('\\', '/')),
            });
        }
    }

    public class CoreWebView2Settings
    {
        public bool IsPasswordAutosaveEnabled { get; set; } = false;
        public bool IsPinchZoomEnabled { get; set; } = true;
        public bool IsZoomControlEnabled { get; set; } = true;
    }

    /// <summary>
    /// Has only NavigationId; WebView2's version also gives Uri and Cancel.
    /// </summary>
    public class CoreWebView2NavigationStartingEventArgs : EventArgs
    {
        public ulong NavigationId { get; internal set; }
    }

    public class CoreWebView2SourceChangedEventArgs : EventArgs
    {
        public bool IsNewDocument { get; internal set; }
    }

    public class CoreWebView2ContentLoadingEventArgs : EventArgs
    {
        public ulong NavigationId { get; internal set; }
        public bool IsErrorPage { get; internal set; }
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        public ulong NavigationId { get; internal set; }
        public bool IsSuccess { get; internal set; }
        public CoreWebView2WebErrorStatus WebErrorStatus { get; internal set; }
    }
}
