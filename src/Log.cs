using System.Diagnostics;

namespace UniPie
{
    /// <summary>
    /// The library's log, written through Trace.
    /// </summary>
    internal static class Log
    {
        // Writes the message as an information line.
        public static void i(string message)
        {
            Trace.TraceInformation(message);
        }
    }
}
