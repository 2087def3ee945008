/*
 * Checks that a pwChange call from the page, passed to MgExchange, returns its joined text and
 * raises BubbleManager's static event with the argument.
 */
using System;
using SeldaLor.Bubble;
using Xunit;

namespace SeldaLor.Tests
{
    public class BubbleTests
    {
        [Fact]
        public void PageCallsReachTheBubbleEvents()
        {
            var exchanger = new BubbleExchanger(null);
            string pw = null;
            EventHandler<string> handler = (s, e) => pw = e;
            BubbleManager.BubbleIntegralWallFirePwChangeEvents += handler;
            try
            {
                // The expected reply is the command and its argument joined: "pwChange" + "50".
                Assert.Equal("pwChange50", exchanger.MgExchange("pwChange", "50"));
                Assert.Equal("50", pw);
            }
            finally
            {
                // The event is static, so the handler is removed even when an assert fails.
                BubbleManager.BubbleIntegralWallFirePwChangeEvents -= handler;
            }
        }
    }
}
