/*
 * Carries the string a native ad callback passed, such as an error reason.
 */
using System;

namespace EvneTix.ChannelAds.Common
{
    public class AdCallbackEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
