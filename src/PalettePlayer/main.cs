/*
 * Starts an embedded Chromium browser on a fixed page and keeps an offline cache under the user's
 * Documents folder. MainFormModel.initial copies a seed cache into that folder on first run and
 * probes connectivity through CheckNetWork. When online it clears the cache, and in every case it
 * then creates the browser and hands it out through GetBrowserEvent. Status text goes through the
 * static MessageHandler.Message, whose setter pushes each value to subscribers, and finished page
 * loads clear it. DownloadHandler lets the user choose a save location and announces finished
 * downloads.
 */
using System;
using PalettePlayerForXP_WPF;
using PalettePlayer;
using CefSharp;
using CefSharp.Wpf;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows.Input;

namespace PalettePlayer
{ 

    public delegate void DlgGetObject(object obj);


    public class CheckNetWork
    {


        /// <summary>
        /// Hosts that pingCheck pings in order; every one must answer for the network to count as
        /// up.
        /// </summary>
        static public string[] checkUrlArr = new string[] { "www.baidu.com", "www.bing.com", "www.sina.com", "www.csdn.com","www.163.com" };

        const int INTERNET_CONNECTION_MODEM = 1;
        const int INTERNET_CONNECTION_LAN = 2;

        [System.Runtime.InteropServices.DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        /// <summary>
        /// Returns true only when the OS reports a modem or LAN connection and every host in urlArr
        /// then answers a ping. The local check runs first, so no pings are sent when it fails, and
        /// the failure count from pingCheck goes no further.
        /// </summary>
        public static bool CheckInternetStatus(string[] urlArr)
        {
            int errCount  = 0;

            if (!localConnectionStatus())
                return false;

            if (!pingCheck(urlArr, out errCount))
                return false;

   
            return true;
        }

        private static bool localConnectionStatus() 
        { 
            int dwFlag = 0;
            // A false return from the Win32 call means no connection, whatever the flags hold.
            if (!InternetGetConnectedState(ref dwFlag, 0))
                return false;
            
            // dwFlag is a bit set: a value of 2 has the LAN bit and returns true below, while a
            // value with neither bit 1 nor bit 2 set yields false.
            if ((dwFlag & INTERNET_CONNECTION_MODEM) != 0)
                return true;
            
            if ((dwFlag & INTERNET_CONNECTION_LAN) != 0)
                return true;
            
            return false;
            
            
        }

        /// <summary>
        /// Pings each host once with Ping.Send's default timeout, so the call blocks for up to one
        /// timeout per unreachable host. A non-success reply makes the result false and raises
        /// errCount, but the loop goes on: 5 hosts with 2 timeouts give false and 2. An exception,
        /// such as a name that cannot be resolved, ends the loop and sets errCount to the number of
        /// hosts.
        /// </summary>
        private static bool pingCheck(string[] urlArr, out int errCount)
        {
            bool ret = true;
            errCount = 0;

            Ping pingSender = new Ping();
           
            try
            {
                PingReply reply;
                for (int i = 0; i < urlArr.Length; i++)
                {
                    reply = pingSender.Send(urlArr[i]);
                   
                    if (reply.Status != IPStatus.Success)
                    {
                        ret = false;
                        errCount++;
                    }
                }
            }
            catch
            {
                ret = false;
                errCount = urlArr.Length;
            }

            // Reached on both paths, since the catch takes every exception.
            pingSender.Dispose();
            return ret;
        }


    }
}


namespace PalettePlayerForXP_WPF
{
    public class ChromeBrowser : ChromiumWebBrowser
    {
        public ChromeBrowser() : base()
        {
            
        }


        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            
            string s = e.Text;
            for (int i = 0; i < s.Length; i++) {
                char c = s[i];
            }


            // Forwarding the event keeps typed text reaching the page.
            base.OnPreviewTextInput(e);
        }

    }
}


namespace PalettePlayer
{

    /// <summary>
    /// 主窗体Model
    /// </summary>
    public class MainFormModel
    {

        /// <summary>
        /// Cache root under the user's Documents folder. initial derives the parent folder by
        /// cutting at the last "\\", so CopyDirectory's copy lands back in this "cache" folder.
        /// </summary>
        private string cachePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar +  "网络画板" + Path.DirectorySeparatorChar + "cache";

        /// <summary>
        /// Seed cache, resolved against the current working directory rather than the program's
        /// folder.
        /// </summary>
        private string srcDir = Environment.CurrentDirectory + Path.DirectorySeparatorChar + "cache";
        private string defaultUrl = "https://www.sketchboard.example/svg.html";
        private ChromiumWebBrowser chromeBrowser;
        private string currentUrl;

     
        

        public MainFormModel()
        {
            

        }

        /// <summary>
        /// The order matters: seeding only happens when the cache folder did not exist, the
        /// connectivity probe then decides whether to empty it, and the browser is created last
        /// even when offline with an empty cache. When online, the just-seeded copy is cleared at
        /// once. Exceptions become a status message instead of leaving the method.
        /// </summary>
        public void initial()
        {
           
            try
            {
                if (!Directory.Exists(cachePath))
                {
                    Directory.CreateDirectory(cachePath);
                    // destdir is the cache's parent; CopyDirectory appends the source's last
                    // segment, "cache", so the files land in cachePath itself.
                    CopyDirectory(srcDir, cachePath.Substring(0, cachePath.LastIndexOf("\\")));
                }

                 bool connected = CheckNetWork.CheckInternetStatus(CheckNetWork.checkUrlArr);
                if (connected)
                {
                    MessageHandler.Message = "正在清除缓存，请耐心等待....";
                    if (!deleteFiles(cachePath))
                    {
                        MessageHandler.Message = "删除文件错误.";
                    }
                }
                else if (Directory.GetDirectories(cachePath).Length == 0)
                {
                    // Only subfolders count here, so a cache holding loose files alone still gets
                    // this warning.
                    MessageHandler.Message = "无法加载网页.";
                }
                if (connected || Directory.GetDirectories(cachePath).Length > 0)
                {
                    MessageHandler.Message = "正在加载网页...";
                }
                initialBrowser(defaultUrl);
               

            }
            catch (Exception e)
            {
                MessageHandler.Message = "出错了..." + e.Message;
            }

        }

        private void initialBrowser(string url)
        {


            // The browser created next uses the cache path given to Cef.Initialize here, so this
            // call must come first.
            Cef.Initialize(new CefSettings() { CachePath = cachePath });
            chromeBrowser = new ChromeBrowser();
            chromeBrowser.Address = url;
            chromeBrowser.FrameLoadStart += ChromeBrowser_FrameLoadStart;
            chromeBrowser.FrameLoadEnd += ChromeBrowser_FrameLoadEnd;
            chromeBrowser.PreviewTextInput += ChromeBrowser_PreviewTextInput;
            chromeBrowser.DownloadHandler = new DownloadHandler();

            // Raised synchronously, so subscribers must attach before initial runs or the control
            // is never placed in a window.
            onGetBrowserEvent(chromeBrowser);

        }


        /// <summary>
        /// Empties path but keeps the folder itself, and a missing folder counts as success. Files
        /// go first, then each subfolder recursively; the first failure returns false and leaves
        /// the rest in place.
        /// </summary>
        private bool deleteFiles(string path)
        {

            try
            {
                if (Directory.Exists(path))
                {
                    string[] dirs = Directory.GetDirectories(path);
                    string[] filesArr = Directory.GetFiles(path);

                    foreach (string fileName in filesArr)
                    {
                        File.Delete(fileName);
                    }
                    foreach (string dir in dirs)
                    {
                        Directory.Delete(dir, true);
                    }
                  
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies srcdir into destdir\&lt;last segment of srcdir&gt;, splitting paths on "\\" only.
        /// Example: srcdir "C:\\app\\cache" with destdir "D:\\网络画板" gives destDirName
        /// "D:\\网络画板\\cache". A subfolder "C:\\app\\cache\\img" is created as "...\\cache\\img" and
        /// filled by the recursive call, which appends "img" to its destdir. An error, such as
        /// File.Copy meeting an existing file, stops the current folder level; outer levels carry
        /// on.
        /// </summary>
        private void CopyDirectory(String srcdir, String destdir)
        {
            try
            {

                string srcDirName = srcdir.Substring(srcdir.LastIndexOf("\\") + 1);
                string destDirName = destdir + "\\" + srcDirName;
                // Avoids a doubled separator when destdir already ends in "\\".
                if (destdir.LastIndexOf("\\") == destdir.Length - 1)
                {
                    destDirName = destdir + srcDirName;
                }

                string[] fileArr = Directory.GetFileSystemEntries(srcdir);
                foreach (string entry in fileArr)
                {
                    if (Directory.Exists(entry))
                    {
                        string destDir = destDirName + "\\" + entry.Substring(entry.LastIndexOf("\\") + 1);
                        if (!Directory.Exists(destDir))
                        {
                            Directory.CreateDirectory(destDir);
                        }

                        CopyDirectory(entry, destDirName);

                    }
                    else 
                    {
                        string srcFileName = entry.Substring(entry.LastIndexOf("\\") + 1);

                        srcFileName = destDirName + "\\" + srcFileName;

                        // Top-level files need this, because no caller creates destDirName for
                        // them.
                        if (!Directory.Exists(destDirName))
                        {
                            Directory.CreateDirectory(destDirName);
                        }


                        File.Copy(entry, srcFileName);
                    }
                }
            }
            catch
            {
                MessageHandler.Message = "缓存错误.";
            }
        }
      

        public void Back() {

            // The navigation helpers do nothing until initial has created the browser.
            if (this.chromeBrowser == null)
                return;

            this.chromeBrowser.Back();
        }

        public void Forward() {
            if (this.chromeBrowser == null)
                return;

            this.chromeBrowser.Forward();
        }

        public void Refresh() {
            // Reloads the URL recorded at the last frame load end, not the browser's Address, and
            // does nothing before any frame has finished.
            if (this.chromeBrowser == null || this.currentUrl == null)
                return;
            this.chromeBrowser.Load(currentUrl);
        }

        public void loadUrl(string url)
        {
            if (this.chromeBrowser == null)
                return;
            this.chromeBrowser.Load(url);
        }


        private void ChromeBrowser_FrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            
            // Reports each frame's URL as its load starts, child frames included.
            onLoadHtmlAddressEvent(e.Url);
        }

        private void ChromeBrowser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            // Null clears the window's status text.
            MessageHandler.Message = null;
            onLoadHtmlAddressEvent(e.Url);
            // Frames can finish in any order, so this holds the URL of whichever frame finished
            // last.
            this.currentUrl = e.Url;
        }

        private void ChromeBrowser_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
             string s = e.Text;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i]; 
            }
        }

        public event DlgGetObject GetBrowserEvent;
        protected virtual void onGetBrowserEvent(ChromiumWebBrowser browser)
        {
            if (GetBrowserEvent != null)
                GetBrowserEvent(browser );
        }

        public event DlgGetObject LoadHtmlAddressEvent;
        protected virtual void onLoadHtmlAddressEvent(string url )
        {
            if (LoadHtmlAddressEvent != null)
                LoadHtmlAddressEvent(url );
        }
    
   
    }

    public class DownloadHandler : IDownloadHandler
    {
        /// <summary>
        /// An empty path with showDialog true leaves the destination to the user in the save
        /// dialog.
        /// </summary>
        bool IDownloadHandler.OnBeforeDownload(DownloadItem downloadItem, out string downloadPath, out bool showDialog)
        {
            downloadPath = "";
            showDialog = true;
            
            return true;
        }

        bool IDownloadHandler.OnDownloadUpdated(DownloadItem downloadItem)
        {

            
            // This callback repeats during a download; the box appears on calls where the item
            // reports completion.
            if (downloadItem.IsComplete)
            {
                System.Windows.MessageBox.Show("下载完成!", "提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.None, System.Windows.MessageBoxResult.None, System.Windows.MessageBoxOptions.ServiceNotification);

            }

            return false;
        }
    }

    /// <summary>
    /// Status channel shared by the model and the window.
    /// </summary>
    public class MessageHandler
    {

        public static event DlgGetObject PushMessageEvent;
        
        private static string _message;
        public static string Message{ 
            get{ 
                return _message;
            }
            // Every assignment raises PushMessageEvent synchronously on the setter's thread, even
            // when the value is unchanged. Browser load callbacks set it too, so subscribers move
            // work to their own thread, as the window does.
            set {
                _message = value;
                if (PushMessageEvent != null) {
                    PushMessageEvent(_message);
                }
            }
            
        }


    }

}
