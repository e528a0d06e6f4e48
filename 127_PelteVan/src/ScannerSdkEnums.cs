/*
 * Names the integer codes used by scanner SDK calls and results: operations, connection modes,
 * pairing barcode styles, configuration choices, result codes, symbologies and trigger modes.
 * Every member has a fixed number, written out or implied by its position, so an int cast to these
 * enums and back keeps its value.
 */
namespace PelteVan;

/// <summary>
/// Values are explicit and not in numeric order, so declaration order means nothing;
/// FIRMWARE_ABORT_UPDATE_FIRMWARE is 2001 though listed near the end. An unlisted int still casts
/// to OpCode, but Enum.IsDefined returns false.
/// </summary>
public enum OpCode
{
    DEVICE_AIM_OFF = 2002,
    DEVICE_AIM_ON = 2003,
    DEVICE_PULL_TRIGGER = 2011,
    DEVICE_RELEASE_TRIGGER = 2012,
    DEVICE_SCAN_DISABLE = 2013,
    DEVICE_SCAN_ENABLE = 2014,
    DEVICE_VIBRATION_FEEDBACK = 2020,
    DEVICE_IMAGE_MODE = 3000,
    DEVICE_BARCODE_MODE = 3500,
    DEVICE_VIDEO_MODE = 4000,
    RSM_ATTRIBUTE_GET_ALL = 5000,
    RSM_ATTRIBUTE_GET = 5001,
    RSM_ATTRIBUTE_SET = 5004,
    RSM_ATTRIBUTE_STORE = 5005,
    RSM_SET_ACTION = 6000,
    FIRMWARE_START_NEW_FIRMWARE = 5014,
    FIRMWARE_UPDATE_DAT = 5016,
    SBT_UPDATE_FIRMWARE_FROM_PLUGIN = 5017,
    FIRMWARE_ABORT_UPDATE_FIRMWARE = 2001,
    SBT_DEVICE_SET_PARAMETER_DEFAULTS = 2015,
    SBT_DEVICE_SET_PARAMETERS = 2016,
    SBT_DEVICE_SET_PARAMETER_PERSISTANCE = 2017,
    SCALE_READ_WEIGHT = 7000,
    SCALE_ZERO_SCALE = 7002,
    SCALE_RESET_SCALE = 7015,
    SCALE_ENABLE_SCALE = 7020,
    SCALE_DISABLE_SCALE = 7021
}

/// <summary>
/// No member is 0, so default(OpMode) holds a value with no name.
/// </summary>
public enum OpMode { OPMODE_MFI = 1, OPMODE_BTLE = 2, OPMODE_MFI_BTLE = 3, OPMODE_SSI = 4, OPMODE_SNAPI = 5, OPMODE_USB_CDC = 6 }

/// <summary>
/// Numbering differs from OpMode: OPMODE_SNAPI is 2 here but 5 there.
/// </summary>
public enum OpModeAndroid { OPMODE_DISABLED = 0, OPMODE_BT_NORMAL = 1, OPMODE_SNAPI = 2, OPMODE_BT_LE = 4 }

public enum PairingBarcodeType { BARCODE_TYPE_LEGACY, BARCODE_TYPE_STC }

public enum ScannerConfiguration { KEEP_CURRENT, SET_FACTORY_DEFAULTS, RESTORE_FACTORY_DEFAULTS }

public enum SDKResultCodes
{
    /// <summary>
    /// Only RESULT_SUCCESS is numbered; each later name is the previous value plus one, so
    /// RESULT_FAILURE is 1 and RESULT_SCALE_NOT_PRESENT is 10. Inserting or reordering names shifts
    /// every value after it.
    /// </summary>
    RESULT_SUCCESS = 0, RESULT_FAILURE, SCANNER_NOT_AVAILABLE, RESULT_SCANNER_NOT_ACTIVE, RESULT_INVALID_PARAMS,
    RESULT_RESPONSE_TIMEOUT, RESULT_OPCODE_NOT_SUPPORTED, RESULT_SCANNER_ALREADY_ACTIVE,
    RESULT_FIRMWARE_UPDATE_IN_PROGRESS, RESULT_FIRMWARE_UPDATE_ABORTED, RESULT_SCALE_NOT_PRESENT
}

public enum SymbologyTypes
{
    /// <summary>
    /// Values skip numbers and some appear out of order, such as ST_MICRO_QR_CODE = 44 after 154.
    /// </summary>
    ST_NOT_APP = 0, ST_CODE_39 = 1, ST_CODABAR = 2, ST_CODE_128 = 3, ST_D2OF5 = 4, ST_IATA = 5, ST_I2OF5 = 6,
    ST_CODE93 = 7, ST_UPCA = 8, ST_UPCE0 = 9, ST_EAN8 = 10, ST_EAN13 = 11, ST_CODE11 = 12, ST_CODE49 = 13, ST_MSI = 14,
    ST_EAN128 = 15, ST_UPCE1 = 16, ST_PDF417 = 17, ST_CODE16K = 18, ST_C39FULL = 19, ST_UPCD = 20, ST_TRIOPTIC = 21,
    ST_BOOKLAND = 22, ST_COUPON = 23, ST_NW7 = 24, ST_ISBT128 = 25, ST_MICRO_PDF = 26, ST_DATAMATRIX = 27,
    ST_QR_CODE = 28, ST_MICRO_PDF_CCA = 29, ST_POSTNET_US = 30, ST_PLANET_CODE = 31, ST_CODE_32 = 32, ST_ISBT128_CON = 33,
    ST_JAPAN_POSTAL = 34, ST_AUS_POSTAL = 35, ST_DUTCH_POSTAL = 36, ST_MAXICODE = 37, ST_CANADIN_POSTAL = 38, ST_UK_POSTAL = 39,
    ST_MACRO_PDF = 40, ST_RSS14 = 48, ST_RSS_LIMITED = 49, ST_RSS_EXPANDED = 50,
    ST_SCANLET = 55,
    ST_UPCA_2 = 72, ST_UPCE0_2 = 73, ST_EAN8_2 = 74, ST_EAN13_2 = 75,
    ST_UPCE1_2 = 80, ST_CCA_EAN128 = 81, ST_CCA_EAN13 = 82, ST_CCA_EAN8 = 83, ST_CCA_RSS_EXPANDED = 84, ST_CCA_RSS_LIMITED = 85,
    ST_CCA_RSS14 = 86, ST_CCA_UPCA = 87, ST_CCA_UPCE = 88, ST_CCC_EAN128 = 89, ST_TLC39 = 90, ST_CCB_EAN128 = 97, ST_CCB_EAN13 = 98,
    ST_CCB_EAN8 = 99, ST_CCB_RSS_EXPANDED = 100, ST_CCB_RSS_LIMITED = 101, ST_CCB_RSS14 = 102, ST_CCB_UPCA = 103, ST_CCB_UPCE = 104,
    ST_SIGNATURE_CAPTURE = 105, ST_MATRIX2OF5 = 113, ST_CHINESE2OF5 = 114, ST_UPCA_5 = 136, ST_UPCE0_5 = 137, ST_EAN8_5 = 138,
    ST_EAN13_5 = 139, ST_UPCE1_5 = 144, ST_MACRO_MICRO_PDF = 154, ST_MICRO_QR_CODE = 44, ST_AZTEC = 45, ST_HAN_XIN = 183,
    ST_KOREAN_3_OF_5 = 115, ST_ISSN = 54, ST_MATRIX_2_OF_5 = 57, ST_AZTEC_RUNE_CODE = 46, ST_NEW_COUPEN_CODE = 180
}

/// <summary>
/// RFID is 0, so default(TriggerMode) is RFID, not BARCODE.
/// </summary>
public enum TriggerMode { BARCODE = 1, RFID = 0 }
