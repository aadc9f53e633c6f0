/*
 * Starts a headless Chromium with a throwaway profile, connects to its page target over a DevTools
 * WebSocket and sends protocol commands as JSON with increasing ids. A background receive loop
 * matches each reply to the waiting Send by id. It also handles JavaScript dialogs by queuing
 * their text and accepting them. Open, Eval, WaitFor, Mouse, Key and Type are all built on Send,
 * so the constructor must finish, with the loop running and Page events enabled, before they are
 * used. Dispose closes the socket, kills the process tree and deletes the profile.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace AjaxControlToolkit.Tests
{
    /// <summary>
    /// Headless Chromium driven over the DevTools protocol, for the tests that need the mouse or the
    /// keyboard. Alerts are accepted and kept in Alerts. Dispose stops Chromium by its id.
    /// </summary>
    public sealed class Browser : IDisposable
    {
        private readonly Process _chromium;
        /// <summary>
        /// Chromium's profile directory; it also receives the DevToolsActivePort file that the
        /// constructor reads, and Dispose deletes it.
        /// </summary>
        private readonly string _profile = Directory.CreateTempSubdirectory("chromium").FullName;
        private readonly ClientWebSocket _socket = new ClientWebSocket();
        /// <summary>
        /// ClientWebSocket allows only one send at a time, and Send can run both from tests and
        /// from the receive loop, so sends go through this semaphore one by one.
        /// </summary>
        private readonly SemaphoreSlim _sending = new SemaphoreSlim(1);
        /// <summary>
        /// Commands still waiting for a reply, keyed by id: Send adds an entry and Receive removes
        /// it when the reply arrives.
        /// </summary>
        private readonly ConcurrentDictionary<int, TaskCompletionSource<JsonElement>> _pending = new ConcurrentDictionary<int, TaskCompletionSource<JsonElement>>();
        private int _nextId;
        /// <summary>
        /// The message text of each JavaScript dialog the page opened, in order; Receive has
        /// already accepted every one of them.
        /// </summary>
        public readonly ConcurrentQueue<string> Alerts = new ConcurrentQueue<string>();

        public Browser()
        {
            // With --remote-debugging-port=0, Chromium picks a free port and writes it as the
            // first line of DevToolsActivePort in the profile directory, which is read below.
            _chromium = Process.Start(new ProcessStartInfo("chromium", "--headless --no-sandbox --disable-gpu --disable-quic --no-first-run " +
                "--disable-background-networking --disable-component-update --disable-sync --window-size=1000,800 " +
                $"--user-data-dir={_profile} --remote-debugging-port=0 about:blank") { RedirectStandardError = true, RedirectStandardOutput = true });
            // Standard error is drained into an empty handler so that its redirected pipe cannot
            // fill up and stall Chromium.
            _chromium.ErrorDataReceived += (s, e) => { };
            _chromium.BeginErrorReadLine();
            string portFile = Path.Combine(_profile, "DevToolsActivePort");
            // Waits up to 300 × 100 ms = 30 s; if the file still does not exist, ReadAllLines
            // throws FileNotFoundException.
            for (int i = 0; i < 300 && !File.Exists(portFile); i++) Thread.Sleep(100);
            string port = File.ReadAllLines(portFile)[0];
            using var http = new HttpClient();
            string pageSocket = null;
            // Polls the target list up to 100 times, 100 ms apart, until a target of type page
            // appears. If none appears, pageSocket stays null and new Uri throws.
            for (int i = 0; i < 100 && pageSocket == null; i++)
            {
                foreach (JsonElement target in JsonDocument.Parse(http.GetStringAsync($"http://127.0.0.1:{port}/json/list").Result).RootElement.EnumerateArray())
                    if (target.GetProperty("type").GetString() == "page") pageSocket = target.GetProperty("webSocketDebuggerUrl").GetString();
                if (pageSocket == null) Thread.Sleep(100);
            }
            _socket.ConnectAsync(new Uri(pageSocket), CancellationToken.None).Wait();
            // The receive loop must be running before the first Send, because it delivers that
            // reply. Page.enable is needed for Chromium to send Page.javascriptDialogOpening
            // events.
            _ = Task.Run(Receive);
            Send("Page.enable").Wait();
        }

        public async Task<JsonElement> Send(string method, object parameters = null)
        {
            // Ids start at 1 and stay unique across threads.
            int id = Interlocked.Increment(ref _nextId);
            // Continuations run asynchronously, so the code awaiting a reply does not run on, and
            // hold up, the receive loop that completed it.
            var answer = new TaskCompletionSource<JsonElement>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The entry is registered before sending, so a reply that comes back quickly always
            // finds it.
            _pending[id] = answer;
            // params is a C# keyword, hence @params. A null argument becomes an empty object, e.g.
            // {"id":1,"method":"Page.enable","params":{}}.
            byte[] message = JsonSerializer.SerializeToUtf8Bytes(new { id, method, @params = parameters ?? new { } });
            await _sending.WaitAsync();
            try { await _socket.SendAsync(message, WebSocketMessageType.Text, true, CancellationToken.None); }
            finally { _sending.Release(); }
            // A reply later than 60 s makes this throw TimeoutException; an error reply surfaces
            // here as the InvalidOperationException that Receive set.
            return await answer.Task.WaitAsync(TimeSpan.FromSeconds(60));
        }

        private async Task Receive()
        {
            // A message larger than the 1 MiB buffer arrives in several parts, which are collected
            // in message until EndOfMessage.
            var buffer = new byte[1 << 20];
            var message = new MemoryStream();
            while (_socket.State == WebSocketState.Open)
            {
                WebSocketReceiveResult part;
                try { part = await _socket.ReceiveAsync(buffer, CancellationToken.None); }
                catch (WebSocketException) { return; }
                message.Write(buffer, 0, part.Count);
                if (!part.EndOfMessage) continue;
                JsonElement root = JsonDocument.Parse(message.ToArray()).RootElement;
                message.SetLength(0);
                // A message whose id is pending is a reply; anything else is an event, and only
                // dialog openings are handled.
                if (root.TryGetProperty("id", out JsonElement id) && _pending.TryRemove(id.GetInt32(), out var answer))
                {
                    if (root.TryGetProperty("error", out JsonElement error)) answer.SetException(new InvalidOperationException(error.ToString()));
                    else answer.SetResult(root.GetProperty("result"));
                }
                else if (root.GetProperty("method").GetString() == "Page.javascriptDialogOpening")
                {
                    Alerts.Enqueue(root.GetProperty("params").GetProperty("message").GetString());
                    // Not awaited: this loop is what delivers the reply to this command, so
                    // awaiting it here would block until Send's 60 s timeout.
                    _ = Send("Page.handleJavaScriptDialog", new { accept = true });
                }
            }
        }

        /// <summary>Opens the page and waits until its behaviours are created.</summary>
        public async Task Open(string url)
        {
            // The reply to Page.navigate does not wait for the page to finish loading, hence the
            // WaitFor that follows.
            await Send("Page.navigate", new { url });
            // The result of WaitFor is not checked, so Open also returns once its 20 s timeout
            // passes.
            await WaitFor("document.readyState == 'complete' && window.Sys && Sys.Application.get_isInitialized()");
        }

        public async Task<JsonElement> Eval(string expression)
        {
            // returnByValue makes arrays and objects come back as JSON values, which Mouse relies
            // on for its coordinate pair.
            JsonElement result = await Send("Runtime.evaluate", new { expression, returnByValue = true });
            if (result.TryGetProperty("exceptionDetails", out JsonElement error)) throw new InvalidOperationException(error.ToString());
            // A script that throws yields exceptionDetails, which is turned into an
            // InvalidOperationException. A result without a value, such as undefined, gives
            // default, whose ValueKind is Undefined.
            return result.GetProperty("result").TryGetProperty("value", out JsonElement value) ? value : default;
        }

        public async Task<string> Text(string expression)
        {
            JsonElement value = await Eval(expression);
            // Strings are unwrapped; anything else is returned as its JSON text, e.g. the number 0
            // gives "0" and true gives "true".
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }

        /// <summary>Polls a script expression until it is true; false after the timeout.</summary>
        public async Task<bool> WaitFor(string condition, int milliseconds = 20000)
        {
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < milliseconds)
            {
                // Evaluation errors, e.g. a $get on an element that does not exist yet, are
                // swallowed and retried every 50 ms. Only the JSON value true counts, so a truthy
                // 1 does not.
                try { if ((await Eval(condition)).ValueKind == JsonValueKind.True) return true; }
                catch (InvalidOperationException) { }
                await Task.Delay(50);
            }
            return false;
        }

        /// <summary>Moves the mouse to the middle of the element, or clicks it there.</summary>
        public async Task Mouse(string selector, bool click = false)
        {
            // The selector is placed inside single quotes, so it must not contain one. The centre
            // comes from getBoundingClientRect in viewport CSS pixels, which are the coordinates
            // Input.dispatchMouseEvent takes.
            JsonElement box = await Eval($"(r => [r.left + r.width / 2, r.top + r.height / 2])(document.querySelector('{selector}').getBoundingClientRect())");
            double x = box[0].GetDouble(), y = box[1].GetDouble();
            await Send("Input.dispatchMouseEvent", new { type = "mouseMoved", x, y });
            if (!click) return;
            // A click is a press and a release at the same point, sent after the move.
            await Send("Input.dispatchMouseEvent", new { type = "mousePressed", x, y, button = "left", clickCount = 1 });
            await Send("Input.dispatchMouseEvent", new { type = "mouseReleased", x, y, button = "left", clickCount = 1 });
        }

        /// <summary>Presses a key: a character is typed, a named key (e.g. "Insert", 45) is only pressed.</summary>
        public async Task Key(string key, int keyCode = 0)
        {
            // A one-character key has text and is typed through keyDown. A longer name such as
            // "Insert" has no text and is sent as rawKeyDown, which only presses it.
            string text = key.Length == 1 ? key : "";
            // Without a keyCode, the upper-cased first character is used as the virtual key code,
            // e.g. "a" gives 65. For "Insert" that would be 73 ('I'), so named keys need their own
            // code, here 45.
            int code = keyCode != 0 ? keyCode : char.ToUpperInvariant(key[0]);
            await Send("Input.dispatchKeyEvent", new { type = text.Length > 0 ? "keyDown" : "rawKeyDown", key, text, windowsVirtualKeyCode = code });
            await Send("Input.dispatchKeyEvent", new { type = "keyUp", key, windowsVirtualKeyCode = code });
        }

        public async Task Type(string text)
        {
            foreach (char c in text) await Key(c.ToString());
        }

        public void Dispose()
        {
            _socket.Dispose();
            if (!_chromium.HasExited)
            {
                // Kill(true) ends the whole process tree, including Chromium's child processes. It
                // then waits up to 10 s so the profile is no longer in use when it is deleted.
                _chromium.Kill(true);
                _chromium.WaitForExit(10000);
            }
            // An IOException, e.g. from a file still held open, leaves the profile directory in
            // place instead of failing the test.
            try { Directory.Delete(_profile, true); } catch (IOException) { }
        }
    }
}
