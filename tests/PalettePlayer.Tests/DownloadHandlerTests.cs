/*
 * Checks that OnBeforeDownload on a DownloadHandler accepts a new DownloadItem, sets an empty
 * download path and asks for the save dialog.
 */
using CefSharp;
using PalettePlayer;
using Xunit;

namespace PalettePlayer.Tests
{
    public class DownloadHandlerTests
    {
        [Fact]
        public void BeforeDownloadLeavesTheSaveLocationToTheUser()
        {
            IDownloadHandler handler = new DownloadHandler();
            string downloadPath;
            bool showDialog;

            Assert.True(handler.OnBeforeDownload(new DownloadItem(), out downloadPath, out showDialog));
            // An empty path together with showDialog true lets the user choose the save location.
            Assert.Equal("", downloadPath);
            Assert.True(showDialog);
        }
    }
}
