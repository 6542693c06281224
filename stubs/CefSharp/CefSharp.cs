// Stand-in for CefSharp and CefSharp.WinForms (Chromium embedded in WinForms), which no registry here serves.
// Only the members the launcher uses. The browser loads its address by HTTP GET on a worker thread and raises
// AddressChanged, TitleChanged, FrameLoadEnd and LoadingStateChanged on the UI thread; it shows address and title as text.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace CefSharp
{
    public enum LogSeverity { Default, Disable = 99 }
    public enum CefMenuCommand { NotFound = -1 }
    [Flags] public enum CefEventFlags { None = 0 }
    public enum CefFocusSource { FocusSourceNavigation, FocusSourceSystem }
    [Flags] public enum DragOperationsMask : uint { None = 0 }

    public class CefSettings
    {
        public LogSeverity LogSeverity { get; set; }
        public string AcceptLanguageList { get; set; }
        public bool WindowlessRenderingEnabled { get; set; }
        public List<string> CefCommandLineArgs { get; } = new List<string>();
        public void SetOffScreenRenderingBestPerformanceArgs() { CefCommandLineArgs.Add("disable-gpu-compositing"); }
    }

    public static class Cef
    {
        public static bool IsInitialized { get; private set; }
        public static bool Initialize(CefSettings settings)
        {
            if (IsInitialized) throw new Exception("CEF can only be initialized once per process.");
            return IsInitialized = true;
        }
    }

    public interface IWebBrowser { string Address { get; } void Load(string url); }
    public interface IBrowser { void StopLoad(); }
    public interface IFrame { void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1); }
    public interface IContextMenuParams { }
    public interface IMenuModel { bool Clear(); }
    public interface IRunContextMenuCallback : IDisposable { }
    public interface IDragData { }
    public interface IBeforeDownloadCallback : IDisposable { bool IsDisposed { get; } void Continue(string downloadPath, bool showDialog); }
    public interface IDownloadItemCallback : IDisposable { }
    public class DownloadItem { public string SuggestedFileName { get; set; } }
    public struct DraggableRegion
    {
        public int X, Y, Width, Height; public bool Draggable;
    }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);
        bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);
        void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame);
        bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
    }
    public interface IFocusHandler
    {
        void OnGotFocus(IWebBrowser chromiumWebBrowser, IBrowser browser);
        bool OnSetFocus(IWebBrowser chromiumWebBrowser, IBrowser browser, CefFocusSource source);
        void OnTakeFocus(IWebBrowser chromiumWebBrowser, IBrowser browser, bool next);
    }
    public interface IDownloadHandler
    {
        void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
        void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }
    public interface IDragHandler
    {
        bool OnDragEnter(IWebBrowser chromiumWebBrowser, IBrowser browser, IDragData dragData, DragOperationsMask mask);
        void OnDraggableRegionsChanged(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IList<DraggableRegion> regions);
    }

    public class AddressChangedEventArgs : EventArgs
    {
        public AddressChangedEventArgs(IBrowser browser, string address) { Browser = browser; Address = address; }
        public IBrowser Browser { get; }
        public string Address { get; }
    }
    public class TitleChangedEventArgs : EventArgs
    {
        public TitleChangedEventArgs(string title) { Title = title; }
        public string Title { get; }
    }
    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IBrowser browser, IFrame frame, int httpStatusCode) { Browser = browser; Frame = frame; HttpStatusCode = httpStatusCode; }
        public IBrowser Browser { get; }
        public IFrame Frame { get; }
        public int HttpStatusCode { get; }
    }
    public class LoadingStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// canGoBack and canGoForward are ignored here; CefSharp exposes them as CanGoBack and
        /// CanGoForward.
        /// </summary>
        public LoadingStateChangedEventArgs(IBrowser browser, bool canGoBack, bool canGoForward, bool isLoading) { Browser = browser; IsLoading = isLoading; }
        public IBrowser Browser { get; }
        public bool IsLoading { get; }
    }
    public class ConsoleMessageEventArgs : EventArgs
    {
        public ConsoleMessageEventArgs(IBrowser browser, string message, string source, int line) { Browser = browser; Message = message; Source = source; Line = line; }
        public IBrowser Browser { get; }
        public string Message { get; }
        public string Source { get; }
        public int Line { get; }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser, IBrowser, IFrame, IContextMenuParams, IMenuModel
    {
        private volatile bool isLoading, stopped;
        private int loads;
        private string title = "";

        public ChromiumWebBrowser(string address) { Address = address; }

        public string Address { get; private set; }
        public bool IsLoading => isLoading;
        /// <summary>Every script the launcher gave the page, in order.</summary>
        public List<string> Scripts { get; } = new List<string>();
        public IContextMenuHandler MenuHandler { get; set; }
        public IFocusHandler FocusHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public IDragHandler DragHandler { get; set; }

        public event EventHandler<AddressChangedEventArgs> AddressChanged;
        public event EventHandler<TitleChangedEventArgs> TitleChanged;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;
        public event EventHandler IsBrowserInitializedChanged;

        /// <summary>
        /// Returns the control itself as the frame, where CefSharp gives a separate frame object.
        /// </summary>
        public IFrame GetMainFrame() => this;
        /// <summary>
        /// Only sets a flag that drops the pending load's later events except AddressChanged; the
        /// request still runs to its end, unlike CefSharp, which stops the navigation.
        /// </summary>
        public void StopLoad() { stopped = true; }

        public void Load(string url)
        {
            Address = url;
            if (IsHandleCreated) Start(url);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Raise(() => IsBrowserInitializedChanged?.Invoke(this, EventArgs.Empty));
            Start(Address);
        }

        private void Start(string url)
        {
            int load = Interlocked.Increment(ref loads);
            isLoading = true;
            stopped = false;
            new Thread(() =>
            {
                int status;
                string html = "";
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(url);
                    using (var response = (HttpWebResponse)request.GetResponse())
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        status = (int)response.StatusCode;
                        html = reader.ReadToEnd();
                    }
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse r) { using (r) status = (int)r.StatusCode; }
                catch (Exception) { status = 0; }
                if (load == loads) isLoading = false;
                var m = Regex.Match(html, "<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                Raise(() =>
                {
                    AddressChanged?.Invoke(this, new AddressChangedEventArgs(this, url));
                    if (stopped || load != loads) return;
                    if (m.Success) { title = WebUtility.HtmlDecode(m.Groups[1].Value); TitleChanged?.Invoke(this, new TitleChangedEventArgs(title)); }
                    FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(this, this, status));
                    LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(this, false, false, false));
                    Invalidate();
                });
            }) { IsBackground = true }.Start();
        }

        /// <summary>What a page script's console.log(message) would raise.</summary>
        public void RaiseConsoleMessage(string message)
        {
            Raise(() => ConsoleMessage?.Invoke(this, new ConsoleMessageEventArgs(this, message, Address, 1)));
        }

        /// <summary>
        /// Nothing runs: the code is only appended to Scripts under a lock, while CefSharp executes
        /// it in the frame; scriptUrl and startLine are ignored.
        /// </summary>
        public void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1)
        {
            lock (Scripts) Scripts.Add(code);
        }

        // Runs on the UI thread; an exception in a handler is printed, as Chromium's own console would.
        private void Raise(Action action)
        {
            if (IsDisposed || !IsHandleCreated) return;
            BeginInvoke((Action)(() =>
            {
                try { action(); }
                catch (Exception ex) { Console.Error.WriteLine("CefSharp stand-in: " + ex); }
            }));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right || MenuHandler == null) return;
            menuItems = 1;
            MenuHandler.OnBeforeContextMenu(this, this, this, this, this);
            // Shows a single Reload item where CefSharp shows the model's menu, and RunContextMenu
            // gets a null callback here rather than a live one.
            if (!MenuHandler.RunContextMenu(this, this, this, this, this, null) && menuItems > 0)
                new ContextMenu(new[] { new MenuItem("Reload", (s, a) => Load(Address)) }).Show(this, e.Location);
            MenuHandler.OnContextMenuDismissed(this, this, this);
        }

        private int menuItems;
        bool IMenuModel.Clear() { menuItems = 0; return true; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Draws the title and address as text, where CefSharp renders the page.
            e.Graphics.DrawString(title + "\n" + Address, Font, Brushes.White, 8, 64);
        }
    }
}
