// Stand-in for the WebView2 control: one DevTools protocol connection (a WebSocket to Chromium).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.Web.WebView2.Core
{
    /// <summary>
    /// Sends commands and receives their results and the events, on a receive task of its own
    /// </summary>
    internal class DevToolsConnection : IDisposable
    {
        private readonly ClientWebSocket cwsSocket = new ClientWebSocket();
        private readonly SemaphoreSlim ssSendLock = new SemaphoreSlim(1, 1);
        private readonly ConcurrentDictionary<int, TaskCompletionSource<JObject>> dicPending = new ConcurrentDictionary<int, TaskCompletionSource<JObject>>();
        private int iLastId = 0;

        /// <summary>Raised on the receive task with the event's method and params</summary>
        public event Action<string, JObject> EventReceived;

        public static async Task<DevToolsConnection> ConnectAsync(Uri uri)
        {
            DevToolsConnection conn = new DevToolsConnection();
            await conn.cwsSocket.ConnectAsync(uri, CancellationToken.None).ConfigureAwait(false);
            _ = Task.Run(conn._mReceiveLoopAsync);
            return conn;
        }

        public async Task<JObject> SendAsync(string strMethod, JObject joParams = null)
        {
            int iId = Interlocked.Increment(ref iLastId);
            TaskCompletionSource<JObject> tcs = new TaskCompletionSource<JObject>(TaskCreationOptions.RunContinuationsAsynchronously);
            dicPending[iId] = tcs;
            JObject joMessage = new JObject { ["id"] = iId, ["method"] = strMethod, ["params"] = joParams ?? new JObject() };
            byte[] bytMessage = Encoding.UTF8.GetBytes(joMessage.ToString(Formatting.None));
            await ssSendLock.WaitAsync().ConfigureAwait(false);
            try
            {
                await cwsSocket.SendAsync(new ArraySegment<byte>(bytMessage), WebSocketMessageType.Text, true, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception)
            {
                dicPending.TryRemove(iId, out tcs);
                throw;
            }
            finally
            {
                ssSendLock.Release();
            }
            return await tcs.Task.ConfigureAwait(false);
        }

        private async Task _mReceiveLoopAsync()
        {
            byte[] buff = new byte[65536];
            Exception exEnd = new InvalidOperationException("The DevTools connection is closed.");
            try
            {
                while (cwsSocket.State == WebSocketState.Open)
                {
                    MemoryStream ms = new MemoryStream();
                    WebSocketReceiveResult res;
                    do
                    {
                        res = await cwsSocket.ReceiveAsync(new ArraySegment<byte>(buff), CancellationToken.None).ConfigureAwait(false);
                        ms.Write(buff, 0, res.Count);
                    } while (!res.EndOfMessage && res.MessageType != WebSocketMessageType.Close);
                    if (res.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }
                    JObject joMessage = JObject.Parse(Encoding.UTF8.GetString(ms.ToArray()));
                    TaskCompletionSource<JObject> tcs;
                    if (joMessage["id"] != null && dicPending.TryRemove((int)joMessage["id"], out tcs))
                    {
                        if (joMessage["error"] != null)
                        {
                            tcs.TrySetException(new InvalidOperationException((string)joMessage["error"]["message"]));
                        }
                        else
                        {
                            tcs.TrySetResult((JObject)joMessage["result"] ?? new JObject());
                        }
                    }
                    else if (joMessage["method"] != null)
                    {
                        EventReceived?.Invoke((string)joMessage["method"], (JObject)joMessage["params"] ?? new JObject());
                    }
                }
            }
            catch (Exception ex)
            {
                exEnd = ex;
            }
            foreach (int iId in dicPending.Keys)
            {
                TaskCompletionSource<JObject> tcs;
                if (dicPending.TryRemove(iId, out tcs))
                {
                    tcs.TrySetException(exEnd);
                }
            }
        }

        public void Dispose()
        {
            try
            {
                cwsSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(2000);
            }
            catch (Exception)
            {
                // already closed
            }
            cwsSocket.Dispose();
        }
    }
}
