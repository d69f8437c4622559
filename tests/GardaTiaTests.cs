/*
 * Checks the GardaTia callback types without any reader. One test calls a CallBack delegate
 * directly and reads back the RETURN_CODE it was given. The other pins the numeric values of enum
 * members, so renumbering, reordering or inserting a member that shifts a value makes the test
 * fail.
 */
using GardaTia;
using Xunit;

namespace CardReader.Tests
{
    public class GardaTiaTests
    {
        [Fact]
        public void CallBack_handler_receives_the_return_code_of_a_reader_number()
        {
            // Starts at RETURN_CODE_DO_SUCCESS; the lambda overwrites it with whatever code the
            // call passes, through the captured local.
            RETURN_CODE received = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            CallBack callBack = (sender, state, data, card, emvCallback, code) => received = code;

            // Casting an int to an enum accepts any value, even an undefined one. The following
            // assertion therefore also checks that 0x0C08 is the value of RETURN_CODE_P1_TIMEOUT.
            callBack(default(IDT_DEVICE_Types), default(DeviceState), new byte[0], new IDTTransactionData(), new EMV_Callback(), (RETURN_CODE)0x0C08);

            Assert.Equal(RETURN_CODE.RETURN_CODE_P1_TIMEOUT, received);
        }

        [Fact]
        public void Codes_keep_the_values_their_comments_state()
        {
            // Each assertion compares against a literal rather than another member, so moving any
            // member changes the result.
            Assert.Equal(20, (int)RETURN_CODE.RETURN_CODE_RKI_FAILURE);
            Assert.Equal(0x0C08, (int)RETURN_CODE.RETURN_CODE_P1_TIMEOUT);
            Assert.Equal(0x0C0F, (int)RETURN_CODE.RETURN_CODE_P1_COMMAND_NOT_ALLOWED);
            Assert.Equal(0x0D08, (int)RETURN_CODE.RETURN_CODE_P2_TIMEOUT);
            Assert.Equal(0x0D0E, (int)RETURN_CODE.RETURN_CODE_P2_USER_INTERFACE_EVENT);
            Assert.Equal(0x0D1C, (int)RETURN_CODE.RETURN_CODE_P2_APDU_ENCODING_ERROR);
            Assert.Equal(0x0D2A, (int)RETURN_CODE.RETURN_CODE_P2_OTHER_LANGUAGE_NOT_SUPPORTED);
            Assert.Equal(0x0D44, (int)RETURN_CODE.RETURN_CODE_RESERVED);
            Assert.Equal(0x0D4E, (int)RETURN_CODE.RETURN_CODE_P2_KEY_MANAGER_ERROR_4E);
            // The sum is 0x0D90; the expected value is written as base plus offset.
            Assert.Equal(0x0D50 + 0x40, (int)RETURN_CODE.RETURN_CODE_P2_ACCOUNT_DUKPT_KWY_NOT_EXIST);
            // The leading zero changes nothing: 0x09032 is 0x9032.
            Assert.Equal(0x09032, (int)RETURN_CODE.RETURN_CODE_WRONG_PARAMETER);
            Assert.Equal(0x0903A, (int)RETURN_CODE.RETURN_CODE_RETRIES_OVER_LIMIT);
            Assert.Equal(0x08100, (int)RETURN_CODE.RETURN_CODE_TIMEOUT);
            Assert.Equal(0x09045, (int)RETURN_CODE.RETURN_CODE_RESERVED_FOR_FUTURE_USE_);
            Assert.Equal(0x09049, (int)RETURN_CODE.RETURN_CODE_NO_NONCE_GENERATED);
            Assert.Equal(0x0904B, (int)RETURN_CODE.RETURN_CODE_NOT_MAC_DATA);
            Assert.Equal(0x09056, (int)RETURN_CODE.RETURN_CODE_FIRMWARE_DOWNLOAD_FAILED);
            Assert.Equal(0x09062, (int)RETURN_CODE.RETURN_CODE_HARDWARE_PROBLEM);
            Assert.Equal(0x09072, (int)RETURN_CODE.RETURN_CODE_SMART_CARD_NOT_POWERED_UP);
            Assert.Equal(0x0F0D, (int)RETURN_CODE.RETURN_CODE_EMV_TIMEOUT);
            Assert.Equal(0x0F11, (int)RETURN_CODE.RETURN_CODE_EMV_OFFLINE_DECLINED);
            Assert.Equal(0x0F25, (int)RETURN_CODE.RETURN_CODE_EMV_NO_CRL_ENTRY);
            Assert.Equal(0x0FFF, (int)RETURN_CODE.RETURN_CODE_COMMAND_UNAVAILABLE);
            Assert.Equal(0xBBEA, (int)RETURN_CODE.RETURN_CODE_CM100_INVALID_CARD_EXIST);
            Assert.Equal(0xBBEE, (int)RETURN_CODE.RETURN_CODE_CM100_INVALID_COMMAND);
            // The other enums of the surface are pinned the same way, by one member each.
            Assert.Equal(0x10, (int)EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_CLEAR_SCREEN);
            Assert.Equal(7, (int)EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_PIN_DATA);
            Assert.Equal(15, (int)CTLS_APPLICATION.CTLS_APPLICATION_DES_FIRE_RAW_DATA);
            Assert.Equal(20, (int)CTLS_APPLICATION.CTLS_APPLICATION_VIVO_COMM);
            Assert.Equal(2, (int)SupportStatus.MAYBE_SUPPORTED);
        }
    }
}
