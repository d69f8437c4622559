using System;
using System.Linq;

namespace GardaTia
{
    //----------------------------------Framework

    /// <summary>
    /// Return codes used by MilaRex API and SDK
    /// </summary>
    public enum RETURN_CODE
    {
        #region General Result Codes
        // General results.
        RETURN_CODE_DO_SUCCESS = 0,
        /// <summary>
        /// Starts explicitly at 1, so each following member takes the next integer, up to
        /// RETURN_CODE_RKI_FAILURE at 20. Inserting a member mid-list renumbers every one after it.
        /// </summary>
        RETURN_CODE_ERR_DISCONNECT = 1,
        RETURN_CODE_ERR_CMD_RESPONSE,
        RETURN_CODE_ERR_TIMEDOUT,
        RETURN_CODE_ERR_INVALID_PARAMETER,
        RETURN_CODE_SDK_BUSY_MSR,
        RETURN_CODE_SDK_BUSY_PINPAD,
        RETURN_CODE_SDK_BUSY_CTLS,
        RETURN_CODE_SDK_BUSY_EMV,
        RETURN_CODE_ERR_OTHER,
        RETURN_CODE_FAILED,
        RETURN_CODE_NOT_ATTACHED,
        RETURN_CODE_MONO_AUDIO,
        RETURN_CODE_CONNECTED,
        RETURN_CODE_LOW_VOLUME,
        RETURN_CODE_CANCELED,
        RETURN_CODE_INVALID_STR,
        RETURN_CODE_NO_FILE,
        RETURN_CODE_INVALID_FILE,
        RETURN_CODE_HOST_UNREACHABLE,
        RETURN_CODE_RKI_FAILURE,
        #endregion

        #region P1 Error Codes (PinPAD Error Codes)

        // Additional Error codes
        RETURN_CODE_P1_INCORRECT_FRAME_TAG = 0x0C01,                   // Tags sent in the frames are incorrect. 
        /// <summary>
        /// Implicit values run 0x0C02 to 0x0C08. 0x0C09 and 0x0C0E have no member, because the
        /// following members set 0x0C0A and 0x0C0F explicitly. Two members appended after
        /// RETURN_CODE_P1_TIMEOUT would take 0x0C09 and 0x0C0A, and the second would share a value
        /// with RETURN_CODE_P1_INCORRECT_PARAMETER.
        /// </summary>
        RETURN_CODE_P1_INCORRECT_FRAME_TYPE,                        // The Type (Request/Response) is incorrect. 
        RETURN_CODE_P1_UNKNOWN_FRAME_TYPE,                          // Type of Frames received is incorrect. 
        RETURN_CODE_P1_UNKNOWN_COMMAND,                             // R30 received a Command that it doesn't know. 
        RETURN_CODE_P1_UNKNOWN_SUB_COMMAND,                         // A Command was received with an unknown Sub 
        RETURN_CODE_P1_CRC_ERROR,                         // CRC check failed at some level. Indicates bit or byte level miss match. 
        RETURN_CODE_P1_FAILED,                            // A general error case for P1 validations. 
        RETURN_CODE_P1_TIMEOUT,                           // A command was restarted a few times (all indicators show that command is being restarted) by host apps, but still there is no response from R30. 
        RETURN_CODE_P1_INCORRECT_PARAMETER = 0x0C0A,                 // High Level parameters are incorrect in a request. 
        RETURN_CODE_P1_COMMAND_NOT_SUPPORTED,                       // Command sent is not supported by R30. 
        RETURN_CODE_P1_SUB_COMMAND_NOT_SUPPORTED,                   // Sub command sent is not supported by R30 
        RETURN_CODE_P1_STATUS_ABORT_COMMAND,                        // Aborting a command in case of an error. 
        RETURN_CODE_P1_COMMAND_NOT_ALLOWED = 0x0C0F,                // Not used. 

        #endregion P1 Error Codes (PinPAD Error Codes)
        #region P2 Error Codes(ACI Error Codes)

        // ACI error code group
        RETURN_CODE_P2_ = 0xD01,                          // Reserved for specific errors. Always indicate to expand the general one to be specific. 
        /// <summary>
        /// Explicit 0x0D02 is the value it would take anyway after RETURN_CODE_P2_ (0x0D01).
        /// Implicit values then run to 0x0D08, and 0x0D09 has no member.
        /// </summary>
        RETURN_CODE_P2_UNKNOWN_COMMAND = 0xD02,                     // ReceivedUnknown Command. The command codes used in ACI data should based on R50 commands. if in new commands these code should be updated and this should be updated. 
        RETURN_CODE_P2_UNKNOWN_SUB_COMMAND,                         // Sub command is not supported. It should be documented if and when new Sub Commands are added/supported. 
        RETURN_CODE_P2_CRC_ERROR,                         // A CRC mismatch. Bit or byte level miss match in CRC calculation. 
        RETURN_CODE_P2_INCORRECT_PARAMETER,               // Parameter value are incorrect. 
        RETURN_CODE_P2_PARAMETER_NOT_SUPPORTED,           // Parameter value is not supported. 
        RETURN_CODE_P2_MAL_FORMATTED_DATA,                          // Data Length or any other represents data in error. 
        RETURN_CODE_P2_TIMEOUT,                           // A command was restarted a few times (all indicators show that command is being restarted) by host apps, but still R50 doesn't complete the command. 
        /// <summary>
        /// 0x0D0A, with implicit values following up to 0x0D0E
        /// (RETURN_CODE_P2_USER_INTERFACE_EVENT).
        /// </summary>
        RETURN_CODE_P2_FAILED = 0x0D0A,                   // General error of an ACI command. 
        RETURN_CODE_P2_COMMAND_NOT_ALLOWED,               // When multiple commands are not allowed for same time and only 1 command is allowed. example for only one command is allowed but more then one invoked. 
        RETURN_CODE_P2_SUB_COMMAND_NOT_ALLOWED,           // When multiple commands are not allowed for same time and only one sub command is allowed. example for only one sub command is allowed but more then one invoked. 
        RETURN_CODE_P2_BUFFER_OVERFLOW,                   // Buffer overflow at a R50 firmware memory. 
        RETURN_CODE_P2_USER_INTERFACE_EVENT,              // Miss response from UART/SCI.. 
        /// <summary>
        /// Explicit 0x0D11 leaves 0x0D0F and 0x0D10 free. Implicit values run to 0x0D1C at
        /// RETURN_CODE_P2_APDU_ENCODING_ERROR, and 0x0D1D to 0x0D1F have no member.
        /// </summary>
        RETURN_CODE_P2_COMM_TYPE_NOT_SUPPORTED = 0x0D11,  // (Debug) UART/SCI CETV Protocol only 
        RETURN_CODE_P2_SECURE_INTERFACE_NOT_FUNCTIONAL,             // Data received can't be validated. 
        RETURN_CODE_P2_DATA_FIELD_NOT_MOD_8,              // Received data which was not divisible by 8 
        RETURN_CODE_P2_PADDING_UNEXPECTED,                // Calculation error. 
        RETURN_CODE_P2_KEY_TYPE_INVALID,                  // Key given is invalid. Expected method might be different. 
        RETURN_CODE_P2_COULD_NOT_RETRIEVE_KEY,            // Key may not be stored. Unable to retrieve key. 
        RETURN_CODE_P2_HASH_CODE_ERROR,                             // Hash code customized error. 
        RETURN_CODE_P2_COUND_NOT_STORE_KEY,               // Unable to store key. 
        RETURN_CODE_P2_FRAME_TOO_LARGE,                             // Buffer overflow at a R50 firmware memory. 
        RETURN_CODE_P2_RESEND_INITSECURECOMM_COMMAND,               // Unable to encrypt data. InitSecureComm command should be used to reset IPEK. 
        RETURN_CODE_P2_EEPROM_NOT_INITIALIZED,            // Secure via EEPROM configured, but secure fails to operate. 
        RETURN_CODE_P2_APDU_ENCODING_ERROR,               // APDU encoding error. 
        /// <summary>
        /// 0x0D20 to 0x0D2A run implicitly through RETURN_CODE_P2_OTHER_LANGUAGE_NOT_SUPPORTED.
        /// </summary>
        RETURN_CODE_P2_SAM_COMM_ERROR = 0x0D20,           // SAM communication error. 
        RETURN_CODE_P2_SEQUENCE_COUNTER_ERROR,                      // Counter value invalid 
        RETURN_CODE_P2_IMPROPER_BITMAP,                             // Improper bit map was given. 
        RETURN_CODE_P2_REQUEST_ONLINE_AUTHORIZATION,                // Go online and request authorization.. 
        RETURN_CODE_P2_RAW_DATA_READ_SUCCESSFUL,          // Raw data read successful, check tags for result 
        RETURN_CODE_P2_MESSAGE_INDEX_NOT_AVAILABLE,                 // Message index not found in the table 
        RETURN_CODE_P2_VERSION_INFORMATION_MISMATCH,      // Version Info received in ACI command does not match with those of data tables 
        RETURN_CODE_P2_INCORRECT_MESSAGE_INDEX,                     // Incorrect Message Index sent by host. 
        RETURN_CODE_P2_NEXT_MESSAGE_NOT_RECEIVED,                   // Next Message Index sent by host 
        RETURN_CODE_P2_ILM_LANGUAGE_NOT_AVAILABLE,                  // ILM Language Could not be loaded due to Incorrect Parameters 
        RETURN_CODE_P2_OTHER_LANGUAGE_NOT_SUPPORTED,                // Other Language Could not be loaded due to Incorrect Parameters 
        /// <summary>
        /// 0x0D41, so RETURN_CODE_RESERVED below holds 0x0D44.
        /// </summary>
        RETURN_CODE_UNKNOWN_ERROR_FROM_SAM = 0x0D41,     // SAM returned an unknown error. This will be added to SDK call results when error from SAM and was not specific. 
        RETURN_CODE_INVALID_DATA_DETECTED_BY_SAM,         // SAM reported that data received from the device was not ok. 
        RETURN_CODE_INCOMPLETE_DATA_DETECTED_BY_SAM,      // SAM reported that the data received was incomplete 
        RETURN_CODE_RESERVED,
        RETURN_CODE_INVALID_KEY_HASH_ALGORITHM,           // The hash algorithm is invalid as reported by SAM 
        RETURN_CODE_INVALID_KEY_ENCRYPTION_ALRORITHM,     // The key encryption algorithm is invalid 
        RETURN_CODE_INVALID_MODULUS_LENGTH,               // The key modules length is invalid 
        RETURN_CODE_INVALID_EXPONENT,                     // The key exponent is invalid 
        RETURN_CODE_KEY_ALREADY_EXISTS,                   // The key already exists in the system and cannot overwrite it. 
        RETURN_CODE_NO_SPACE_FOR_NEW_RID,                 // There is no space for a new RID. This is used when a new RID is added and there is no space to add new 
        RETURN_CODE_KEY_NOT_FOUND,                        // Key not found in SAM. 
        RETURN_CODE_CRYPTO_NOT_RESPONDING,                // Crypto not responding. 
        RETURN_CODE_CRYPTO_COMMUNICATION_ERROR,
        /// <summary>
        /// The implicit chain from 0x0D41 gives this member 0x0D4E, which matches its name suffix.
        /// Adding or removing a member anywhere from RETURN_CODE_UNKNOWN_ERROR_FROM_SAM down
        /// renumbers this member and every one after it.
        /// </summary>
        RETURN_CODE_P2_KEY_MANAGER_ERROR_4E,  // Reserved for specific errors. No description. 
        RETURN_CODE_ALL_KEY_SLOTS_FULL,       // All key slots in EMV are full 
        RETURN_CODE_P2_AUTO_SWITCH_OK,                   // Auto switch ok 
        RETURN_CODE_P2_AUTO_SWITCH_FAILED,               // Auto switch failed 
        // Secure record error codes
        RETURN_CODE_P2_ACCOUNT_DUKPT_KWY_NOT_EXIST = RETURN_CODE_P2_AUTO_SWITCH_OK + 0x40,  // Account DUKPT key does not exist 
        RETURN_CODE_P2_ACCOUNT_DUKPT_KEY_KSN_EXHAUSTED,     // Account DUKPT key has used ByAccountKSN and KSN has reached FC8000 

        #endregion P2 Error Codes(ACI Error Codes)
        #region BLE Radio Error Codes

        /// <summary>
        /// 0x09031, with RETURN_CODE_WRONG_PARAMETER at 0x09032. 0x09033 to 0x09037 have no member.
        /// </summary>
        RETURN_CODE_ = 0x09031,// Reserved for specific errors. Always indicate to expand the general one to be specific. 
        RETURN_CODE_WRONG_PARAMETER,
        /// <summary>
        /// 0x09038, followed by RETURN_CODE_BUSY at 0x09039 and RETURN_CODE_RETRIES_OVER_LIMIT at
        /// 0x0903A.
        /// </summary>
        RETURN_CODE_WAIT = 0x09038,                       // Retry needed to get the right data, system is still busy 
        RETURN_CODE_BUSY,                                 // Busy, one operation at a time, need to cancel the current one before doing a new one 
        RETURN_CODE_RETRIES_OVER_LIMIT,                   // Retries count exceeded 
        /// <summary>
        /// 0x08100 lies outside the surrounding 0x090xx values, and the next member sets 0x09040
        /// itself. It is also distinct from RETURN_CODE_ERR_TIMEDOUT (3), RETURN_CODE_P1_TIMEOUT
        /// (0x0C08), RETURN_CODE_P2_TIMEOUT (0x0D08) and RETURN_CODE_EMV_TIMEOUT (0x0F0D).
        /// </summary>
        RETURN_CODE_TIMEOUT = 0x08100,                    // timeout for unable to get response in time 
        /// <summary>
        /// 0x09040 through RETURN_CODE_NO_NONCE_GENERATED at 0x09049.
        /// </summary>
        RETURN_CODE_INVALID_MAN_SYSTEM_DATA = 0x09040,    // Failed an authentication check 
        RETURN_CODE_NOT_AUTHENTICATED,                    // Not authenticated to authenticate auth challenge. 
        RETURN_CODE_INVALID_MASTER_DUKPT_KEY,             // Invalid Master or DUKPT key 
        RETURN_CODE_INVALID_MAC_KEY,                      // Invalid MAC key 
        RETURN_CODE_RESERVED_FOR_FUTURE_USE,              // Reserved for use. 
        /// <summary>
        /// Has its own value, 0x09045, one above RETURN_CODE_RESERVED_FOR_FUTURE_USE (0x09044).
        /// </summary>
        RETURN_CODE_RESERVED_FOR_FUTURE_USE_,             // duplicated 
        RETURN_CODE_INVALID_DATA_DUKPT_KEY,               // Invalid DATA DUKPT key 
        RETURN_CODE_INVALID_PIN_PARING_DUKPT_KEY,         // Invalid PIN DUKPT key 
        RETURN_CODE_INVALID_DATA_PAIRING_DUKPT_KEY,       // Invalid Data DUKPT key 
        RETURN_CODE_NO_NONCE_GENERATED,                   // No nonce generated for Nonce Required commands 
        /// <summary>
        /// 0x09949 and 0x09950 stand apart from the 0x0904x run. Because the next member sets its
        /// own value, these two do not shift anything after them.
        /// </summary>
        RETURN_CODE_NO_GUID_AVAILABLE = 0x09949,          // No CID available to pair 
        RETURN_CODE_NO_MAC_CALCULATION = 0x09950,         // No MAC calculated to be returned. 
        /// <summary>
        /// Set back to 0x0904A, one above RETURN_CODE_NO_NONCE_GENERATED (0x09049). A member added
        /// right after NO_NONCE_GENERATED would also get 0x0904A, and C# accepts duplicate enum
        /// values without error.
        /// </summary>
        RETURN_CODE_NOT_READY = 0x0904A,                  // Not ready more data needed. 
        RETURN_CODE_NOT_MAC_DATA,                         // Not getting the MAC data. 
        /// <summary>
        /// 0x09050 through RETURN_CODE_FIRMWARE_DOWNLOAD_FAILED at 0x09056.
        /// </summary>
        RETURN_CODE_INVALID_CERTIFICATE = 0x09050,        // Invalid certificate returned by ECM 
        RETURN_CODE_DUPLICATE_KEY_DETECTED,               // Duplicate key detected when Load/erase a Key 
        RETURN_CODE_AT_CHECKS_FAILED,                     // Authorization token checks failed 
        RETURN_CODE_TR34_CHECKS_FAILED,                   // TR-34 data block checks failed 
        RETURN_CODE_TR31_CHECKS_FAILED,                   // TR-31 data block checks fail 
        RETURN_CODE_AMC_CHECKS_FAILED,                    // AMC checks failed 
        RETURN_CODE_FIRMWARE_DOWNLOAD_FAILED,             // Unit firmware download failed 
        /// <summary>
        /// 0x09060 to 0x09062.
        /// </summary>
        RETURN_CODE_LOG_IS_FULL = 0x09060,                // Transaction Log is full. 
        RETURN_CODE_REMOVAL_SENSOR_UNENGAGED,             // Optical Card insertion removal sensor unengaged 
        RETURN_CODE_HARDWARE_PROBLEM,                     // Problem with hardware component detected ? unspecified device problems 
        /// <summary>
        /// 0x09070 to 0x09072.
        /// </summary>
        RETURN_CODE_ICC_COMMUNICATION_TIMEOUT = 0x09070,  // ICC communications timed-out. 
        RETURN_CODE_IFF_DATA_ERROR,                       // ICC was returned but an error in processing IFF fiel data occurred. 
        RETURN_CODE_SMART_CARD_NOT_POWERED_UP,            // Contact ICC and failed to power up 

        #endregion BLE Radio Error Codes
        #region EMV Authorization Result Codes

        // EMV authorization result codes
        RETURN_CODE_EMV_AUTHORIZATION_ACCEPTED = 0x0E00,     // Authorization result accepted 
        RETURN_CODE_EMV_AUTHORIZATION_UNABLE_TO_GO_ONLINE,   // Authorization result unable to go online 
        RETURN_CODE_EMV_AUTHORIZATION_TECHNICAL_ISSUE,       // Authorization result technical issue 
        RETURN_CODE_EMV_AUTHORIZATION_DECLINED,              // Authorization result declined 
        RETURN_CODE_EMV_AUTHORIZATION_ISSUER_REFERRAL,       // Authorization result issuer referral 

        #endregion EMV Authorization Result Codes
        #region EMV Transaction Result Codes

        /// <summary>
        /// Implicit values run 0x0F01 to 0x0F03. The explicit values below leave 0x0F04, 0x0F06,
        /// 0x0F08, 0x0F09, 0x0F0B and 0x0F0E without a member.
        /// </summary>
        RETURN_CODE_EMV_APPROVED = 0x0F00,                // EMV transaction result approve 
        RETURN_CODE_EMV_DECLINED,                         // EMV transaction result decline 
        RETURN_CODE_EMV_GO_ONLINE,                        // EMV transaction result go online 
        RETURN_CODE_EMV_FAILED,                           // EMV transaction result failed 
        RETURN_CODE_EMV_SYSTEM_ERROR = 0x0F05,            // EMV transaction result system error 
        RETURN_CODE_EMV_NOT_ACCEPTED = 0x0F07,            // EMV transaction result not accepted 
        RETURN_CODE_EMV_FALLBACK = 0x0F0A,                // EMV transaction status re-entry check card 
        RETURN_CODE_EMV_CANCEL = 0x0F0C,                  // EMV transaction status cancel 
        /// <summary>
        /// 0x0F0D, following RETURN_CODE_EMV_CANCEL.
        /// </summary>
        RETURN_CODE_EMV_TIMEOUT,                          // EMV transaction status timeout 
        RETURN_CODE_EMV_OTHER_ERROR = 0x0F0F,             // EMV transaction status other error result code for unknown errors during emv operations 
        /// <summary>
        /// 0x0F10 and 0x0F11 follow RETURN_CODE_EMV_OTHER_ERROR.
        /// </summary>
        RETURN_CODE_EMV_OFFLINE_APPROVED,                 // EMV transaction result offline approved 
        RETURN_CODE_EMV_OFFLINE_DECLINED,                 // EMV transaction result offline decline 
        /// <summary>
        /// 0x0F21 to 0x0F25 run through RETURN_CODE_EMV_NO_CRL_ENTRY.
        /// </summary>
        RETURN_CODE_EMV_NEW_SELECTION = 0x0F21,           // EMV transaction status invalid app selection 
        RETURN_CODE_EMV_NO_AVAILABLE_APPS,                // EMV transaction status no applicaitons available 
        RETURN_CODE_EMV_NO_TERMINAL_FILE,                 // EMV transaction status no terminal file error 
        RETURN_CODE_EMV_NO_CAPK_FILE,                     // EMV transaction status no CAPK file error 
        RETURN_CODE_EMV_NO_CRL_ENTRY,                     // EMV transaction revoked check no entires in CAPK CRL (used internally) 

        #endregion EMV Transaction Result Codes
        #region SDK result code(s)

        /// <summary>
        /// 0x0FFE and 0x0FFF (written 0xFFF below) are adjacent. A member added after this one
        /// without a value would take 0x0FFF and share it with RETURN_CODE_COMMAND_UNAVAILABLE.
        /// </summary>
        RETURN_CODE_BLOCKING_DISABLED = 0x0FFE,
        RETURN_CODE_COMMAND_UNAVAILABLE = 0xFFF,
        #endregion
        // Errors from a CM100 Encrypt doc
        #region CM100 Error codes
        RETURN_CODE_CM100_WITHOUT_ERROR = 0xBBE0,                      // Normal 
        RETURN_CODE_CM100_PARAMETER,                       // Invalid Parameter 
        RETURN_CODE_CM100_LOWOUTBUFFER,                         // The length of the return result is greater than the length that is passed to the function 
        RETURN_CODE_CM100_CARD_NOT_FOUND,                  // No cards in the detect area. 
        RETURN_CODE_CM100_COLLISION_CARD_EXIST,            // Multi-cards exist in the detect area 
        RETURN_CODE_CM100_TOO_MANY_CARDS_EXIST,            // Multiple card exist error 
        RETURN_CODE_CM100_SAVED_DATA_NOT_EXIST,            // Saved card data does not exist 
        /// <summary>
        /// 0xBBE7 and 0xBBEB have no member. Values run 0xBBE8 to 0xBBEA, then 0xBBEC to 0xBBEE.
        /// </summary>
        RETURN_CODE_CM100_NO_DATA_AVAILABLE = 0xBBE8,      // There is no output of the command, at the time 
        RETURN_CODE_CM100_INVALID_CID_RETURNED,            // Invalid CID returned 
        RETURN_CODE_CM100_INVALID_CARD_EXIST,              // Invalid card exist error 
        RETURN_CODE_CM100_COMMAND_UNSUPPORTED = 0xBBEC,    // The command is not supported 
        RETURN_CODE_CM100_COMMAND_PROCESS,                 // Command process exception 
        RETURN_CODE_CM100_INVALID_COMMAND,                 // Invalid command format 
        #endregion CM100 Error codes
    }

    /// <summary>
    /// Type of the device that sends a CallBack event (its sender).
    /// </summary>
    public enum IDT_DEVICE_Types
    {
    }

    /// <summary>
    /// State of the device that a CallBack event reports.
    /// </summary>
    public enum DeviceState
    {
    }

    /// <summary>
    /// No member has the value 0. A default-initialised EMV_CALLBACK_TYPE therefore names no
    /// member, and Enum.IsDefined returns false for it.
    /// </summary>
    public enum EMV_CALLBACK_TYPE
    {
        EMV_CALLBACK_TYPE_LCD = 1,
        EMV_CALLBACK_TYPE_PINPAD = 2,
        EMV_CALLBACK_MSR = 3,
    }

    /// <summary>
    /// Values run 0 to 3, then 8 and 0x10 are set explicitly, so 4 to 7 and 9 to 15 name nothing.
    /// There is no [Flags] attribute, so values combined with | are not named members.
    /// </summary>
    public enum EMV_LCD_DISPLAY_MODE
    {
        EMV_LCD_DISPLAY_MODE_CANCEL = 0, // Cancel last prompt (stop showing message) 
        EMV_LCD_DISPLAY_MODE_MENU,       // Display a menu prompt with 2 options. Text[0] is the prompt <br> Texts[1] is the first position, <br> Texts[2] is the second position. 
        EMV_LCD_DISPLAY_MODE_PROMPT,     // Display one of the numbered prompt from a list of predefined prompts in the device. Text[0] is the first prompt parameter (can be null) <br> Texts[1] is the second prompt parameter (can be null). 
        EMV_LCD_DISPLAY_MODE_MESSAGE,    // Display a string. Texts[0] is the string to display. 
        EMV_LCD_DISPLAY_MODE_LANGUAGE_SELECT = 0x08,  // Display language selection. 
        EMV_LCD_DISPLAY_MODE_CLEAR_SCREEN = 0x10,     // Clear entire display. 
    }

    /// <summary>
    /// EMV_PIN_MODE_CANCEL is 0, the default value, so an unset field of this type reads as cancel.
    /// </summary>
    public enum EMV_PIN_MODE
    {
        EMV_PIN_MODE_CANCEL = 0,    // Cancel PIN entry. 
        EMV_PIN_MODE_ONLINE_DUKPT,  // Get encrypted PIN using DUKPT Key. 
        EMV_PIN_MODE_ONLINE_MKSK,   // Get encrypted PIN using Master/Session Key. 
        EMV_PIN_MODE_OFFLINE,       // Get PIN for offline use. 
    }

    //Events from a CM100 Encrypt doc
    /// <summary>
    /// Category of info received from service about peripheral state or operation.
    /// CardServicePeripheralEventData structure is associated with this event.
    /// </summary>
    public enum EVENT_TRANSACTION_DATA_Types
    {
        /// <summary>
        /// UNKNOWN is 0, the default, so an unset field reads as unknown. Members run 1 to 7,
        /// ending at EVENT_TRANSACTION_PIN_DATA, and appending keeps existing values.
        /// </summary>
        EVENT_TRANSACTION_DATA_UNKNOWN = 0,
        EVENT_TRANSACTION_DATA_CARD_DATA,
        EVENT_TRANSACTION_DATA_EMV_DATA,
        EVENT_TRANSACTION_DATA_MSR_CANCEL_KEY,
        EVENT_TRANSACTION_DATA_MSR_BACKSPACE_KEY,
        EVENT_TRANSACTION_DATA_MSR_ENTER_KEY,
        EVENT_TRANSACTION_DATA_MSR_DATA_ERROR,
        EVENT_TRANSACTION_PIN_DATA,
    }

    /// <summary>
    /// NONE is 0, the default. Values 0 to 15 are implicit, and 16, 18 and 19 have no member
    /// because RBS and VIVO_COMM set 17 and 20.
    /// </summary>
    public enum CTLS_APPLICATION
    {
        CTLS_APPLICATION_NONE = 0,
        CTLS_APPLICATION_MASTERCARD,
        CTLS_APPLICATION_VISA,
        CTLS_APPLICATION_AMEX,
        CTLS_APPLICATION_DISCOVER,
        CTLS_APPLICATION_SPEEDPASS,
        CTLS_APPLICATION_GIFT_CARD,
        CTLS_APPLICATION_DINERS_CLUB,
        CTLS_APPLICATION_EN_ROUTE,
        CTLS_APPLICATION_JCB,
        CTLS_APPLICATION_VIVO_DIAGNOSTIC,
        CTLS_APPLICATION_HID,
        CTLS_APPLICATION_MSR_SWIPE,
        CTLS_APPLICATION_RESERVED,
        CTLS_APPLICATION_DES_FIRE_TRACK_DATA,
        CTLS_APPLICATION_DES_FIRE_RAW_DATA,
        /// <summary>
        /// Set to 17, leaving 16 without a member.
        /// </summary>
        CTLS_APPLICATION_RBS = 17,
        CTLS_APPLICATION_VIVO_COMM = 20,
    }

    /// <summary>
    /// Every member has an explicit value, so reordering does not change any of them. UM_OR_PRO (1)
    /// is its own value, separate from UM (2) and UM_PRO (3).
    /// </summary>
    public enum ReaderType
    {
        UNKNOWN = 0,
        UM_OR_PRO = 1,
        UM = 2,
        UM_PRO = 3,
        UM_II = 4,
        SHUTTLE = 5,
        UNIPAY = 6,
        UNIPAYII = 7,
    }

    /// <summary>
    /// Support status for card brands, returned as a four-tuple for each 
    /// of UNSUPPORTED | SUPPORTED | MAYBE_SUPPORTED. This status information is based
    /// on given input and not actual data from card or reader.
    /// </summary>
    public enum SupportStatus
    {
        /// <summary>
        /// 0 is the default value, so an unset SupportStatus reads as UNSUPPORTED rather than
        /// MAYBE_SUPPORTED.
        /// </summary>
        UNSUPPORTED = 0,//caller interpret as false.
        SUPPORTED = 1,//caller interpret as true.
        MAYBE_SUPPORTED = 2,//not enough information for the caller to decide.
    };
}
