/*
 * Wraps Zebra EMDK barcode scanning for the Android client: it detects a supported device, checks
 * the installed EMDK service version and turns hardware-trigger scans into a BarcodeScanned event.
 * ActivateScanner asks EMDK for a manager, and the OnOpened callback then runs InitScanner, which
 * takes the default scanner, hooks its Data and Status events and enables it. Each Idle status
 * submits the next read, applying preference-based configuration once per session first, and each
 * successful read is concatenated and raised as an event. DeinitScanner and OnClosed clear the
 * fields so that a later open initializes from scratch, and errors reach the user on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Preferences;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using ElbeRix.Flow.Strings;
using Symbol.XamarinEMDK;
using Symbol.XamarinEMDK.Barcode;
using Console = System.Console;
using Environment = System.Environment;
using Exception = System.Exception;
using Java.Lang;
using static Symbol.XamarinEMDK.Barcode.Scanner;
using static Symbol.XamarinEMDK.Barcode.ScannerConfig;
using static Symbol.XamarinEMDK.Barcode.ScannerConfig.DecoderParameters;
using static Symbol.XamarinEMDK.Barcode.StatusData;
using static Symbol.XamarinEMDK.EMDKManager;
using Build = Android.OS.Build;
using Object = Java.Lang.Object;
using String = System.String;
using static Symbol.XamarinEMDK.EMDKResults;
using Type = System.Type;

namespace ElbeRix.Flow.Client.Android.ScannerSupport
{
    /// <summary>
    /// Derives from Java.Lang.Object so the instance can be handed to EMDK as a Java listener for
    /// manager open and close callbacks.
    /// </summary>
    public class ZebraScanner : Object, EMDKManager.IEMDKListener, EMDKManager.IStatusListener
    {
        /// <summary>
        /// Set in OnOpened and cleared by OnClosed or Destroy; InitScanner does nothing while it is
        /// null.
        /// </summary>
        private EMDKManager emdkManager = null;
        /// <summary>
        /// Acts as the "already initialized" marker: InitScanner skips all work while this is
        /// non-null.
        /// </summary>
        private BarcodeManager barcodeManager = null;
        private Scanner scanner = null;

        private Context applicationContext;
        /// <summary>
        /// Ensures SetScannerConfiguration runs once per scanner session; cleared in OnClosed and
        /// DeinitScanner so a new session applies the preferences again.
        /// </summary>
        private bool isConfigSet;

        /// <summary>
        /// Returns true only when the manufacturer string contains one of the listed names and the
        /// EMDK service package is installed. A missing package is reported to the user and yields
        /// false. The match is case-sensitive substring matching.
        /// </summary>
        public static bool IsZebraScannerDevice()
        {
            string manufacturer = Build.Manufacturer;
            string model = Build.Model;
            // The activity is resolved before the manufacturer test, so the MvvmCross container
            // must provide it even on devices that are not Zebra.
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            
            if (manufacturer.Contains("Zebra Technologies") || manufacturer.Contains("Symbol") || manufacturer.Contains("Motorola Solutions"))
            {
                try
                {
                    var emdkSvc = "com.symbol.emdk.emdkservice";

                    // GetPackageInfo throws NameNotFoundException when the package is absent, so
                    // this lookup serves as the existence check.
                    var versioninfoEmdkSvc = activity.PackageManager.GetPackageInfo(emdkSvc, 0);
                    var verCodeEmdkSvc = versioninfoEmdkSvc.VersionName;
                }
                catch (PackageManager.NameNotFoundException e)
                {
                    // The error service shows UI, so the call is marshalled onto the activity's UI
                    // thread.
                    activity.RunOnUiThread(() =>
                    {
                        Mvx.Resolve<IErrorService>().ShowUserError("Zebra EMDK does not exists on the device: " + e.Message, false);
                    });
                    return false;
                    
                }
                
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Shows a warning dialog when the installed EMDK service is older than the required
        /// version and returns without doing anything otherwise. GetPackageInfo is not guarded
        /// here, so a missing service throws; call this only after IsZebraScannerDevice has
        /// returned true.
        /// </summary>
        public async Task CheckEmdkVersionNotifyIfWrongAsync(Translations translations)
        {
            Activity activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var emdkSvc = "com.symbol.emdk.emdkservice";

            var versioninfoEmdkSvc = activity.PackageManager.GetPackageInfo(emdkSvc, 0);
            var verCodeEmdkSvc = versioninfoEmdkSvc.VersionName;

            string requiredEmdkv = "6.7.10.1010";

            if (!HaveCorrectVersion(verCodeEmdkSvc, requiredEmdkv))
            {
                await Mvx.Resolve<IDialogService>().ShowDialog("EMDK version",
                    translations.TheRequiredVersionZebraEMDKService + requiredEmdkv + " . \n" + translations.YourInstalledVersionZebraEMDKService + verCodeEmdkSvc + "\n" + translations.ZebraMightHaveLimitedFunctionality, translations.OK);
            }
        }

        /// <summary>
        /// Returns true when the installed version is equal to or newer than the required one,
        /// using System.Version's component-wise comparison. For example, "6.8.0" against
        /// "6.7.10.1010" gives true because 8 &gt; 7, and "6.7.9.2000" gives false because 9 &lt;
        /// 10. A three-part "6.7.10" counts as older than "6.7.10.1010". A non-numeric version
        /// string makes the Version constructor throw.
        /// </summary>
        static bool HaveCorrectVersion(string installedEmdkVersion, string requiredEmdkVersion)
        {
            var currentVer = new Version(installedEmdkVersion);
            var requiredVersion = new Version(requiredEmdkVersion);
            
            var result = currentVer.CompareTo(requiredVersion);
            if (result > 0) {
                return true;
            } else if (result < 0) {
                return false;
            } else {
                return true;
            }
        }

        /// <summary>
        /// EMDK calls this asynchronously after GetEMDKManager succeeds; the scanner can only be
        /// initialized once a manager exists.
        /// </summary>
        void EMDKManager.IEMDKListener.OnOpened(EMDKManager emdkManager)
        {
            this.emdkManager = emdkManager;
            InitScanner();
        }


        /// <summary>
        /// The context is kept for creating the EMDK manager and for reading default shared
        /// preferences.
        /// </summary>
        public ZebraScanner(Context applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        /// <summary>
        /// Registers this object as the EMDK listener. Success here only means the request was
        /// accepted; the actual setup happens later in OnOpened.
        /// </summary>
        public void ActivateScanner()
        {
            EMDKResults results = EMDKManager.GetEMDKManager(applicationContext, this);

            if (results.StatusCode != STATUS_CODE.Success)
            {
                DisplayStatus("Status: Could not create scanner...");
            }
        }

        private void InitScanner()
        {
            // Prevents a second set of event subscriptions, and a second enable, if OnOpened fires
            // again while a barcode manager is still held.
            if (emdkManager != null && barcodeManager == null)
            {
                try
                {
                    // Acquire scanning object.
                    barcodeManager = (BarcodeManager)emdkManager.GetInstance(FEATURE_TYPE.Barcode);
                    // GetDevice can return null on unsupported hardware, which the else branch
                    // reports.
                    scanner = barcodeManager.GetDevice(BarcodeManager.DeviceIdentifier.Default);

                    if (scanner != null)
                    {
                        scanner.Data += Scanner_Data;
                        scanner.Status += Scanner_Status;

                        // Clears any read left pending before the trigger type is changed and the
                        // scanner is enabled.
                        scanner.CancelRead();
                        // With a hard trigger, a submitted read waits for the physical trigger
                        // instead of starting immediately.
                        scanner.TriggerType = Scanner.TriggerTypes.Hard;
                        // Enabling leads to an Idle status, and Scanner_Status answers it with the
                        // first Read.
                        scanner.Enable();

                    }
                    else
                    {
                        DisplayStatus("Failed to enable scanner, no scanner found or device not supported...");
                    }
                    
                }
                catch (ScannerException e)
                {
                    DisplayStatus("Error: " + e.Message);
                }
                catch (Exception e)
                {
                    DisplayStatus("Error: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Ignores null and unsuccessful results. Otherwise it concatenates every decoded item in
        /// order into one string, so items "AB" and "12" are raised as "AB12".
        /// </summary>
        private void Scanner_Data(object sender, DataEventArgs e)
        {
            
            string barcodeStr = string.Empty;
            ScanDataCollection scanDataCollection = e.P0;
            if (scanDataCollection != null && scanDataCollection.Result == ScannerResults.Success)
            {
                IList<ScanDataCollection.ScanData> scanData =  scanDataCollection.GetScanData();
                foreach (ScanDataCollection.ScanData data in scanData)
                {
                    barcodeStr += data.Data;
                }

                OnBarcodeEvent(barcodeStr);
            }
        }

        /// <summary>
        /// Raised synchronously on the thread that delivers scanner data; subscribers receive the
        /// concatenated barcode text.
        /// </summary>
        public event EventHandler<string> BarcodeScanned;

        public void OnBarcodeEvent(string barcodeData)
        {
            BarcodeScanned?.Invoke(this, barcodeData);
        }
        

        /// <summary>
        /// Re-arms the scanner: every Idle state with no pending read submits a new Read, which
        /// keeps scanning available after each barcode. The user sees only exceptions raised while
        /// re-arming and the Error state.
        /// </summary>
        private void Scanner_Status(object sender, StatusEventArgs e)
        {
            string statusStr = "";
            ScannerStates state = e.P0.State;
            if (state == ScannerStates.Idle)
            {
                statusStr = "Scanner is idle and ready to submit read.";
                try
                {
                    // Skipping the read while one is pending avoids submitting a second read on
                    // repeated Idle notifications.
                    if (!scanner.IsReadPending)
                    {
                        if (!isConfigSet)
                        {
                            SetScannerConfiguration();
                            // The flag is set only after configuration returns, so a configuration
                            // that throws is retried at the next Idle status.
                            isConfigSet = true;
                        }

                        // The scanner may already be disabled, for example after DeinitScanner, by
                        // the time this status arrives.
                        if(scanner.IsEnabled)
                            scanner.Read();
                    }
                }
                catch(Exception e1) when (e1 is ScannerException || e1 is FormatException)
                {
                    statusStr = e1.Message;
                    DisplayStatus(statusStr);
                }
            }
            if (state == ScannerStates.Waiting)
            {
                statusStr = "Waiting for Trigger Press to scan";
            }
            if (state == ScannerStates.Scanning)
            {
                statusStr = "Scanning in progress...";
            }
            if (state == ScannerStates.Disabled)
            {
                statusStr = "Scanner disabled";
            }
            if (state == ScannerStates.Error)
            {
                statusStr = "Error occurred during scanning";
                DisplayStatus(statusStr);
            }
        }

        /// <summary>
        /// Starts from the scanner's current config, overwrites the aim, picklist and decoder
        /// fields from default shared preferences and writes the result back. Every missing key
        /// falls back to the default shown, which turns on every listed decoder. It runs only from
        /// Scanner_Status, when no read is pending.
        /// </summary>
        private void SetScannerConfiguration()
        {
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(applicationContext);


            ScannerConfig scannerConfig = scanner.GetConfig();

            int aimTimerValue;
            // TryParse leaves 0 on a non-numeric value instead of throwing, unlike the Interleaved
            // 2 of 5 lengths below.
            int.TryParse(preferences.GetString("aim_timer", "100"), out aimTimerValue);
            scannerConfig.ReaderParams.ReaderSpecific.ImagerSpecific.AimTimer = aimTimerValue;
            // The stored strings are passed to the SDK ValueOf calls and must match the constant
            // names, for example "TIMED_RELEASE".
            scannerConfig.ReaderParams.ReaderSpecific.ImagerSpecific.AimType = AimType.ValueOf(preferences.GetString("aim_type","TIMED_RELEASE"));
            scannerConfig.ReaderParams.ReaderSpecific.ImagerSpecific.PicklistEx = PicklistEx.ValueOf(preferences.GetString("picklist", "DISABLED"));

            scannerConfig.DecoderParams.AustralianPostal.Enabled = preferences.GetBoolean("australian_postal_decoder", true);
            scannerConfig.DecoderParams.Aztec.Enabled = preferences.GetBoolean("aztec_decoder", true);
            scannerConfig.DecoderParams.CanadianPostal.Enabled = preferences.GetBoolean("canadian_postal_decoder", true);
            scannerConfig.DecoderParams.Chinese2of5.Enabled = preferences.GetBoolean("chinese_2of5_decoder", true);
            scannerConfig.DecoderParams.CodaBar.Enabled = preferences.GetBoolean("coda_bar_decoder", true);
            scannerConfig.DecoderParams.Code11.Enabled = preferences.GetBoolean("code11_decoder", true);
            scannerConfig.DecoderParams.Code128.Enabled = preferences.GetBoolean("code128_decoder", true);
            scannerConfig.DecoderParams.Code39.Enabled = preferences.GetBoolean("code39_decoder", true);
            scannerConfig.DecoderParams.Code93.Enabled = preferences.GetBoolean("code93_decoder", true);
            scannerConfig.DecoderParams.CompositeAB.Enabled = preferences.GetBoolean("composite_ab_decoder", true);
            scannerConfig.DecoderParams.CompositeC.Enabled = preferences.GetBoolean("composite_c_decoder", true);
            scannerConfig.DecoderParams.D2of5.Enabled = preferences.GetBoolean("discrete_2of5_decoder", true);
            scannerConfig.DecoderParams.DataMatrix.Enabled = preferences.GetBoolean("data_matrix_decoder", true);
            scannerConfig.DecoderParams.DutchPostal.Enabled = preferences.GetBoolean("dutch_postal_decoder", true);
            scannerConfig.DecoderParams.Ean13.Enabled = preferences.GetBoolean("ean13_decoder", true);
            scannerConfig.DecoderParams.Ean8.Enabled = preferences.GetBoolean("ean8_decoder", true);
            scannerConfig.DecoderParams.Gs1Databar.Enabled = preferences.GetBoolean("gs1_databar_decoder", true);
            scannerConfig.DecoderParams.Gs1DatabarExp.Enabled = preferences.GetBoolean("gs1_databar_expanded_decoder", true);
            scannerConfig.DecoderParams.Gs1DatabarLim.Enabled = preferences.GetBoolean("gs1_databar_limited_decoder", true);
            scannerConfig.DecoderParams.DataMatrix.Enabled = preferences.GetBoolean("data_matrix_decoder", true);
            scannerConfig.DecoderParams.HanXin.Enabled = preferences.GetBoolean("han_xin_decoder", true);
            scannerConfig.DecoderParams.JapanesePostal.Enabled = preferences.GetBoolean("japanese_postal_decoder", true);
            scannerConfig.DecoderParams.Korean3of5.Enabled = preferences.GetBoolean("korean_3of5_decoder", true);
            scannerConfig.DecoderParams.MailMark.Enabled = preferences.GetBoolean("mail_mark_decoder", true);
            scannerConfig.DecoderParams.Matrix2of5.Enabled = preferences.GetBoolean("matrix_2of5_decoder", true);
            scannerConfig.DecoderParams.MaxiCode.Enabled = preferences.GetBoolean("maxi_code_decoder", true);
            scannerConfig.DecoderParams.MicroPDF.Enabled = preferences.GetBoolean("micro_pdf_decoder", true);
            scannerConfig.DecoderParams.MicroQR.Enabled = preferences.GetBoolean("micro_qr_decoder", true);
            scannerConfig.DecoderParams.Msi.Enabled = preferences.GetBoolean("msi_decoder", true);
            scannerConfig.DecoderParams.Pdf417.Enabled = preferences.GetBoolean("pdf417_decoder", true);
            scannerConfig.DecoderParams.QrCode.Enabled = preferences.GetBoolean("qr_code_decoder", true);
            scannerConfig.DecoderParams.Tlc39.Enabled = preferences.GetBoolean("tlc39_decoder", true);
            scannerConfig.DecoderParams.Signature.Enabled = preferences.GetBoolean("signature_decoder", true);
            scannerConfig.DecoderParams.TriOptic39.Enabled = preferences.GetBoolean("tri_optic39_decoder", true);
            scannerConfig.DecoderParams.UkPostal.Enabled = preferences.GetBoolean("uk_postal_decoder", true);
            scannerConfig.DecoderParams.Upca.Enabled = preferences.GetBoolean("upca_decoder", true);
            scannerConfig.DecoderParams.Upce0.Enabled = preferences.GetBoolean("upce0_decoder", true);
            scannerConfig.DecoderParams.Upce1.Enabled = preferences.GetBoolean("upce1_decoder", true);
            scannerConfig.DecoderParams.Us4State.Enabled = preferences.GetBoolean("us4_state_decoder", true);
            scannerConfig.DecoderParams.Us4StateFics.Enabled = preferences.GetBoolean("us4_state_fics_decoder", true);
            scannerConfig.DecoderParams.UsPlanet.Enabled = preferences.GetBoolean("us_planet_decoder", true);
            scannerConfig.DecoderParams.UsPostNet.Enabled = preferences.GetBoolean("us_pos_net_decoder", true);

            // Interleaved 2 of 5 also takes check-digit, length, redundancy, security and
            // conversion settings from preferences; both lengths default to 0.
            scannerConfig.DecoderParams.I2of5.Enabled = preferences.GetBoolean("interleaved_2of5_decoder", true);
            scannerConfig.DecoderParams.I2of5.VerifyCheckDigit = CheckDigitType.ValueOf(preferences.GetString("interleaved_2of5_decoder_check_digit", "NO"));
            // int.Parse throws FormatException on a non-numeric stored value. Scanner_Status
            // catches it, and configuration is attempted again at the next Idle.
            scannerConfig.DecoderParams.I2of5.Length1 = int.Parse(preferences.GetString("interleaved_2of5_decoder_length1", "0"));
            scannerConfig.DecoderParams.I2of5.Length2 = int.Parse(preferences.GetString("interleaved_2of5_decoder_length2", "0"));
            scannerConfig.DecoderParams.I2of5.Redundancy = preferences.GetBoolean("interleaved_2of5_decoder_redundancy", true);
            scannerConfig.DecoderParams.I2of5.ReportCheckDigit = preferences.GetBoolean("interleaved_2of5_decoder_report_check_digit", false);
            scannerConfig.DecoderParams.I2of5.SecurityLevel = SecurityLevel.ValueOf(preferences.GetString("interleaved_2of5_decoder_security", "LEVEL_0"));
            scannerConfig.DecoderParams.I2of5.ConvertToEan13 = preferences.GetBoolean("interleaved_2of5_decoder_convert", false);
            scannerConfig.DecoderParams.I2of5.ReducedQuietZone = preferences.GetBoolean("interleaved_2of5_decoder_quite_zone", false);

            // Nothing above takes effect on the device until the modified config object is written
            // back here.
            scanner.SetConfig(scannerConfig);
        }

        /// <summary>
        /// Shows messages through the error service on the current top activity's UI thread,
        /// because scanner callbacks may arrive on other threads.
        /// </summary>
        private void DisplayStatus(String statusStr)
        {

            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            activity.RunOnUiThread(() =>
            {
                Mvx.Resolve<IErrorService>().ShowUserError(statusStr, true);
            });
            
        }

        #region EMDKManager.EMDKListener

        /// <summary>
        /// Releases the manager and resets every field, including isConfigSet, so the next OnOpened
        /// performs full initialization and configuration.
        /// </summary>
        void EMDKManager.IEMDKListener.OnClosed()
        {
            if (emdkManager != null)
            {
                emdkManager.Release();
                emdkManager = null;
            }
            barcodeManager = null;
            scanner = null;
            isConfigSet = false;
        }
        #endregion

        /// <summary>
        /// Releases the whole EMDK manager. It is the last step of DeinitScanner, after the barcode
        /// feature has been released.
        /// </summary>
        private void Destroy()
        {
            if (emdkManager != null)
            {
                emdkManager.Release();
                emdkManager = null;
            }
        }

        /// <summary>
        /// Unhooks the handlers, disables the scanner, releases the barcode feature and then the
        /// manager, in that order. A failure while disabling is reported but does not stop the
        /// release. The scanner works again only after ActivateScanner and a new OnOpened.
        /// </summary>
        public void DeinitScanner()
        {
            isConfigSet = false;
            if (emdkManager != null)
            {
                if (scanner != null)
                {
                    try
                    {
                        scanner.Data -= Scanner_Data;
                        scanner.Status -= Scanner_Status;
                        scanner.Disable();
                    }
                    catch (ScannerException e)
                    {
                        DisplayStatus("Exception:" + e.Result.Description);
                    }
                }

                // Release all the resources.
                if (barcodeManager != null)
                {
                    emdkManager.Release(FEATURE_TYPE.Barcode);
                }
                barcodeManager = null;
                scanner = null;
            }
            Destroy();
        }

        /// <summary>
        /// Status callbacks from the manager are received but ignored.
        /// </summary>
        public void OnStatus(EMDKManager.StatusData p0, EMDKBase p1)
        {
        }
    }
}
