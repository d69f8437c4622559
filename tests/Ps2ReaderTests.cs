/*
 * Exercises Ps2Reader through the environment variable PS2CONN_SWIPES. Pointing it at a temp file
 * attaches a reader, pointing it elsewhere detaches it, and each line appended to that file
 * arrives as a swipe. xUnit creates a fresh instance per test, so the constructor sets up the
 * file, the variable and a listener capturing Logger output, and Dispose removes them. Swipes
 * reach OnData on the reader's thread, so the list is locked on both sides, and assertions wait
 * fixed times instead of signalling.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using GalreLor;
using Xunit;

namespace CardReader.Tests
{
    /// <summary>
    /// Ps2Reader on the PS2Conn stand-in, whose reader is attached while PS2CONN_SWIPES names the
    /// card slot file; a line appended to it is a swipe.
    /// </summary>
    public class Ps2ReaderTests : IDisposable
    {
        /// <summary>
        /// Also used by HidCommandsTests, so both readers must report this same version.
        /// </summary>
        internal const string Version = "STAND-IN READER V1.0";
        /// <summary>
        /// Starts swipe reading; its last byte 0x7C is the XOR of the five before it, as
        /// PosHelper.GetLRC computes it.
        /// </summary>
        private static readonly byte[] StartSwipes = { 0x02, 0x4D, 0x01, 0x31, 0x03, 0x7C };

        /// <summary>
        /// GetTempFileName creates the empty file, so a reader counts as attached from the start.
        /// </summary>
        private readonly string slot = Path.GetTempFileName();
        private readonly StringWriter log = new StringWriter();
        private readonly TextWriterTraceListener listener;
        private readonly List<string> swipes = new List<string>();

        public Ps2ReaderTests()
        {
            // Set before any reader is made, since the variable decides whether one is attached.
            Environment.SetEnvironmentVariable("PS2CONN_SWIPES", this.slot);
            this.listener = new TextWriterTraceListener(this.log);
            Trace.Listeners.Add(this.listener);
        }

        public void Dispose()
        {
            // Trace.Listeners is process-wide, so a listener left behind would keep collecting the
            // log lines of later tests.
            Trace.Listeners.Remove(this.listener);
            File.Delete(this.slot);
        }

        private void OnData(byte[] data)
        {
            lock (this.swipes)
            {
                this.swipes.Add(Encoding.ASCII.GetString(data).TrimEnd('\0'));
            }
        }

        private void Detach()
        {
            // Points at a file the tests never create, so the reader counts as detached.
            Environment.SetEnvironmentVariable("PS2CONN_SWIPES", this.slot + ".none");
        }

        /// <summary>Swipes after the read thread's first read, which is discarded.</summary>
        private void Swipe(string card)
        {
            // The 1200 ms pause lets the read thread finish its first read, which is discarded, so
            // the line appended next is the one delivered.
            Thread.Sleep(1200);
            File.AppendAllText(this.slot, card + "\n");
        }

        private int SwipesAfter(int milliseconds)
        {
            // Fixed wait, then the count is read under the same lock OnData takes.
            Thread.Sleep(milliseconds);
            lock (this.swipes)
            {
                return this.swipes.Count;
            }
        }

        [Fact]
        public void OpenFindDevice_finds_an_attached_reader_only()
        {
            using (Ps2Reader reader = new Ps2Reader("PS2", "PS2", this.OnData))
            {
                // The same reader is checked twice, so OpenFindDevice must look for the device
                // again on each call.
                Assert.True(reader.OpenFindDevice());
                this.Detach();
                Assert.False(reader.OpenFindDevice());
            }
        }

        [Fact]
        public void OpenDevice_returns_the_version_and_the_reader_stays_open()
        {
            using (Ps2Reader reader = new Ps2Reader("PS2", "PS2", this.OnData))
            {
                Assert.Equal(Version, reader.OpenDevice(true));
                // A second open of an already open reader must still return the version.
                Assert.Equal(Version, reader.OpenDevice(false));
                Assert.True(reader.SetDecodeRaw(true));
            }
        }

        [Fact]
        public void OpenDevice_without_a_reader_logs_and_returns_null()
        {
            this.Detach();
            using (Ps2Reader reader = new Ps2Reader("PS2", "PS2", this.OnData))
            {
                Assert.Null(reader.OpenDevice(true));
                Assert.Contains(Strings.IDS_ERROR_OPENING_DEVICE, this.log.ToString());
                // Because opening failed, the reader must refuse raw decoding.
                Assert.False(reader.SetDecodeRaw(true));
            }
        }

        [Fact]
        public void SetDecodeRaw_is_acknowledged_by_an_open_reader_only()
        {
            using (Ps2Reader reader = new Ps2Reader("PS2", "PS2", this.OnData))
            {
                // Before OpenDevice the reader is not open, so the call must return false.
                Assert.False(reader.SetDecodeRaw(true));
                reader.OpenDevice(true);
                Assert.True(reader.SetDecodeRaw(true));
                Assert.True(reader.SetDecodeRaw(false));
            }
        }

        [Fact]
        public void SendCommand_returns_the_readers_answer()
        {
            using (Ps2Reader reader = new Ps2Reader("PS2", "PS2", this.OnData))
            {
                reader.OpenDevice(true);
                byte[] answer = reader.sendCommand(new byte[] { 0x02, 0x52, 0x22, 0x03, 0x71 });

                // The answer fills a 256-byte buffer, with the version between 0x02 and 0x03. The
                // sent frame's last byte 0x71 is the XOR of the four before it.
                Assert.Equal(256, answer.Length);
                Assert.Equal(0x02, answer[0]);
                Assert.Equal(Version, Encoding.ASCII.GetString(answer, 1, Version.Length));
                Assert.Equal(0x03, answer[Version.Length + 1]);
            }
        }

        /// <summary>
        /// All three frames are answered with 0x06, but only the first two start reading. The third
        /// differs from StartSwipes only in 0x30 for 0x31 and in its last byte, again the XOR of
        /// the bytes before it.
        /// </summary>
        [Theory]
        [InlineData(new byte[] { 0x02, 0x4D, 0x01, 0x31, 0x03, 0x7C }, true)]
        [InlineData(new byte[] { 0x02, 0x53, 0x85, 0x01, 0xA8, 0x03, 0x7E }, true)]
        [InlineData(new byte[] { 0x02, 0x4D, 0x01, 0x30, 0x03, 0x7D }, false)]
        public void SendCommand_starts_the_swipe_reader_for_its_frames_only(byte[] frame, bool starts)
        {
            using (Ps2Reader reader = new Ps2Reader("PS2", "PS2", this.OnData))
            {
                reader.OpenDevice(true);
                Assert.Equal(0x06, reader.sendCommand(frame)[0]);
                this.Swipe("%B4111111111111111^CARD/TEST^3012?");

                Assert.Equal(starts ? 1 : 0, this.SwipesAfter(500));
            }
        }

        [Fact]
        public void Each_swipe_reaches_the_callback_in_order()
        {
            using (Ps2Reader reader = new Ps2Reader("PS2", "PS2", this.OnData))
            {
                reader.OpenDevice(true);
                reader.sendCommand(StartSwipes);
                this.Swipe("%B4111111111111111^CARD/ONE^3012?");
                // Appended at once after the first card; the expected list shows the "short" line
                // is not delivered while the one after it is.
                File.AppendAllText(this.slot, "short\n;5500000000000004=3012?\n");

                Assert.Equal(2, this.SwipesAfter(500));
                // Assert.Equal on sequences compares element by element, so this also checks the
                // order of delivery.
                Assert.Equal(new[] { "%B4111111111111111^CARD/ONE^3012?", ";5500000000000004=3012?" }, this.swipes);
            }
        }

        [Fact]
        public void A_callback_exception_is_logged_and_raised_as_ThreadExceptionEvent()
        {
            Exception thrown = new InvalidOperationException("callback failed");
            Exception raised = null;
            // Every delivery throws, so the read thread ends on the first swipe.
            using (Ps2Reader reader = new Ps2Reader("PS2", "PS2", data => { throw thrown; }))
            {
                reader.ThreadExceptionEvent += (sender, e) => raised = e;
                reader.OpenDevice(true);
                reader.sendCommand(StartSwipes);
                this.Swipe("%B4111111111111111^CARD/TEST^3012?");
                this.SwipesAfter(500);

                // Assert.Same requires the very exception object the callback threw, not a wrapper
                // around it.
                Assert.Same(thrown, raised);
                Assert.Contains(Strings.IDS_HID_READ_THREAD_EXCEPTION, this.log.ToString());
            }
        }

        [Fact]
        public void A_second_start_while_the_swipe_reader_runs_starts_no_other_one()
        {
            // A callback exception ends the read thread that ran it, so only another one reads a
            // second swipe.
            int calls = 0;
            // Interlocked is used because the count is raised on read threads and read here.
            using (Ps2Reader reader = new Ps2Reader("PS2", "PS2", data => { Interlocked.Increment(ref calls); throw new InvalidOperationException(); }))
            {
                reader.OpenDevice(true);
                reader.sendCommand(StartSwipes);
                // A second start while a read thread runs must not start another, or a second
                // thread would read CARD/TWO.
                reader.sendCommand(StartSwipes);
                this.Swipe("%B4111111111111111^CARD/ONE^3012?");
                this.Swipe("%B4111111111111111^CARD/TWO^3012?");
                Thread.Sleep(500);
                // One call means a single thread read CARD/ONE and ended on its exception, leaving
                // CARD/TWO unread.
                Assert.Equal(1, Volatile.Read(ref calls));

                // Once the earlier thread has ended, a new start must start a new thread.
                reader.sendCommand(StartSwipes);
                this.Swipe("%B4111111111111111^CARD/THREE^3012?");
                Thread.Sleep(500);
                Assert.Equal(2, Volatile.Read(ref calls));
            }
        }

        [Fact]
        public void A_closed_reader_delivers_no_swipe_and_a_disposed_one_does_not_open()
        {
            // No using block, because disposal is itself under test below.
            Ps2Reader reader = new Ps2Reader("PS2", "PS2", this.OnData);
            reader.OpenDevice(true);
            reader.sendCommand(StartSwipes);
            this.Swipe("%B4111111111111111^CARD/ONE^3012?");
            Assert.Equal(1, this.SwipesAfter(500));

            reader.CloseDevice();
            this.Swipe("%B4111111111111111^CARD/TWO^3012?");
            // Still one: CloseDevice stops delivery even though the slot file is still attached.
            Assert.Equal(1, this.SwipesAfter(500));

            reader.Dispose();
            Assert.Throws<ObjectDisposedException>(() => reader.OpenDevice(true));
            // A null callback is refused in the constructor.
            Assert.Throws<ArgumentNullException>(() => new Ps2Reader("PS2", "PS2", null));
        }
    }
}
