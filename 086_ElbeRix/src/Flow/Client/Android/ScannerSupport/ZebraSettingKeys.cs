/*
 * Holds scanner setting keys as string constants, each equal to its own identifier. The decoder
 * region has one key per barcode symbology. The generic region has interleaved 2 of 5 options that
 * share the "interleaved_2of5_decoder" prefix, followed by aiming and picklist keys. Callers
 * reference these members instead of typing literals, so a misspelled key fails at compile time
 * instead of silently missing.
 */
namespace ElbeRix.Flow.Client.Android.ScannerSupport
{
    /// <summary>
    /// Static with only const members, so it has no instances and no state. The compiler copies
    /// const strings into each calling assembly, so changing a value here needs dependents rebuilt
    /// to pick it up.
    /// </summary>
    public static class ZebraSettingKeys
    {
        #region Decoders

        /// <summary>
        /// Keep every new entry's identifier and string value identical, as all existing entries
        /// do, so searching for either spelling finds the key.
        /// </summary>
        public const string australian_postal_decoder = "australian_postal_decoder";
        public const string aztec_decoder = "aztec_decoder";
        public const string canadian_postal_decoder = "canadian_postal_decoder";
        public const string chinese_2of5_decoder = "chinese_2of5_decoder";
        public const string coda_bar_decoder = "coda_bar_decoder";
        public const string code11_decoder = "code11_decoder";
        public const string code128_decoder = "code128_decoder";
        public const string code39_decoder = "code39_decoder";
        public const string code93_decoder = "code93_decoder";
        public const string composite_ab_decoder = "composite_ab_decoder"; // UPC-Composite-AB
        public const string composite_c_decoder = "composite_c_decoder";
        public const string discrete_2of5_decoder = "discrete_2of5_decoder";
        public const string data_matrix_decoder = "data_matrix_decoder";
        public const string dutch_postal_decoder = "dutch_postal_decoder";
        public const string ean13_decoder = "ean13_decoder";
        public const string ean8_decoder = "ean8_decoder";
        public const string gs1_databar_decoder = "gs1_databar_decoder"; // RSS-14
        public const string gs1_databar_expanded_decoder = "gs1_databar_expanded_decoder"; // RSS-Expanded
        public const string gs1_databar_limited_decoder = "gs1_databar_limited_decoder"; // RSS-Limited
        public const string gs1_datamatrix_decoder = "gs1_datamatrix_decoder";
        public const string gs1_qr_code_decoder = "gs1_qr_code_decoder";
        public const string han_xin_decoder = "han_xin_decoder";
        public const string japanese_postal_decoder = "japanese_postal_decoder";
        public const string korean_3of5_decoder = "korean_3of5_decoder";
        public const string mail_mark_decoder = "mail_mark_decoder";
        public const string matrix_2of5_decoder = "matrix_2of5_decoder";
        public const string maxi_code_decoder = "maxi_code_decoder";
        public const string micro_pdf_decoder = "micro_pdf_decoder";
        public const string micro_qr_decoder = "micro_qr_decoder";
        public const string msi_decoder = "msi_decoder";
        public const string pdf417_decoder = "pdf417_decoder";
        public const string qr_code_decoder = "qr_code_decoder";
        public const string signature_decoder = "signature_decoder";
        public const string tlc39_decoder = "tlc39_decoder";
        public const string tri_optic39_decoder = "tri_optic39_decoder";
        public const string uk_postal_decoder = "uk_postal_decoder";
        public const string upca_decoder = "upca_decoder";
        public const string upce0_decoder = "upce0_decoder";
        public const string upce1_decoder = "upce1_decoder";
        /// <summary>
        /// Despite the "params" in its name, this key sits among the symbology keys and follows the
        /// same naming pattern.
        /// </summary>
        public const string upc_ean_params_decoder = "upc_ean_params_decoder";
        public const string us4_state_decoder = "us4_state_decoder";
        public const string us4_state_fics_decoder = "us4_state_fics_decoder";
        public const string us_planet_decoder = "us_planet_decoder";
        public const string us_pos_net_decoder = "us_pos_net_decoder";

        #endregion

        #region Generic keys

        /// <summary>
        /// The "_main" key and the plain "interleaved_2of5_decoder" key below are separate strings,
        /// so code that sets one does not affect the other.
        /// </summary>
        public const string interleaved_2of5_decoder_main = "interleaved_2of5_decoder_main";
        public const string interleaved_2of5_decoder = "interleaved_2of5_decoder";
        public const string interleaved_2of5_decoder_check_digit = "interleaved_2of5_decoder_check_digit";
        /// <summary>
        /// length1 and length2 are two distinct keys with distinct values; neither is a derived
        /// form of the other.
        /// </summary>
        public const string interleaved_2of5_decoder_length1 = "interleaved_2of5_decoder_length1";
        public const string interleaved_2of5_decoder_length2 = "interleaved_2of5_decoder_length2";
        public const string interleaved_2of5_decoder_redundancy = "interleaved_2of5_decoder_redundancy";
        public const string interleaved_2of5_decoder_report_check_digit = "interleaved_2of5_decoder_report_check_digit";
        public const string interleaved_2of5_decoder_security = "interleaved_2of5_decoder_security";
        public const string interleaved_2of5_decoder_convert = "interleaved_2of5_decoder_convert";
        /// <summary>
        /// The value reproduces the identifier's spelling exactly, so the key string must match
        /// this spelling.
        /// </summary>
        public const string interleaved_2of5_decoder_quite_zone = "interleaved_2of5_decoder_quite_zone";

        /// <summary>
        /// These generic keys have no decoder prefix, so they are not tied to any one symbology.
        /// </summary>
        public const string aim_timer = "aim_timer";
        public const string aim_type = "aim_type";
        public const string picklist = "picklist";

        #endregion
    }
}
