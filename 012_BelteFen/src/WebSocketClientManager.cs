/*
 * Wraps a ClientWebSocket that connects to a local server, sends text messages and raises the
 * messages it receives as events. The server port is read from a per-user registry value when the
 * object is built. ConnectAsync opens the socket, creates the cancellation source that sending and
 * receiving share, and starts a background receive loop. DisconnectAsync or Dispose closes the
 * socket and cancels that source, which ends the loop. Progress and failures are reported through
 * LogEvent instead of being thrown.
 */
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using GCC_Main_COMM_Fun;
namespace BelteFen
{
    public class WebSocketClientManager : IDisposable
    {
        /// <summary>
        /// Replaced on each ConnectAsync and set to null after a failed connect or after
        /// DisconnectAsync, so the members that use it check it for null first.
        /// </summary>
        private ClientWebSocket webSocket;
        /// <summary>
        /// Its token is shared by SendMessageAsync and the receive loop, and cancelling it stops
        /// the loop.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Stays null if the registry read fails, in which case new Uri in ConnectAsync throws and
        /// that call returns false.
        /// </summary>
        private string serverUrl;

        public event EventHandler<string> MessageReceived;
        public event EventHandler<string> LogEvent;
        public event EventHandler Connected;
        public event EventHandler Disconnected;

        public bool IsConnected => webSocket != null && webSocket.State == WebSocketState.Open;
        public string ServerUrl { get => serverUrl; set => serverUrl = value; }

        /// <summary>
        /// The URL is set here only from the registry, but callers can still replace it through
        /// ServerUrl before connecting.
        /// </summary>
        public WebSocketClientManager(string Reg_Path, string Reg_Key_Name)
        {
            LoadPortFromRegistry(Reg_Path, Reg_Key_Name);
        }

        public void LoadPortFromRegistry(string Reg_Path, string Reg_Key_Name)
        {
            try
            {
                // The returned value is joined directly to Reg_Path, with no separator added, to
                // form the subkey path under HKEY_USERS.
                string commandLineArguments = Tool_Fun.GetActiveUserSid();
                // 打開 HKEY_USERS
                RegistryKey baseKeyUsers = RegistryKey.OpenBaseKey(RegistryHive.Users, RegistryView.Registry64);
                if (baseKeyUsers == null)
                {
                    OnLog("無法打開 HKEY_USERS 根鍵");
                    return;
                }
                // 訪問指定的子鍵
                using (RegistryKey key = baseKeyUsers.CreateSubKey(commandLineArguments + Reg_Path))
                {
                    if (key != null)
                    {
                        object portValue = key.GetValue(Reg_Key_Name);
                        if (portValue != null)
                        {
                            string port = portValue.ToString();
                            serverUrl = "ws://localhost:" + port + "/ws/";
                            OnLog($"從註冊表載入端口: {port}");
                        }
                        else
                        {
                            OnLog("註冊表中未找到 MUSIC_WEBSOCKET_PORT 值");
                        }
                    }
                    else
                    {
                        OnLog("註冊表路徑 HKEY_CURRENT_USER\\Software\\GCC 不存在");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, which leaves serverUrl unchanged.
                OnLog($"讀取註冊表錯誤: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns true only when the handshake succeeds. It returns false both when the socket is
        /// already open and on any failure, so only the log tells those two cases apart.
        /// </summary>
        public async Task<bool> ConnectAsync()
        {
            if (IsConnected)
            {
                OnLog("WebSocket 已經連接");
                return false;
            }

            try
            {
                // A new socket and token source are made for each attempt, because a
                // ClientWebSocket cannot connect a second time.
                webSocket = new ClientWebSocket();
                cancellationTokenSource = new CancellationTokenSource();

                OnLog($"正在連接到 {serverUrl}...");
                await webSocket.ConnectAsync(new Uri(serverUrl), cancellationTokenSource.Token);

                OnLog("WebSocket 連接成功");
                Connected?.Invoke(this, EventArgs.Empty);

                // 開始接收消息
                ReceiveMessagesAsync();
                // The receive loop runs without being awaited, so this method returns as soon as
                // the connection is open; the loop reports its own errors through the log.
                return true;
            }
            catch (Exception ex)
            {
                OnLog($"連接錯誤: {ex.Message}");
                if (webSocket != null)
                {
                    webSocket.Dispose();
                    webSocket = null;
                }
                return false;
            }
        }

        /// <summary>
        /// Closes the connection, then cancels the token so a pending receive ends. The finally
        /// block clears both fields and raises Disconnected even when closing throws.
        /// </summary>
        public async Task DisconnectAsync()
        {
            if (!IsConnected)
            {
                OnLog("WebSocket 未連接");
                return;
            }

            try
            {
                // 關閉連接
                if (webSocket != null && (webSocket.State == WebSocketState.Open || webSocket.State == WebSocketState.CloseReceived))
                {
                    await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Client closing", CancellationToken.None);
                }

                // 取消操作
                cancellationTokenSource?.Cancel();

                // 等待一小段時間，讓取消操作完成
                await Task.Delay(100);

                // The 100 ms pause above gives the receive loop a chance to see the cancellation
                // before finally disposes the socket.
                OnLog("WebSocket 已斷開連接");
            }
            catch (Exception ex)
            {
                OnLog($"斷開連接錯誤: {ex.Message}");
            }
            finally
            {
                webSocket?.Dispose();
                webSocket = null;
                cancellationTokenSource?.Dispose();
                cancellationTokenSource = null;
                Disconnected?.Invoke(this, EventArgs.Empty);
            }
        }

        public async Task<bool> SendMessageAsync(string message)
        {
            if (!IsConnected)
            {
                OnLog("WebSocket 未連接");
                return false;
            }
            // Messages that are null, empty or whitespace only are refused without being sent.
            if (string.IsNullOrWhiteSpace(message))
            {
                OnLog("請輸入要發送的消息");
                return false;
            }

            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(message);
                // The whole UTF-8 payload goes out as one text frame, with endOfMessage set to
                // true.
                await webSocket.SendAsync(
                    new ArraySegment<byte>(bytes),
                    WebSocketMessageType.Text,
                    true,
                    cancellationTokenSource.Token);

                OnLog($"已發送: {message}");
                return true;
            }
            catch (Exception ex)
            {
                OnLog($"發送錯誤: {ex.Message}");
                return false;
            }
        }

        private async Task ReceiveMessagesAsync()
        {
            // A message longer than the 4096-byte buffer comes in several ReceiveAsync results; they
            // are gathered and the whole message is raised once, at its end.
            byte[] buffer = new byte[4096];
            var received = new System.IO.MemoryStream();

            try
            {
                // The loop ends when the socket is cleared, when it leaves the Open state, or when
                // the shared token is cancelled.
                while (webSocket != null && webSocket.State == WebSocketState.Open && !cancellationTokenSource.Token.IsCancellationRequested)
                {
                    WebSocketReceiveResult result = await webSocket.ReceiveAsync(
                        new ArraySegment<byte>(buffer),
                        cancellationTokenSource.Token);

                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        // DisconnectAsync may have set the field to null while ReceiveAsync was
                        // still pending.
                        if (webSocket == null) { break; }

                        // Answering the close moves State out of Open, so the loop condition ends
                        // the loop on its next check.
                        await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                        OnLog("伺服器關閉連接");
                        Disconnected?.Invoke(this, EventArgs.Empty);
                    }
                    else
                    {
                        received.Write(buffer, 0, result.Count);
                        if (!result.EndOfMessage) { continue; }
                        // For example, a 10000-byte message might arrive as 4096, 4096 and 1808
                        // bytes; only the last part has EndOfMessage set, so a single 10000-byte
                        // string is decoded.
                        string message = Encoding.UTF8.GetString(received.ToArray());
                        // Resetting the length lets the same stream be reused for the next
                        // message.
                        received.SetLength(0);
                        MessageReceived?.Invoke(this, message);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation from DisconnectAsync or Dispose arrives here and is logged rather
                // than reported as a receive error.
                OnLog("接收操作已取消");
            }
            catch (Exception ex)
            {
                OnLog($"接收錯誤: {ex.Message}");
            }
        }

        /// <summary>
        /// All logging passes through here, so a subclass can override it to redirect the messages.
        /// </summary>
        protected virtual void OnLog(string message)
        {
            LogEvent?.Invoke(this, message);
        }

        /// <summary>
        /// Blocks for up to one second while the close finishes, then cancels and disposes. Unlike
        /// DisconnectAsync, it raises no Disconnected event.
        /// </summary>
        public void Dispose()
        {
            if (IsConnected)
            {
                // 等待斷開連接完成
                webSocket?.CloseAsync(WebSocketCloseStatus.NormalClosure, "Disposing", CancellationToken.None).Wait(1000);
                cancellationTokenSource?.Cancel();
            }

            webSocket?.Dispose();
            cancellationTokenSource?.Dispose();
        }
    }
}
