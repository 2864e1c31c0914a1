/*
 * Checks that every assignment to MessageHandler.Message raises PushMessageEvent, and that each
 * subscriber receives the values in assignment order.
 */
using System.Collections.Generic;
using PalettePlayer;
using Xunit;

namespace PalettePlayer.Tests
{
    public class MessageHandlerTests
    {
        [Fact]
        public void EverySetReachesEachSubscriberInOrder()
        {
            var first = new List<object>();
            var second = new List<object>();
            DlgGetObject toFirst = first.Add;
            DlgGetObject toSecond = second.Add;
            MessageHandler.PushMessageEvent += toFirst;
            MessageHandler.PushMessageEvent += toSecond;
            // The event is static, so the finally block unsubscribes even on failure. Otherwise
            // these lists would keep receiving messages from other tests.
            try
            {
                MessageHandler.Message = "正在加载网页...";
                // Repeating the same value and then assigning null checks that no assignment is
                // skipped.
                MessageHandler.Message = "正在加载网页...";
                MessageHandler.Message = null;
            }
            finally
            {
                MessageHandler.PushMessageEvent -= toFirst;
                MessageHandler.PushMessageEvent -= toSecond;
            }

            var expected = new object[] { "正在加载网页...", "正在加载网页...", null };
            Assert.Equal(expected, first);
            Assert.Equal(expected, second);
            // The getter returns the last value that was set.
            Assert.Null(MessageHandler.Message);
        }
    }
}
