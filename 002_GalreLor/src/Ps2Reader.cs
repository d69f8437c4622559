/*
 * Drives a reader attached through PS2Conn.dll, whose native calls HookSDK declares. Ps2Reader is
 * a thin disposable front that hands each call on to a private Ps2Thread. Ps2Thread opens the
 * device, sends setup frames through KBCommand, and starts a background loop when a frame sent
 * through its sendCommand has certain trailing bytes, or when the reply to it has a nonzero byte
 * 100. That loop polls HookSDK.Read and passes each reply longer than ten bytes to the caller's
 * DataReadCallback. Both callbacks are held through WeakDelegate, and exceptions raised on the
 * loop reach ThreadExceptionEvent.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;

using System.Threading;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Microsoft.PointOfService;

namespace GalreLor
{
    /// <summary>
    /// Ps2Reader is an interface for a PS2 device.
    /// It wraps PS2Conn.DLL.
    /// </summary>
    internal class Ps2Reader : IDisposable
    {
        /// <summary>
        /// Signature of ThreadExceptionEvent: sender is this Ps2Reader and e is the exception that
        /// ended the read loop.
        /// </summary>
        public delegate void  ThreadExceptionEventHandler(object sender, Exception e);

        #region private fields

        /// <summary>
        /// Set by Dispose; after that OpenDevice throws ObjectDisposedException and CloseDevice
        /// does nothing.
        /// </summary>
        bool disposed = false;

        /// <summary>
        /// Holds the session state and the read thread; Dispose sets it to null.
        /// </summary>
        private Ps2Thread hThread;
        #endregion

        #region public events
        /// <summary>
        /// Raised on the background read thread, not on the thread that opened the device, so
        /// handlers that touch UI must marshal back themselves.
        /// </summary>
        public event ThreadExceptionEventHandler ThreadExceptionEvent;
        #endregion

        /// <summary>
        /// Building the reader opens nothing; the native session starts in OpenDevice, and the read
        /// loop starts only later, from sendCommand.
        /// </summary>
        public Ps2Reader(string deviceName, string devicePath, DataReadCallback callback)
        {
            if (callback == null)
            {
                // Without this, the finalizer would run Dispose(false) on an instance whose
                // hThread was never set, and CloseDevice would call StopReading on null.
                GC.SuppressFinalize(this);
                throw new ArgumentNullException("callback");
            }

            // The exception callback is this instance's OnThreadException, which routes read-loop
            // failures to ThreadExceptionEvent.
            this.hThread = new Ps2Thread(deviceName, devicePath, callback, new ThreadExceptionCallback(OnThreadException));
        }

        /// <summary>
        /// With no subscribers, the exception is only logged by the read loop.
        /// </summary>
        private void OnThreadException(Exception e)
        {
            if (ThreadExceptionEvent != null)
            {
                this.ThreadExceptionEvent(this, e);
            }
        }

        ~Ps2Reader()
        {
            // Finalizer Called by GC
            // Simply call Dispose(false) that wouldn't free managed reousrces
            Dispose(false);
        }

        /// <summary>
        /// Standalone probe that does not use hThread: it opens "PS2", asks for the version and
        /// closes again. It returns true only when Open returned 1 and Get_MSR_Version produced a
        /// string.
        /// </summary>
        public bool OpenFindDevice()
        {
            string strversion = null;
            int result = HookSDK.Open("PS2");
            if (result == 1)
            {
                KBCommand objcmd = new KBCommand();
                strversion = objcmd.Get_MSR_Version();
            }

            if (strversion != null)
            {
                // Close runs on both paths, including when Open did not return 1.
                HookSDK.Close();
                return true;
            }
            else
            {
                HookSDK.Close();
                return false;
            }
        }

        /// <summary>
        /// Returns the reader's version text, or null when setup failed. Flag picks the setup path
        /// in StartReading. No read thread exists yet when this returns.
        /// </summary>
        public string OpenDevice(bool Flag)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("Ps2Reader");
            }
            return this.hThread.StartReading(Flag);
        }

        /// <summary>
        /// Returns false without touching the device unless a session is open.
        /// </summary>
        public bool SetDecodeRaw(bool Flag)
        {
            return this.hThread.SetDecodeRaw(Flag);
        }
        /// <summary>
        /// Can be called more than once; the native Close runs only while the session is marked
        /// open.
        /// </summary>
        public void CloseDevice()
        {
            if (this.disposed == false)
            {
                this.hThread.StopReading();
            }
        }

        /// <summary>
        /// The reply is always a 256-byte buffer. Depending on the frame and the reply, this call
        /// may also start the background read loop.
        /// </summary>
        public byte[] sendCommand(byte[] cmd)
        {
            return this.hThread.sendCommand(cmd);
        }

        /* dispose pattern - called by programmer to free all allocated resources */
        protected virtual void Dispose(bool disposing)
        {
            // The disposing flag is not consulted, so the finalizer path also stops reading and
            // closes the native session.
            if (this.disposed == false)
            {
                this.CloseDevice();
                this.hThread = null;
            }
            this.disposed = true;
        }

        /* public Dispose call required by interface IDisposable */
        public void Dispose()
        {
            // Dispose(true) already closed the session, so the finalizer has nothing left to do
            // and is suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Owns the native session and the read thread. syncRoot serialises opening, closing and
        /// the decode-mode command.
        /// </summary>
        private class Ps2Thread
        {
            /// <summary>
            /// Only set and reset here; the read loop stops on F_Read rather than on this event.
            /// </summary>
            private ManualResetEvent ThreadTerminating;
            /// <summary>
            /// Signalled by the read thread on entry. sendCommand waits up to 30 seconds for it.
            /// </summary>
            private ManualResetEvent ThreadStarted;

            private string devicename;
            private string devicepath;

            /// <summary>
            /// Weak references, so if the callback's target is collected, the read loop sees null
            /// and ends.
            /// </summary>
            private WeakDelegate wdcallback;
            private WeakDelegate wdexcallback;

            private Thread ReadThread;
            /// <summary>
            /// Managed id of the most recent read thread. StopReading compares it with the current
            /// thread to tell whether it was called from inside the loop.
            /// </summary>
            private int threadId;

            /// <summary>
            /// True only after Open returned 1 and the chosen mode command reported success. It
            /// gates the native Close.
            /// </summary>
            private bool isOpen = false;
            /// <summary>
            /// Loop condition for ThreadMethod: set true before each thread start and cleared by
            /// StopReading.
            /// </summary>
            private bool F_Read = false;
            private int count = 0;

            private KBCommand kbCommand = new KBCommand();
            private object syncRoot = new object();


            public Ps2Thread(string deviceName, string devicePath, DataReadCallback callback, ThreadExceptionCallback exceptionCallback)
            {
                this.devicename = deviceName;
                this.devicepath = devicePath;
                this.wdcallback = new WeakDelegate(callback);
                this.wdexcallback = new WeakDelegate(exceptionCallback);
                this.ThreadStarted = new ManualResetEvent(false);
                this.ThreadTerminating = new ManualResetEvent(false);
            }

            /// <summary>
            /// Signals ThreadStarted before any I/O so the waiting sendCommand can return. It then
            /// does one discarded read and loops on long reads until F_Read is cleared, the
            /// callback is gone, or an exception ends the thread.
            /// </summary>
            public void ThreadMethod()
            {
                this.threadId = Thread.CurrentThread.ManagedThreadId;
                try
                {
                    if (this.ThreadStarted != null)
                    {
                        ThreadStarted.Set();
                    }
                    byte[] dataBytes = new byte[1024];

                    // The data and count from this first read are discarded; only reads inside the
                    // loop reach the callback.
                    HookSDK.Read(dataBytes, dataBytes.Length, (long)1000);

                    while (this.F_Read == true)
                    {
                        int ret = 0;
                        // A fresh array each pass means the callback can keep the buffer it was
                        // given without the next read overwriting it.
                        dataBytes = new byte[1024];
                        // The timeout is 864 * 100000 = 86,400,000, in the same units as the 1000
                        // used for command reads.
                        ret = HookSDK.Read(dataBytes, dataBytes.Length, (long)(864 * 100000));
                        // Counts of ten or less, zero and negative values included, are dropped
                        // and the loop reads again.
                        if (ret > 10)
                        {
                            DataReadCallback callback = this.wdcallback.Target as DataReadCallback;
                            if (callback == null)
                            {
                                // Ends the thread without clearing F_Read; a later StopReading
                                // still closes the session.
                                break;
                            }
                            callback(dataBytes);
                            callback = null;
                            continue;
                        }
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    // After logging, the error is passed to the weakly held exception callback,
                    // and the thread then exits.
                    Logger.Error(this.devicename, Strings.IDS_HID_READ_THREAD_EXCEPTION, ex);

                    if (ex is IOException)
                    {
                        lock (this.syncRoot)
                        {
                        }
                    }
                    ThreadExceptionCallback callback = this.wdexcallback.Target as ThreadExceptionCallback;
                    if (callback != null)
                    {
                        callback(ex);
                    }
                    callback = null;
                }
            }


            /// <summary>
            /// First closes any earlier session, then opens under syncRoot and sends a first frame.
            /// It reads the version, sets format type 0 and applies the mode chosen by Flag. Any
            /// failure is logged, turned into StopReading, and returned as null.
            /// </summary>
            public String StartReading(bool Flag)
            {
                string strversion = null;
                try
                {
                    // Clears F_Read and closes a previous session so that Open does not run on top
                    // of one already open.
                    this.StopReading();
                    lock (this.syncRoot)
                    {
                        int ret = -1;
                        ret = HookSDK.Open("PS2");
                        if (ret == 1)
                        {
                            this.isOpen = true;
                        }
                        else
                        {
                            this.isOpen = false;
                        }
                        if (this.isOpen == true)
                        {
                            Thread.Sleep(500);

                            byte[] bytes = new byte[7];
                            bytes[0] = 2;
                            bytes[1] = 0x53; // 'S'
                            bytes[2] = 0x85;
                            bytes[3] = 1;
                            bytes[4] = 0x31; // '1'
                            bytes[5] = 3;
                            bytes[6] = 0xe7;
                            kbCommand.sendCommand(bytes);

                            Thread.Sleep(500); 

                            strversion = kbCommand.Get_MSR_Version();
                            // Format type 0 is set here; sendCommand later switches to 2 when
                            // certain replies arrive.
                            HookSDK.KBFormatType(0);

                                if (Flag)
                                {
                                    // Set_AltMode returns true without device I/O, so on this path
                                    // isOpen depends on Set_PosState alone.
                                    if (kbCommand.Set_PosState(true, "1.85") && kbCommand.Set_AltMode(true))
                                    {
                                        this.isOpen = true;
                                    }
                                    else
                                    {
                                        this.isOpen = false;
                                    }

                                    Thread.Sleep(300);
                                    
                                }

                                if (!Flag)
                                {
                                    // This goes through KBCommand directly, so it never starts the
                                    // read loop, even though its frame matches the trigger in
                                    // sendCommand.
                                    if (kbCommand.Set_DecodeRaw(false) )
                                    {
                                        this.isOpen = true;
                                    }
                                    else
                                    {
                                        this.isOpen = false;
                                    }
                                }
                        }

                        // This frame is sent whether or not Open succeeded, and its reply is
                        // discarded.
                        byte[] bytes1 = new byte[6];
                        bytes1[0] = 2;
                        bytes1[1] = 0x4d;
                        bytes1[2] = 0x01;
                        bytes1[3] = 0x30;
                        bytes1[4] = 0x03;
                        bytes1[5] = 0x7d;
                        kbCommand.sendCommand(bytes1);

                        // Read right after the native calls; the Win32Exception below carries this
                        // code.
                        int errorCode = Marshal.GetLastWin32Error();
                        
                        if (!this.isOpen)
                        {
                            Logger.Error(this.devicename, string.Format(CultureInfo.InvariantCulture, Strings.IDS_ERROR_OPENING_DEVICEPATH, this.devicepath));
                            // Thrown inside the try, so it is caught below; callers of OpenDevice
                            // only see null.
                            throw new Win32Exception(errorCode);
                        }
                    }

                    Logger.Info(this.devicename, "Ps2Thread - thread started successfully.");
                }
                catch (Exception e)
                {
                    Logger.Error(this.devicename, Strings.IDS_ERROR_OPENING_DEVICE, e);
                    StopReading();
                    strversion = null;
                }

                // Null when Open or a mode command failed, or the reader gave no version reply.
                return strversion;
            }

            public bool SetDecodeRaw(bool Flag)
            {
                lock (this.syncRoot)
                {
                    if (this.isOpen)
                    {
                        // Holding syncRoot keeps this exchange from overlapping Open or Close in
                        // StartReading and StopReading.
                        return this.kbCommand.Set_DecodeRaw(Flag);
                    }
                }
                return false;
            }


            /// <summary>
            /// Takes no lock and does not check isOpen. The 256-byte reply from KBCommand is large
            /// enough for the fixed indices read below.
            /// </summary>
            public byte[] sendCommand(byte[] cmd)
            {
                byte[] rdata = kbCommand.sendCommand(cmd);
                // Only when byte 4 of the command is 0x2D and byte 4 of the reply is 0x33 or 0x34
                // does the format type switch to 2.
                if (cmd[4] == 0x2D)
                {
                    if (rdata[4] == 0x33 || rdata[4] == 0x34)
                    {
                        HookSDK.KBFormatType(2);
                    }
                }

                // A six-byte command ending in 0x7C or 0x7F, or a seven-byte one ending in 0x7E or
                // 0x7F, starts a new read thread, unless one still runs and would race it for the
                // data.
                if ((cmd.Length == 6 && (cmd[5] == 0x7C || cmd[5] == 0x7F)) ||
                    (cmd.Length == 7 && (cmd[6] == 0x7E || cmd[6] == 0x7F)))
                {
                    if (this.ReadThread != null && this.ReadThread.IsAlive)
                    {
                        return rdata;
                    }

                    // Events are reset and F_Read is set before Start; otherwise the new loop
                    // could exit at once.
                    this.ThreadTerminating.Reset();
                    this.ThreadStarted.Reset();
                    F_Read = true;

                    this.ReadThread = new Thread(new ThreadStart(this.ThreadMethod));
                    this.ReadThread.Name = "Ps2Thread: " + devicename;
                    this.ReadThread.IsBackground = true;
                    this.ReadThread.Start();

                    // On timeout the caller gets PosControlException, though the command itself
                    // was already sent.
                    if (!this.ThreadStarted.WaitOne(30 * 1000, false))
                    {
                        throw new PosControlException(Strings.IDS_ERROR_THREAD_FAILED_TO_START, ErrorCode.Failure);
                    }
                }
                else if (rdata[100] != 0)
                {
                    // This branch is reached only when the frame did not match the trigger and
                    // byte 100 of the reply is nonzero. Here the format check reads reply byte 3
                    // instead of byte 4, and the thread then starts as in the branch above.
                    if (rdata[3] == 0x33 ||rdata[3] == 0x34)
                    {
                        HookSDK.KBFormatType(2);
                    }

                    if (this.ReadThread != null && this.ReadThread.IsAlive)
                    {
                        return rdata;
                    }

                    this.ThreadTerminating.Reset();
                    this.ThreadStarted.Reset();
                    F_Read = true;

                    this.ReadThread = new Thread(new ThreadStart(this.ThreadMethod));
                    this.ReadThread.Name = "Ps2Thread: " + devicename;
                    this.ReadThread.IsBackground = true;
                    this.ReadThread.Start();

                    if (!this.ThreadStarted.WaitOne(30 * 1000, false))
                    {
                        throw new PosControlException(Strings.IDS_ERROR_THREAD_FAILED_TO_START, ErrorCode.Failure);
                    }
                }
                return rdata;
            }

            /// <summary>
            /// WaitCallback overload used when StopReading is queued to the thread pool; state is
            /// ignored.
            /// </summary>
            private void StopReading(object state)
            {
                this.StopReading();
            }

            /// <summary>
            /// Clearing F_Read comes first so the loop stops after its current Read returns.
            /// </summary>
            public void StopReading()
            {
                F_Read = false;

                if (Thread.CurrentThread.ManagedThreadId == threadId)
                {
                    // The StopReading method is called from within this thread and can cause the thread
                    // to stop before finishing the exit processing. This was causing older Windows CE PDA's to 
                    // hang. To ensure this doesn't happen queue the request as a work item that will be 
                    // executed after this thread has exited.
                    if (this.ReadThread != null)
                    {
                        this.ThreadTerminating.Set();
                        // The re-queued call runs on a pool thread, whose id differs from
                        // threadId, so it takes the else branch and closes the session there.
                        ThreadPool.QueueUserWorkItem(new WaitCallback(StopReading));
                        return;
                    }
                }
                else
                {
                    // The code below is gauranteed to be executed on a thread other than m_thread, so the
                    // following code should be safe.
                    if (this.ReadThread != null)
                    {
                        this.ThreadTerminating.Set();
                        // The old thread is not joined; it can stay blocked in its current Read
                        // until that returns and it sees F_Read false.
                        this.ReadThread = null;
                    }

                    lock (this.syncRoot)
                    {
                        if (this.isOpen)
                        {
                            HookSDK.Close();
                            this.isOpen = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Each exchange writes a fixed or caller-given frame while DoLockPS2KB(true) is held, then
        /// usually reads the reply into a 256-byte buffer. The class keeps no state, so separate
        /// instances behave the same.
        /// </summary>
        public class KBCommand
        {
            /// <summary>
            /// Writes the six-byte frame chosen by Flag. It returns true only when all six bytes
            /// were written and the reply's first byte is 0x06 or 0xFA.
            /// </summary>
            public bool Set_DecodeRaw(bool Flag)
            {
                byte[] rDataBuf = new byte[256];
                byte[] bytes0 = { 0x02, 0x4D, 0x01, 0x31, 0x03, 0x7C };
                byte[] bytes1 = { 0x02, 0x4D, 0x01, 0x32, 0x03, 0x7F };


                if (Flag)
                {
                    HookSDK.DoLockPS2KB(true);
                    int count = HookSDK.Write(bytes0, 6, 1000);
                    if (count == 6)
                    {
                        count = HookSDK.Read(rDataBuf, 256, 1000);

                        HookSDK.DoLockPS2KB(false);

                        // The read count is not checked. If nothing arrived, rDataBuf[0] is still
                        // 0 and the result is false.
                        if (rDataBuf[0] == 0x06 || rDataBuf[0] == 0xFA)
                            return true;
                        else
                            return false;
                    }
                }
                else
                {
                    HookSDK.DoLockPS2KB(true);
                    int count = HookSDK.Write(bytes1, 6, 1000);
                    if (count == 6)
                    {
                        count = HookSDK.Read(rDataBuf, 256, 1000);

                        HookSDK.DoLockPS2KB(false);

                        if (rDataBuf[0] == 0x06 || rDataBuf[0] == 0xFA)
                            return true;
                        else
                            return false;
                    }
                }

                // Reached only when the write took fewer than six bytes.
                HookSDK.DoLockPS2KB(false);
                return false;
            }

            /// <summary>
            /// Sends a five-byte query, then makes up to five attempts: each sleeps 200 ms and
            /// reads, stopping at the first positive count. When count exceeds 4, the text is bytes
            /// 1 through count-3, trimmed; otherwise the result is null.
            /// </summary>
            public String Get_MSR_Version()
            {
                string ver = null;
                byte[] bytes = new byte[256];
                byte[] bytes1 = { 0x02, 0x52, 0x22, 0x03, 0x71 };

                HookSDK.DoLockPS2KB(true);
                int count = HookSDK.Write(bytes1, 5, 500);
                if (count == 5)
                {

                    // if PS2 MSR version isn't a returned one while looping five times, PS2 isn't supported
                    for (int i = 0; i < 5; i++)
                    {
                        // Yes, for accuracy and stable, delay should be required due to its race condition
                        Thread.Sleep(200);

                        count = HookSDK.Read(bytes, 256, 1000);
                        if (count > 0)
                        {
                            break;
                        }
                    }
                    HookSDK.DoLockPS2KB(false);
                    if (count > 4)
                    {
                        // Example: count 10 gives j from 1 to 7, seven characters, so the first
                        // byte and the last two are dropped.
                        for (int j = 1; j < (count - 2); j++)
                        {
                            ver = ver + (char)bytes[j];
                        }
                        // count > 4 guarantees at least two characters (count 5 gives j = 1 and
                        // 2), so ver is not null here.
                        ver = ver.Trim();
                        return ver;
                    }
                    else
                    {
                        return ver;
                    }
                }
                HookSDK.DoLockPS2KB(false);
                return ver;
            }


            /// <summary>
            /// Returns true once the frame chosen by flag is written in full; no reply is read.
            /// </summary>
            public bool Set_PosState(bool flag, string strVer)
            {
                byte[] bytes0 = { 0x02, 0x4D, 0x01, 0x31, 0x03, 0x7C };
                byte[] bytes1 = { 0x02, 0x4D, 0x01, 0x30, 0x03, 0x7D };

                if (flag)
                {
                    HookSDK.DoLockPS2KB(true);
                    int count = HookSDK.Write(bytes0, 6, 1000);
                    if (count == 6)
                    {
                        return true;
                    }
                }
                else
                {
                    HookSDK.DoLockPS2KB(true);
                    int count = HookSDK.Write(bytes1, 6, 1000);
                    if (count == 6)
                    {
                        return true;
                    }
                }
                return false;
            }


            /// <summary>
            /// Reports success without any device I/O.
            /// </summary>
            public bool Set_AltMode(bool flag)
            {
                return true;
            }


            /// <summary>
            /// Always returns a 256-byte buffer. It stays all zero when the write was short or
            /// nothing was read, so callers cannot tell failure from an empty reply.
            /// </summary>
            public byte[] sendCommand(byte[] cmd)
            {
                byte[] rdata = new byte[256];

                HookSDK.DoLockPS2KB(true);
                int count = HookSDK.Write(cmd, cmd.Length, 1000);
                if (count == cmd.Length)
                {
                    count = HookSDK.Read(rdata, rdata.Length, 1000);
                    HookSDK.DoLockPS2KB(false);
                    return rdata;
                }

                HookSDK.DoLockPS2KB(false);
                return rdata;
            }

        }

        /// <summary>
        /// Static holder for the native imports. The private constructor stops instances from being
        /// created.
        /// </summary>
        public class HookSDK
        {
            #region System.Runtime.InteropServices.DllImport

            /// <summary>
            /// Callers treat a return of 1 as success. This is the only import that sets
            /// SetLastError.
            /// </summary>
            [DllImport("PS2Conn.dll", SetLastError = true)]
            internal static extern int Open(string pszName);

            [DllImport("PS2Conn.dll")]
            internal static extern void Close();


            /// <summary>
            /// Returns the count compared against the thresholds in ThreadMethod and
            /// Get_MSR_Version.
            /// </summary>
            [DllImport("PS2Conn.dll")]
            internal static extern int Read(byte[] pBuf, int iLim, long lTimeout);

            [DllImport("PS2Conn.dll")]
            internal static extern int Write(byte[] pbuf, int iLen, long lTimeout);

            [DllImport("PS2Conn.dll")]
            internal static extern int Interrupt(int iOP);


            [DllImport("PS2Conn.dll")]
            internal static extern bool CheckName(System.Text.StringBuilder pszName);

            /// <summary>
            /// Every exchange in KBCommand opens with true and, on most paths, ends with false.
            /// </summary>
            [DllImport("PS2Conn.dll")]
            internal static extern int DoLockPS2KB(bool iIsLock);

            [DllImport("PS2Conn.dll")]
            internal static extern void KBFormatType(int iType);
            #endregion

            private HookSDK()
            {
            }
        }
    }

}
