/*
 * Sends command bytes to a HID device as feature reports and reads the reply back as feature
 * reports. The constructor reads the device's feature report length once from its capabilities.
 * IssueCommand then packs the command, with an LRC byte after the data, into one, two or three
 * reports of that length. It waits, polls for the first reply report and collects reply bytes
 * across further reports until an end marker appears. A null or closed handle makes IssueCommand
 * return null without touching the device.
 */
namespace GalreLor
{
    using Microsoft.Win32.SafeHandles;
    using Microsoft.PointOfService;
    using System.Collections.Generic;
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;

    internal class HidCommands
    {
        /// <summary>
        /// Feature Report Byte Length.
        /// </summary>
        private int FeatureReportByteLength;

        /// <summary>
        /// HID device file handle.
        /// </summary>
        private SafeFileHandle HidHandle;

        public HidCommands(SafeFileHandle hidHandle)
        {
            this.HidHandle = hidHandle;

            IntPtr pPreparsedData = IntPtr.Zero;

            try
            {
                NativeMethods.HidD_GetPreparsedData(HidHandle, ref pPreparsedData);

                NativeMethods.HIDP_CAPS caps = new NativeMethods.HIDP_CAPS();

                // A negative status means the capabilities could not be read, and that status is
                // carried in the exception.
                int result = NativeMethods.HidP_GetCaps(pPreparsedData, ref caps);
                if (result < 0)
                {
                    throw new PosControlException(Strings.IDS_ERROR_READING_DEVICE_CAPS, ErrorCode.Extended, result);
                }

                FeatureReportByteLength = caps.FeatureReportByteLength;
            }
            finally
            {
                // The preparsed data is only needed for reading the capabilities, so it is
                // released here even when the exception above is thrown.
                if (pPreparsedData != IntPtr.Zero)
                {
                    NativeMethods.HidD_FreePreparsedData(pPreparsedData);
                }
            }
        }

        public byte[] IssueCommand(params byte[] data)
        {
            if (HidHandle == null || HidHandle.IsClosed)
            {
                return null;
            }

            byte[] command = new byte[FeatureReportByteLength];

            byte success;
            // The single-report path is taken when the data plus its LRC fit after byte 0: with a
            // length of 9, five data bytes go to indexes 1 to 5, the LRC to index 6, and indexes 7
            // and 8 stay zero.
            if (data.Length < FeatureReportByteLength - 1)
            {
                Array.Copy(data, 0, command, 1, data.Length);
                command[data.Length + 1] = PosHelper.GetLRC(data, data.Length);

                success = NativeMethods.HidD_SetFeature(HidHandle, command, FeatureReportByteLength);
            }
            else
            {
                // A 22-byte command is split 8, 8 and 6 over three reports, and its LRC over all
                // 22 bytes follows the last six bytes at index 7.
                if (data.Length == 22)
                {
                    byte[] commandTmp1 = new byte[FeatureReportByteLength];
                    Array.Copy(data, 0, commandTmp1, 1, 8);
                    success = NativeMethods.HidD_SetFeature(HidHandle, commandTmp1, FeatureReportByteLength);

                    byte[] commandTmp2 = new byte[FeatureReportByteLength];
                    Array.Copy(data, 8, commandTmp2, 1, 8);
                    // Because the send results are combined with a bitwise AND, a single failed
                    // send leaves success at zero and causes the exception below.
                    success &= NativeMethods.HidD_SetFeature(HidHandle, commandTmp2, FeatureReportByteLength);

                    byte[] commandTmp3 = new byte[FeatureReportByteLength];
                    Array.Copy(data, 16, commandTmp3, 1, 6);
                    commandTmp3[7] = PosHelper.GetLRC(data, data.Length);
                    success &= NativeMethods.HidD_SetFeature(HidHandle, commandTmp3, FeatureReportByteLength);
                }
                else
                {
                    byte[] commandTmp1 = new byte[FeatureReportByteLength];
                    Array.Copy(data, 0, commandTmp1, 1, 8);
                    success = NativeMethods.HidD_SetFeature(HidHandle, commandTmp1, FeatureReportByteLength);

                    byte[] commandTmp2 = new byte[FeatureReportByteLength];
                    // The remaining bytes go at index 1: for 12 bytes of data, four bytes fill
                    // indexes 1 to 4 and the LRC lands at index 12 - 7 = 5.
                    Array.Copy(data, 8, commandTmp2, 1, data.Length - 8);
                    commandTmp2[data.Length - 7] = PosHelper.GetLRC(data, data.Length);
                    success &= NativeMethods.HidD_SetFeature(HidHandle, commandTmp2, FeatureReportByteLength);
                }
            }

            if (success == 0)
            {
                throw new PosControlException(Strings.IDS_FAILED_TO_SEND_COMMAND_TO_DEVICE, ErrorCode.Failure);
            }

            // Gives the device time to prepare its reply before the first read.
            Thread.Sleep(400);

            byte[] feature = new byte[256];
            List<byte> ret = new List<byte>(100);

            // Up to three reads, 300 ms apart; if all three fail, success is still not 1 and the
            // method throws below.
            for (int i = 0; i < 3; i++)
            {
                success = NativeMethods.HidD_GetFeature(HidHandle, feature, feature.Length);
                if (success == 1)
                {
                    break;
                }

                Thread.Sleep(300);
            }

            if (success == 1)
            {
                // Byte 2 equal to 0x02 marks the start of a reply; any other value makes the
                // method return null.
                switch (feature[2])
                {
                    case 0x02:
                        {
                            // The rest of the first report from index 3 is taken whole, including
                            // any padding, without looking for the end marker.
                            byte[] tmp = new byte[FeatureReportByteLength - 3];
                            Array.Copy(feature, 3, tmp, 0, tmp.Length);

                            ret.AddRange(tmp);

                            success = NativeMethods.HidD_GetFeature(HidHandle, feature, feature.Length);

                            // If a read fails before the end marker is found, the loop ends, the
                            // switch breaks and the method throws.
                            while (success == 1)
                            {
                                // Scanning starts at 1 to skip byte 0. A 0x03 followed two
                                // positions later by 0x00 ends the reply, and that 0x03 is not
                                // added. Any other 0x03 is kept as data.
                                for (int i = 1; i < FeatureReportByteLength; i++)
                                {
                                    if (feature[i] == 0x03)
                                    {
                                        if (feature[i + 2] == 0x00)
                                        {
                                            return ret.ToArray();
                                        }
                                    }

                                    ret.Add(feature[i]);
                                }

                                success = NativeMethods.HidD_GetFeature(HidHandle, feature, feature.Length);
                            }
                        }

                        break;

                    default:
                        {
                            return null;
                        }
                }
            }

            throw new PosControlException(Strings.IDS_FAILED_TO_READ_COMMAND_RESULT, ErrorCode.Failure);
        }

        private class NativeMethods
        {
            private NativeMethods()
            {
            }

            [DllImport("hid.dll", SetLastError = true)]
            internal static extern byte HidD_FreePreparsedData(IntPtr pPHIDP_PREPARSED_DATA);

            [DllImport("hid.dll", SetLastError = true)]
            internal static extern byte HidD_GetFeature(SafeFileHandle HidDeviceObject, byte[] ReportBuffer, Int32 ReportBufferLength);

            [DllImport("hid.dll", SetLastError = true)]
            internal static extern byte HidD_GetPreparsedData(SafeFileHandle hObject, ref IntPtr pPHIDP_PREPARSED_DATA);

            [DllImport("hid.dll", SetLastError = true)]
            internal static extern byte HidD_SetFeature(SafeFileHandle HidDeviceObject, byte[] ReportBuffer, Int32 ReportBufferLength);

            [DllImport("hid.dll", SetLastError = true, EntryPoint = "HidP_GetCaps")]
            internal static extern int HidP_GetCaps(IntPtr pPHIDP_PREPARSED_DATA, ref HIDP_CAPS myPHIDP_CAPS);

            /// <summary>
            /// The fields mirror the native HIDP_CAPS layout in order. The 17 reserved values keep
            /// the count fields that follow at their native offsets.
            /// </summary>
            internal struct HIDP_CAPS
            {
                public ushort Usage;
                public ushort UsagePage;
                public ushort InputReportByteLength;
                public ushort OutputReportByteLength;
                public ushort FeatureReportByteLength;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
                public ushort[] Reserved;

                public ushort NumberLinkCollectionNodes;
                public ushort NumberInputButtonCaps;
                public ushort NumberInputValueCaps;
                public ushort NumberInputDataIndices;
                public ushort NumberOutputButtonCaps;
                public ushort NumberOutputValueCaps;
                public ushort NumberOutputDataIndices;
                public ushort NumberFeatureButtonCaps;
                public ushort NumberFeatureValueCaps;
                public ushort NumberFeatureDataIndices;
            }
        }
    }
}
