// Stand-in for CefSharp, the Chromium browser engine, which the package registry here does not
// serve. It holds only the members that PalettePlayer calls; it fetches and draws no page. Swap it
// for the real CefSharp.Wpf package for a page to show.
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CefSharp
{
    public class CefSettings
    {
        public string CachePath { get; set; }
    }

    public static class Cef
    {
        public static bool Initialize(CefSettings settings)
        {
            return true;
        }
    }

    public class DownloadItem
    {
        public bool IsComplete { get; set; }
    }

    public interface IDownloadHandler
    {
        bool OnBeforeDownload(DownloadItem downloadItem, out string downloadPath, out bool showDialog);

        bool OnDownloadUpdated(DownloadItem downloadItem);
    }

    public class FrameLoadStartEventArgs : EventArgs
    {
        public FrameLoadStartEventArgs(string url)
        {
            this.Url = url;
        }

        public string Url { get; private set; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(string url)
        {
            this.Url = url;
        }

        public string Url { get; private set; }
    }
}

namespace CefSharp.Wpf
{
    /// <summary>
    /// Loading an address sets Address and raises FrameLoadStart, then FrameLoadEnd. The Address
    /// set before the control is shown loads when the control is loaded into its window.
    /// </summary>
    public class ChromiumWebBrowser : Control
    {
        private readonly List<string> history = new List<string>();
        private int position = -1;

        public ChromiumWebBrowser()
        {
            this.Loaded += delegate
            {
                if (this.history.Count == 0 && this.Address != null)
                    Load(this.Address);
            };
        }

        public string Address { get; set; }

        public IDownloadHandler DownloadHandler { get; set; }

        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public void Load(string url)
        {
            // A new address drops the entries that Back had stepped over.
            this.history.RemoveRange(this.position + 1, this.history.Count - this.position - 1);
            this.history.Add(url);
            this.position++;
            Navigate(url);
        }

        public void Back()
        {
            if (this.position > 0)
                Navigate(this.history[--this.position]);
        }

        public void Forward()
        {
            if (this.position < this.history.Count - 1)
                Navigate(this.history[++this.position]);
        }

        private void Navigate(string url)
        {
            this.Address = url;
            if (FrameLoadStart != null)
                FrameLoadStart(this, new FrameLoadStartEventArgs(url));
            if (FrameLoadEnd != null)
                FrameLoadEnd(this, new FrameLoadEndEventArgs(url));
        }
    }
}
