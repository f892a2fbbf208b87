/*
 * Holds the outcome of a purchase: a message text and a float amount.
 */
using System;

namespace EvneTix.ChannelSDK.Common
{
    public class PurchaseResultEventArgs : EventArgs
    {
        public string Message { get; set; }

        public float Amount { get; set; }
    }
}
