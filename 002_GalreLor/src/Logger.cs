/*
 * Formats each line as level, device name and text, with the exception's ToString after " - " when
 * one is given, and passes it to Trace.WriteLine. Nothing shows until a trace listener is
 * registered, as the example's console listener and the tests' string listener do.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace GalreLor
{
    /// <summary>
    /// Writes the drivers' log lines, one a call, through System.Diagnostics.Trace.
    /// </summary>
    internal static class Logger
    {
        public static void Info(string deviceName, string text)
        {
            Write("INFO", deviceName, text, null);
        }

        public static void Error(string deviceName, string text)
        {
            Write("ERROR", deviceName, text, null);
        }

        public static void Error(string deviceName, string text, Exception exception)
        {
            Write("ERROR", deviceName, text, exception);
        }

        private static void Write(string level, string deviceName, string text, Exception exception)
        {
            // InvariantCulture keeps the line the same on every machine culture, so Error("PS2",
            // "open failed") gives "ERROR PS2: open failed".
            string line = string.Format(CultureInfo.InvariantCulture, "{0} {1}: {2}", level, deviceName, text);
            if (exception != null)
            {
                line = line + " - " + exception;
            }
            Trace.WriteLine(line);
        }
    }
}
