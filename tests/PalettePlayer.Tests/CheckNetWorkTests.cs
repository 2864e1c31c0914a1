/*
 * Checks that CheckNetWork.CheckInternetStatus reports online only when every given host answers,
 * and offline when any single host fails.
 */
using PalettePlayer;
using Xunit;

namespace PalettePlayer.Tests
{
    // Hosts on this machine only: the tests never ping CheckNetWork.checkUrlArr.
    public class CheckNetWorkTests
    {
        [Fact]
        public void OnlineWhenEveryHostAnswers()
        {
            Assert.True(CheckNetWork.CheckInternetStatus(new[] { "127.0.0.1", "localhost" }));
        }

        [Fact]
        public void OfflineWhenAHostCannotBeResolved()
        {
            // The reserved .invalid top-level domain never resolves, so this host always fails.
            Assert.False(CheckNetWork.CheckInternetStatus(new[] { "127.0.0.1", "no-such-host.invalid" }));
        }
    }
}
