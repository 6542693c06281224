/*
 * Callbacks the embedded Chromium browser calls for focus, downloads and the page's draggable
 * regions, plus a hook on the browser control's window messages. DragDropHandler rebuilds
 * draggableRegion from scratch each time the page reports its regions, so a reader of that field
 * sees the latest set or null. ChromeWidgetMessageInterceptor subclasses the control's handle from
 * SetupLoop until that handle is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;

namespace CefGtaLauncher
{
    // Lets the page take the focus whenever it asks.
    public class FocusHandler : IFocusHandler
    {
        public void OnGotFocus(IWebBrowser chromiumWebBrowser, IBrowser browser) { }

        public bool OnSetFocus(IWebBrowser chromiumWebBrowser, IBrowser browser, CefFocusSource source)
        {
            return false;
        }

        public void OnTakeFocus(IWebBrowser chromiumWebBrowser, IBrowser browser, bool next) { }
    }

    // Downloads from the page go where the player chooses in the save dialog.
    public class downloadHandlers : IDownloadHandler
    {
        public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            // The using block disposes the callback right after Continue, so each download is
            // answered once; a callback already disposed is left alone.
            if (!callback.IsDisposed)
            {
                using (callback)
                {
                    // The suggested name is only the dialog's starting value.
                    callback.Continue(downloadItem.SuggestedFileName, true);
                }
            }
        }

        public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback) { }
    }

    // Keeps the page's -webkit-app-region: drag areas, by which the borderless window is moved.
    public class DragDropHandler : IDragHandler
    {
        public Region draggableRegion;

        public bool OnDragEnter(IWebBrowser chromiumWebBrowser, IBrowser browser, IDragData dragData, DragOperationsMask mask)
        {
            return false;
        }

        public void OnDraggableRegionsChanged(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IList<DraggableRegion> regions)
        {
            // Stays null when the page reports no regions, so draggableRegion becomes null rather
            // than an empty region.
            Region region = null;
            foreach (var r in regions)
            {
                // Built in list order: a non-draggable rectangle cuts out of what earlier entries
                // added but cannot affect later ones. Example: draggable (0,0,100×30) then
                // non-draggable (80,0,20×30) leaves an 80-pixel-wide strip.
                region = region ?? new Region(Rectangle.Empty);
                var rect = new Rectangle(r.X, r.Y, r.Width, r.Height);
                if (r.Draggable)
                    region.Union(rect);
                else
                    region.Exclude(rect);
            }
            draggableRegion = region;
        }
    }

    // Hands every window message of the browser's widget to forwardAction, after the widget has handled it.
    public class ChromeWidgetMessageInterceptor : NativeWindow
    {
        private readonly Action<Message> forwardAction;

        /// <summary>
        /// Reading browser.Handle creates the control's window if it has none yet, so AssignHandle
        /// gets a live handle.
        /// </summary>
        private ChromeWidgetMessageInterceptor(Control browser, Action<Message> forwardAction)
        {
            this.forwardAction = forwardAction;
            AssignHandle(browser.Handle);
            // Stops this object from subclassing a window that no longer exists.
            browser.HandleDestroyed += (s, e) => ReleaseHandle();
        }

        public static void SetupLoop(ChromiumWebBrowser browser, Action<Message> forwardAction)
        {
            new ChromeWidgetMessageInterceptor(browser, forwardAction);
        }

        protected override void WndProc(ref Message m)
        {
            // The control handles the message first, so forwardAction sees it after default
            // processing, including any Result that handling set.
            base.WndProc(ref m);
            forwardAction?.Invoke(m);
        }
    }
}
