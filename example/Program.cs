/*
 * Runs three jobs in order. Each command-line argument goes to an SDK CallBack handler as a
 * RETURN_CODE. Then a PS/2 reader is opened and prints swipes until Enter is pressed. Last, the
 * reader in HID mode named by HID_DEVICE is asked for its version. Swipes and read-thread failures
 * arrive on the reader's own thread through OnSwipe and ThreadExceptionEvent, while the main
 * thread waits in Console.ReadLine.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using GalreLor;
using GardaTia;
using Microsoft.PointOfService;

namespace CardReader.Example
{
    /// <summary>
    /// The caller's part for each job: SDK events with their RETURN_CODE, the PS/2 reader and the
    /// reader in HID mode.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // Makes the GalreLor Logger lines, which go through Trace, appear on the console.
            Trace.Listeners.Add(new ConsoleTraceListener());

            // Each number given stands for the RETURN_CODE of an SDK event.
            CallBack callBack = OnSdkEvent;
            foreach (string arg in args)
            {
                // "0x0C08" and "3080" both give 3080. Text that is not a number throws
                // FormatException, which nothing catches, so the program ends before any reader is
                // opened.
                int code = arg.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                    ? int.Parse(arg.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                    : int.Parse(arg, CultureInfo.InvariantCulture);
                // The handler reads only the code, so the other arguments are defaults and nulls.
                callBack(default(IDT_DEVICE_Types), default(DeviceState), null, null, null, (RETURN_CODE)code);
            }

            using (Ps2Reader reader = new Ps2Reader("PS2", "PS2", OnSwipe))
            {
                // Subscribed before the device is opened, so a failure of the first read thread is
                // already printed.
                reader.ThreadExceptionEvent += (sender, e) => Console.WriteLine("PS/2 read thread failed: " + e.Message);
                if (reader.OpenFindDevice())
                {
                    Console.WriteLine("PS/2 reader version: " + reader.OpenDevice(true));
                    Console.WriteLine("Raw decoding on: " + reader.SetDecodeRaw(true));
                    // This is the frame the tests use to start swipe reading, and they expect 0x06
                    // in reply[0] for it.
                    byte[] reply = reader.sendCommand(new byte[] { 0x02, 0x4D, 0x01, 0x31, 0x03, 0x7C });
                    Console.WriteLine("Swipe reader started (reply {0:X2}); swipe cards, then press Enter.", reply[0]);
                    Console.ReadLine();
                    // Closed before the using block disposes the reader; the tests show that a
                    // closed reader delivers no further swipes.
                    reader.CloseDevice();
                }
                else
                {
                    Console.WriteLine("No PS/2 reader attached.");
                }
            }

            string hidDevice = Environment.GetEnvironmentVariable("HID_DEVICE");
            if (string.IsNullOrEmpty(hidDevice))
            {
                Console.WriteLine("HID_DEVICE names no reader in HID mode.");
                return;
            }
            // FileShare.ReadWrite lets the device stay open through other handles while this one
            // reads it.
            using (FileStream device = new FileStream(hidDevice, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                try
                {
                    byte[] version = new HidCommands(device.SafeFileHandle).IssueCommand(0x02, 0x52, 0x22, 0x03);
                    // IssueCommand returns null when no answer data comes back, and throws
                    // PosControlException when the result can't be read.
                    Console.WriteLine("HID reader version: " + (version == null ? "(no data)" : Encoding.ASCII.GetString(version)));
                }
                catch (PosControlException e)
                {
                    Console.WriteLine("HID reader failed: " + e.Message);
                }
            }
        }

        private static void OnSdkEvent(IDT_DEVICE_Types sender, DeviceState state, byte[] data, IDTTransactionData card, EMV_Callback emvCallback, RETURN_CODE transactionResultCode)
        {
            Console.WriteLine("SDK event: {0} (0x{1:X4})", transactionResultCode, (int)transactionResultCode);
        }

        private static void OnSwipe(byte[] data)
        {
            // Trailing zero bytes are dropped, so a buffer padded past the card text prints only
            // the text.
            Console.WriteLine("Swipe: " + Encoding.ASCII.GetString(data).TrimEnd('\0'));
        }
    }
}
