/*
 * Environment and log-level options for the Adjust SDK; log levels run from Verbose = 1 to
 * Suppress = 7.
 */
using System;

namespace com.adjust.sdk
{
    [Serializable]
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    };

    [Serializable]
    public enum AdjustLogLevel
    {
        Verbose = 1,
        Debug,
        Info,
        Warn,
        Error,
        Assert,
        Suppress
    };
}
