/*
 * Drives HidCommands.IssueCommand over an open file handle and checks the three outcomes a caller
 * must handle. These are answer data, null, and a PosControlException whose message is
 * IDS_FAILED_TO_READ_COMMAND_RESULT. The version test shares its expected string with
 * Ps2ReaderTests, so both readers must answer the version command alike.
 */
using System.IO;
using System.Text;
using GalreLor;
using Microsoft.PointOfService;
using Xunit;

namespace CardReader.Tests
{
    /// <summary>
    /// HidCommands on the hid.dll stand-in, which doesn't read the handle: any open file serves.
    /// </summary>
    public class HidCommandsTests
    {
        private static FileStream OpenDevice()
        {
            // The test assembly's own file is always present and opens read-only;
            // FileShare.ReadWrite lets other tests open it at the same time.
            return new FileStream(typeof(HidCommandsTests).Assembly.Location, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        [Fact]
        public void IssueCommand_returns_the_data_of_the_readers_answer()
        {
            using (FileStream device = OpenDevice())
            {
                byte[] version = new HidCommands(device.SafeFileHandle).IssueCommand(0x02, 0x52, 0x22, 0x03);

                Assert.Equal(Ps2ReaderTests.Version, Encoding.ASCII.GetString(version));
            }
        }

        [Fact]
        public void Frames_longer_than_a_report_arrive_whole_and_a_garbled_one_gets_no_answer()
        {
            using (FileStream device = OpenDevice())
            {
                HidCommands commands = new HidCommands(device.SafeFileHandle);

                // The 14- and 22-byte frames must pass through without an exception; null here
                // means no answer data, not a failure.
                Assert.Null(commands.IssueCommand(0x02, 0x53, 0x41, 0x42, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49, 0x4A, 0x4B, 0x03));
                Assert.Null(commands.IssueCommand(0x02, 0x53, 0x41, 0x42, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49, 0x4A, 0x4B,
                    0x4C, 0x4D, 0x4E, 0x4F, 0x50, 0x51, 0x52, 0x53, 0x03));
                Assert.Null(commands.IssueCommand(0x02, 0x53, 0x41, 0x42, 0x43, 0x44, 0x45, 0x03));
                // A 0x03 inside the frame followed by more bytes makes it garbled, and this must
                // throw rather than return null.
                PosControlException e = Assert.Throws<PosControlException>(() => commands.IssueCommand(0x02, 0x41, 0x03, 0x42, 0x43, 0x03));
                Assert.Equal(Strings.IDS_FAILED_TO_READ_COMMAND_RESULT, e.Message);
            }
        }

        [Fact]
        public void IssueCommand_on_a_closed_handle_returns_null()
        {
            FileStream device = OpenDevice();
            HidCommands commands = new HidCommands(device.SafeFileHandle);
            // Disposing the stream closes the handle that HidCommands already holds, so the call
            // below must return null instead of throwing.
            device.Dispose();

            Assert.Null(commands.IssueCommand(0x02, 0x52, 0x22, 0x03));
        }
    }
}
