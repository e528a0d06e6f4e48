#pragma warning disable 1591

namespace ElbeRix.Flow.Client.Android {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
			global::Acr.MvvmCross.Plugins.BarCodeScanner.Droid.Resource.Id.contentFrame = global::ElbeRix.Flow.Client.Android.Resource.Id.contentFrame;
			global::Acr.MvvmCross.Plugins.BarCodeScanner.Droid.Resource.Layout.zxingscanneractivitylayout = global::ElbeRix.Flow.Client.Android.Resource.Layout.zxingscanneractivitylayout;
			global::Acr.MvvmCross.Plugins.BarCodeScanner.Droid.Resource.Layout.zxingscannerfragmentlayout = global::ElbeRix.Flow.Client.Android.Resource.Layout.zxingscannerfragmentlayout;
			global::Acr.MvvmCross.Plugins.BarCodeScanner.Droid.Resource.String.ApplicationName = global::ElbeRix.Flow.Client.Android.Resource.String.ApplicationName;
			global::Acr.MvvmCross.Plugins.BarCodeScanner.Droid.Resource.String.Hello = global::ElbeRix.Flow.Client.Android.Resource.String.Hello;
			global::Cirrious.MvvmCross.Plugins.Network.Droid.Resource.String.ApplicationName = global::ElbeRix.Flow.Client.Android.Resource.String.ApplicationName;
			global::Cirrious.MvvmCross.Plugins.Network.Droid.Resource.String.Hello = global::ElbeRix.Flow.Client.Android.Resource.String.Hello;
			global::ModernHttpClient.Resource.String.library_name = global::ElbeRix.Flow.Client.Android.Resource.String.library_name;
			global::ZXing.Mobile.Resource.Id.contentFrame = global::ElbeRix.Flow.Client.Android.Resource.Id.contentFrame;
			global::ZXing.Mobile.Resource.Layout.zxingscanneractivitylayout = global::ElbeRix.Flow.Client.Android.Resource.Layout.zxingscanneractivitylayout;
			global::ZXing.Mobile.Resource.Layout.zxingscannerfragmentlayout = global::ElbeRix.Flow.Client.Android.Resource.Layout.zxingscannerfragmentlayout;
		}
		
		public partial class Animation {
			
			// aapt resource value: 0x7F040000
			public const int machine_step_loader = 2130968576;
			
			// aapt resource value: 0x7F040001
			public const int slide_in_left = 2130968577;
			
			// aapt resource value: 0x7F040002
			public const int slide_in_right = 2130968578;
			
			// aapt resource value: 0x7F040003
			public const int slide_out_left = 2130968579;
			
			// aapt resource value: 0x7F040004
			public const int slide_out_right = 2130968580;
			
			// aapt resource value: 0x7F040005
			public const int spinning_gears = 2130968581;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		public partial class Attribute {
			
			// aapt resource value: 0x7F010008
			public const int GroupItemTemplate = 2130771976;
			
			// aapt resource value: 0x7F010003
			public const int MvxBind = 2130771971;
			
			// aapt resource value: 0x7F010007
			public const int MvxDropDownItemTemplate = 2130771975;
			
			// aapt resource value: 0x7F010009
			public const int MvxHttpSource = 2130771977;
			
			// aapt resource value: 0x7F010006
			public const int MvxItemTemplate = 2130771974;
			
			// aapt resource value: 0x7F010004
			public const int MvxLang = 2130771972;
			
			// aapt resource value: 0x7F01000A
			public const int MvxSource = 2130771978;
			
			// aapt resource value: 0x7F010005
			public const int MvxTemplate = 2130771973;
			
			// aapt resource value: 0x7F010001
			public const int arrowDirection = 2130771969;
			
			// aapt resource value: 0x7F010000
			public const int arrowType = 2130771968;
			
			// aapt resource value: 0x7F010002
			public const int customFont = 2130771970;
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Color {
			
			// aapt resource value: 0x7F060007
			public const int BlueBackground = 2131099655;
			
			// aapt resource value: 0x7F060006
			public const int BlueStrip = 2131099654;
			
			// aapt resource value: 0x7F06000D
			public const int DefaultBackground = 2131099661;
			
			// aapt resource value: 0x7F06000C
			public const int DefaultStrip = 2131099660;
			
			// aapt resource value: 0x7F060003
			public const int GreenBackground = 2131099651;
			
			// aapt resource value: 0x7F060002
			public const int GreenStrip = 2131099650;
			
			// aapt resource value: 0x7F060005
			public const int PurpleBackground = 2131099653;
			
			// aapt resource value: 0x7F060004
			public const int PurpleStrip = 2131099652;
			
			// aapt resource value: 0x7F060009
			public const int RedBackground = 2131099657;
			
			// aapt resource value: 0x7F060008
			public const int RedStrip = 2131099656;
			
			// aapt resource value: 0x7F06000B
			public const int YellowBackground = 2131099659;
			
			// aapt resource value: 0x7F06000A
			public const int YellowStrip = 2131099658;
			
			// aapt resource value: 0x7F060001
			public const int altRowBackgroundColor = 2131099649;
			
			// aapt resource value: 0x7F060000
			public const int promptTextColor = 2131099648;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7F020000
			public const int abort = 2130837504;
			
			// aapt resource value: 0x7F020001
			public const int abortButtonGlyphOff = 2130837505;
			
			// aapt resource value: 0x7F020002
			public const int abortButtonGlyphOn = 2130837506;
			
			// aapt resource value: 0x7F020003
			public const int abortButtonStateList = 2130837507;
			
			// aapt resource value: 0x7F020004
			public const int abortedExecutionIcon = 2130837508;
			
			// aapt resource value: 0x7F020005
			public const int additionalInfoBox = 2130837509;
			
			// aapt resource value: 0x7F020006
			public const int address = 2130837510;
			
			// aapt resource value: 0x7F020007
			public const int arrow_east = 2130837511;
			
			// aapt resource value: 0x7F020008
			public const int arrow_left = 2130837512;
			
			// aapt resource value: 0x7F020009
			public const int arrow_right = 2130837513;
			
			// aapt resource value: 0x7F02000A
			public const int arrowdown = 2130837514;
			
			// aapt resource value: 0x7F02000B
			public const int arrowTabBackgroundSelector = 2130837515;
			
			// aapt resource value: 0x7F02000C
			public const int button = 2130837516;
			
			// aapt resource value: 0x7F02000D
			public const int camerabarcode = 2130837517;
			
			// aapt resource value: 0x7F02000E
			public const int captureImageButton = 2130837518;
			
			// aapt resource value: 0x7F02000F
			public const int checkmark = 2130837519;
			
			// aapt resource value: 0x7F020010
			public const int CheckmarkWhite = 2130837520;
			
			// aapt resource value: 0x7F020011
			public const int clip = 2130837521;
			
			// aapt resource value: 0x7F020012
			public const int clipboard_copy = 2130837522;
			
			// aapt resource value: 0x7F020013
			public const int clock = 2130837523;
			
			// aapt resource value: 0x7F020014
			public const int completedExecutionIcon = 2130837524;
			
			// aapt resource value: 0x7F020015
			public const int copyIcon = 2130837525;
			
			// aapt resource value: 0x7F020016
			public const int disabledTextViewBackground = 2130837526;
			
			// aapt resource value: 0x7F020017
			public const int document = 2130837527;
			
			// aapt resource value: 0x7F020018
			public const int dottedLine = 2130837528;
			
			// aapt resource value: 0x7F020019
			public const int download = 2130837529;
			
			// aapt resource value: 0x7F02001A
			public const int editableTextViewBackground = 2130837530;
			
			// aapt resource value: 0x7F02001B
			public const int edited = 2130837531;
			
			// aapt resource value: 0x7F02001C
			public const int editListAcceptButtonStateList = 2130837532;
			
			// aapt resource value: 0x7F02001D
			public const int editListAcceptOff = 2130837533;
			
			// aapt resource value: 0x7F02001E
			public const int editListAcceptOn = 2130837534;
			
			// aapt resource value: 0x7F02001F
			public const int error = 2130837535;
			
			// aapt resource value: 0x7F020020
			public const int executionNextButtonStateList = 2130837536;
			
			// aapt resource value: 0x7F020021
			public const int failed = 2130837537;
			
			// aapt resource value: 0x7F020022
			public const int feather = 2130837538;
			
			// aapt resource value: 0x7F020023
			public const int focusedTextViewBackground = 2130837539;
			
			// aapt resource value: 0x7F020024
			public const int gear1 = 2130837540;
			
			// aapt resource value: 0x7F020025
			public const int gear2 = 2130837541;
			
			// aapt resource value: 0x7F020026
			public const int gear3 = 2130837542;
			
			// aapt resource value: 0x7F020027
			public const int gear4 = 2130837543;
			
			// aapt resource value: 0x7F020028
			public const int gear5 = 2130837544;
			
			// aapt resource value: 0x7F020029
			public const int gear6 = 2130837545;
			
			// aapt resource value: 0x7F02002A
			public const int glyphButtonDisabled = 2130837546;
			
			// aapt resource value: 0x7F02002B
			public const int HelpLinkButtonStyle = 2130837547;
			
			// aapt resource value: 0x7F02002C
			public const int historicalWorkflowTabIconOff = 2130837548;
			
			// aapt resource value: 0x7F02002D
			public const int icon = 2130837549;
			
			// aapt resource value: 0x7F02002E
			public const int iconDocument = 2130837550;
			
			// aapt resource value: 0x7F02002F
			public const int iconimage = 2130837551;
			
			// aapt resource value: 0x7F020030
			public const int imageButtonBackground = 2130837552;
			
			// aapt resource value: 0x7F020031
			public const int imagePickerBackground = 2130837553;
			
			// aapt resource value: 0x7F020032
			public const int imagePickerBackground_Off = 2130837554;
			
			// aapt resource value: 0x7F020033
			public const int imagePickerBackground_On = 2130837555;
			
			// aapt resource value: 0x7F020034
			public const int linkBackground = 2130837556;
			
			// aapt resource value: 0x7F020035
			public const int list = 2130837557;
			
			// aapt resource value: 0x7F020036
			public const int listSelectionButtonDisabled = 2130837558;
			
			// aapt resource value: 0x7F020037
			public const int listSelectionButtonOff = 2130837559;
			
			// aapt resource value: 0x7F020038
			public const int listSelectionButtonOn = 2130837560;
			
			// aapt resource value: 0x7F020039
			public const int listSelectionButtonStateList = 2130837561;
			
			// aapt resource value: 0x7F02003A
			public const int listSelectionButtonStateListBlue = 2130837562;
			
			// aapt resource value: 0x7F02003B
			public const int listSelectionButtonStateListGreen = 2130837563;
			
			// aapt resource value: 0x7F02003C
			public const int listSelectionButtonStateListPurple = 2130837564;
			
			// aapt resource value: 0x7F02003D
			public const int listSelectionButtonStateListRed = 2130837565;
			
			// aapt resource value: 0x7F02003E
			public const int listSelectionButtonStateListYellow = 2130837566;
			
			// aapt resource value: 0x7F02003F
			public const int location = 2130837567;
			
			// aapt resource value: 0x7F020040
			public const int locationInputBackground = 2130837568;
			
			// aapt resource value: 0x7F020041
			public const int loginBackground = 2130837569;
			
			// aapt resource value: 0x7F020042
			public const int loginButtonStateList = 2130837570;
			
			// aapt resource value: 0x7F020043
			public const int loginGlyphDisabled = 2130837571;
			
			// aapt resource value: 0x7F020044
			public const int loginGlyphOff = 2130837572;
			
			// aapt resource value: 0x7F020045
			public const int loginGlyphOn = 2130837573;
			
			// aapt resource value: 0x7F020046
			public const int logout = 2130837574;
			
			// aapt resource value: 0x7F020047
			public const int machine = 2130837575;
			
			// aapt resource value: 0x7F020048
			public const int machineStepBackground = 2130837576;
			
			// aapt resource value: 0x7F020049
			public const int machineStepBackground_Completed = 2130837577;
			
			// aapt resource value: 0x7F02004A
			public const int machineStepBackground_Failed = 2130837578;
			
			// aapt resource value: 0x7F02004B
			public const int machineStepBackground_Running = 2130837579;
			
			// aapt resource value: 0x7F02004C
			public const int machineStepLoader0 = 2130837580;
			
			// aapt resource value: 0x7F02004D
			public const int machineStepLoader1 = 2130837581;
			
			// aapt resource value: 0x7F02004E
			public const int machineStepLoader10 = 2130837582;
			
			// aapt resource value: 0x7F02004F
			public const int machineStepLoader11 = 2130837583;
			
			// aapt resource value: 0x7F020050
			public const int machineStepLoader2 = 2130837584;
			
			// aapt resource value: 0x7F020051
			public const int machineStepLoader3 = 2130837585;
			
			// aapt resource value: 0x7F020052
			public const int machineStepLoader4 = 2130837586;
			
			// aapt resource value: 0x7F020053
			public const int machineStepLoader5 = 2130837587;
			
			// aapt resource value: 0x7F020054
			public const int machineStepLoader6 = 2130837588;
			
			// aapt resource value: 0x7F020055
			public const int machineStepLoader7 = 2130837589;
			
			// aapt resource value: 0x7F020056
			public const int machineStepLoader8 = 2130837590;
			
			// aapt resource value: 0x7F020057
			public const int machineStepLoader9 = 2130837591;
			
			// aapt resource value: 0x7F020058
			public const int mail = 2130837592;
			
			// aapt resource value: 0x7F020059
			public const int menu = 2130837593;
			
			// aapt resource value: 0x7F02005A
			public const int move_back = 2130837594;
			
			// aapt resource value: 0x7F02005B
			public const int moveNext = 2130837595;
			
			// aapt resource value: 0x7F02005C
			public const int movePrevious = 2130837596;
			
			// aapt resource value: 0x7F02005D
			public const int MyDivider = 2130837597;
			
			// aapt resource value: 0x7F02005E
			public const int newAbortButtonGlyph_Off = 2130837598;
			
			// aapt resource value: 0x7F02005F
			public const int newAbortButtonGlyph_On = 2130837599;
			
			// aapt resource value: 0x7F020060
			public const int newNextButtonGlyph_Off = 2130837600;
			
			// aapt resource value: 0x7F020061
			public const int newNextButtonGlyph_On = 2130837601;
			
			// aapt resource value: 0x7F020062
			public const int newWorkflowTabIconOff = 2130837602;
			
			// aapt resource value: 0x7F020063
			public const int nextButtonGlyphOff = 2130837603;
			
			// aapt resource value: 0x7F020064
			public const int nextButtonGlyphOn = 2130837604;
			
			// aapt resource value: 0x7F020065
			public const int normalWorkflowIcon = 2130837605;
			
			// aapt resource value: 0x7F020066
			public const int offline = 2130837606;
			
			// aapt resource value: 0x7F020067
			public const int offlineStopIcon = 2130837607;
			
			// aapt resource value: 0x7F020068
			public const int onlineGlyphOff = 2130837608;
			
			// aapt resource value: 0x7F020069
			public const int onlineGlyphOn = 2130837609;
			
			// aapt resource value: 0x7F02006A
			public const int pending = 2130837610;
			
			// aapt resource value: 0x7F02006B
			public const int phone = 2130837611;
			
			// aapt resource value: 0x7F02006C
			public const int pictures = 2130837612;
			
			// aapt resource value: 0x7F02006D
			public const int pleasesign = 2130837613;
			
			// aapt resource value: 0x7F02006E
			public const int pleasessign = 2130837614;
			
			// aapt resource value: 0x7F02006F
			public const int reload = 2130837615;
			
			// aapt resource value: 0x7F020070
			public const int removeImageButton = 2130837616;
			
			// aapt resource value: 0x7F020071
			public const int resendButtonStateList = 2130837617;
			
			// aapt resource value: 0x7F020072
			public const int resendGlyphOff = 2130837618;
			
			// aapt resource value: 0x7F020073
			public const int resendGlyphOn = 2130837619;
			
			// aapt resource value: 0x7F020074
			public const int resendTransactions = 2130837620;
			
			// aapt resource value: 0x7F020075
			public const int resume = 2130837621;
			
			// aapt resource value: 0x7F020076
			public const int roundedshape = 2130837622;
			
			// aapt resource value: 0x7F020077
			public const int search = 2130837623;
			
			// aapt resource value: 0x7F020078
			public const int searchMedium = 2130837624;
			
			// aapt resource value: 0x7F020079
			public const int searchSmall = 2130837625;
			
			// aapt resource value: 0x7F02007A
			public const int selectImageButton = 2130837626;
			
			// aapt resource value: 0x7F02007B
			public const int signatureBackground = 2130837627;
			
			// aapt resource value: 0x7F02007C
			public const int signatureBackground_Off = 2130837628;
			
			// aapt resource value: 0x7F02007D
			public const int signatureBackground_On = 2130837629;
			
			// aapt resource value: 0x7F02007E
			public const int splash = 2130837630;
			
			// aapt resource value: 0x7F02007F
			public const int splashimage = 2130837631;
			
			// aapt resource value: 0x7F020080
			public const int startIcon = 2130837632;
			
			// aapt resource value: 0x7F020081
			public const int textViewBackgroundStateList = 2130837633;
			
			// aapt resource value: 0x7F020082
			public const int toolbarBackground = 2130837634;
			
			// aapt resource value: 0x7F020083
			public const int toolbarBackground_Tiled = 2130837635;
			
			// aapt resource value: 0x7F020084
			public const int underconstruction = 2130837636;
			
			// aapt resource value: 0x7F020085
			public const int user = 2130837637;
			
			// aapt resource value: 0x7F020086
			public const int userStepBackground = 2130837638;
			
			// aapt resource value: 0x7F020087
			public const int userStepBackground_Disabled = 2130837639;
			
			// aapt resource value: 0x7F020088
			public const int userStepBackground_Enabled = 2130837640;
			
			// aapt resource value: 0x7F020089
			public const int userStepBackground_Pressed = 2130837641;
			
			// aapt resource value: 0x7F02008A
			public const int waitingLarge = 2130837642;
			
			// aapt resource value: 0x7F02008B
			public const int waitingSmall = 2130837643;
			
			// aapt resource value: 0x7F02008C
			public const int web = 2130837644;
			
			// aapt resource value: 0x7F02008D
			public const int workflow = 2130837645;
			
			// aapt resource value: 0x7F02008E
			public const int wrench = 2130837646;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7F070001
			public const int MvxBindableListItemTagUnique = 2131165185;
			
			// aapt resource value: 0x7F070000
			public const int MvxBindingTagUnique = 2131165184;
			
			// aapt resource value: 0x7F07000A
			public const int Text = 2131165194;
			
			// aapt resource value: 0x7F07004B
			public const int abortWorkflowMenuItem = 2131165259;
			
			// aapt resource value: 0x7F070049
			public const int action_copy = 2131165257;
			
			// aapt resource value: 0x7F07003E
			public const int additionalInformationBox = 2131165246;
			
			// aapt resource value: 0x7F07003F
			public const int authenticateButton = 2131165247;
			
			// aapt resource value: 0x7F070042
			public const int cancel = 2131165250;
			
			// aapt resource value: 0x7F07004A
			public const int changeServerAddressMenuItem = 2131165258;
			
			// aapt resource value: 0x7F07000C
			public const int checkBox = 2131165196;
			
			// aapt resource value: 0x7F07000B
			public const int checkBoxWrapper = 2131165195;
			
			// aapt resource value: 0x7F070043
			public const int clear = 2131165251;
			
			// aapt resource value: 0x7F070048
			public const int contentFrame = 2131165256;
			
			// aapt resource value: 0x7F07001A
			public const int ctpPromptLabel = 2131165210;
			
			// aapt resource value: 0x7F07001B
			public const int ctpTable = 2131165211;
			
			// aapt resource value: 0x7F070005
			public const int down = 2131165189;
			
			// aapt resource value: 0x7F07000D
			public const int editListWrapper = 2131165197;
			
			// aapt resource value: 0x7F07002B
			public const int enter = 2131165227;
			
			// aapt resource value: 0x7F07002C
			public const int enterBubble = 2131165228;
			
			// aapt resource value: 0x7F07001E
			public const int entrancePointIcon = 2131165214;
			
			// aapt resource value: 0x7F07001F
			public const int entrancePointTextContainer = 2131165215;
			
			// aapt resource value: 0x7F070020
			public const int entrancePointViewLargeText = 2131165216;
			
			// aapt resource value: 0x7F070021
			public const int entrancePointViewSmallText = 2131165217;
			
			// aapt resource value: 0x7F07002E
			public const int enviromentInputField = 2131165230;
			
			// aapt resource value: 0x7F070038
			public const int footerContainer = 2131165240;
			
			// aapt resource value: 0x7F070030
			public const int helpLinkButton = 2131165232;
			
			// aapt resource value: 0x7F07003D
			public const int historicalWorkflowsTabHeader = 2131165245;
			
			// aapt resource value: 0x7F070037
			public const int homeListView = 2131165239;
			
			// aapt resource value: 0x7F070002
			public const int incoming = 2131165186;
			
			// aapt resource value: 0x7F070011
			public const int isEdited = 2131165201;
			
			// aapt resource value: 0x7F070009
			public const int itemListView = 2131165193;
			
			// aapt resource value: 0x7F07002F
			public const int languageInputField = 2131165231;
			
			// aapt resource value: 0x7F07000F
			public const int largeText = 2131165199;
			
			// aapt resource value: 0x7F070006
			public const int left = 2131165190;
			
			// aapt resource value: 0x7F07001D
			public const int left_pane = 2131165213;
			
			// aapt resource value: 0x7F070012
			public const int linkIcon = 2131165202;
			
			// aapt resource value: 0x7F070014
			public const int linkViewLargeText = 2131165204;
			
			// aapt resource value: 0x7F070015
			public const int linkViewSmallText = 2131165205;
			
			// aapt resource value: 0x7F070013
			public const int linkViewTextContainer = 2131165203;
			
			// aapt resource value: 0x7F070016
			public const int listHeaderLabel = 2131165206;
			
			// aapt resource value: 0x7F070018
			public const int locationDisplayText = 2131165208;
			
			// aapt resource value: 0x7F070017
			public const int locationIcon = 2131165207;
			
			// aapt resource value: 0x7F07004F
			public const int logOutMenuItem = 2131165263;
			
			// aapt resource value: 0x7F070031
			public const int loginButton = 2131165233;
			
			// aapt resource value: 0x7F070027
			public const int machineStepErrorText = 2131165223;
			
			// aapt resource value: 0x7F070025
			public const int machineStepIcon = 2131165221;
			
			// aapt resource value: 0x7F070026
			public const int machineStepText = 2131165222;
			
			// aapt resource value: 0x7F070046
			public const int messageText = 2131165254;
			
			// aapt resource value: 0x7F070039
			public const int newWorkflowsTabHeader = 2131165241;
			
			// aapt resource value: 0x7F070035
			public const int nextButtonContainer = 2131165237;
			
			// aapt resource value: 0x7F070003
			public const int none = 2131165187;
			
			// aapt resource value: 0x7F070041
			public const int ok = 2131165249;
			
			// aapt resource value: 0x7F07003C
			public const int ongoingWorkflowsTabHeader = 2131165244;
			
			// aapt resource value: 0x7F070024
			public const int onlineStatusTextView = 2131165220;
			
			// aapt resource value: 0x7F070004
			public const int outgoing = 2131165188;
			
			// aapt resource value: 0x7F07004C
			public const int reloadMenuItem = 2131165260;
			
			// aapt resource value: 0x7F07004D
			public const int retryMenuItem = 2131165261;
			
			// aapt resource value: 0x7F070007
			public const int right = 2131165191;
			
			// aapt resource value: 0x7F070022
			public const int rightDiv = 2131165218;
			
			// aapt resource value: 0x7F070040
			public const int signatureCapture = 2131165248;
			
			// aapt resource value: 0x7F070019
			public const int signatureImage = 2131165209;
			
			// aapt resource value: 0x7F070010
			public const int smallText = 2131165200;
			
			// aapt resource value: 0x7F07002A
			public const int spinnerTextView = 2131165226;
			
			// aapt resource value: 0x7F070034
			public const int spinningGears = 2131165236;
			
			// aapt resource value: 0x7F070047
			public const int stackTraceText = 2131165255;
			
			// aapt resource value: 0x7F07000E
			public const int statusBarWrapper = 2131165198;
			
			// aapt resource value: 0x7F070032
			public const int steps = 2131165234;
			
			// aapt resource value: 0x7F07003A
			public const int tabPictogramView = 2131165242;
			
			// aapt resource value: 0x7F07003B
			public const int tabTextView = 2131165243;
			
			// aapt resource value: 0x7F070028
			public const int taskIconView = 2131165224;
			
			// aapt resource value: 0x7F070029
			public const int test_image = 2131165225;
			
			// aapt resource value: 0x7F070044
			public const int text1 = 2131165252;
			
			// aapt resource value: 0x7F070045
			public const int toast_layout_error_root = 2131165253;
			
			// aapt resource value: 0x7F07004E
			public const int toggleOfflineMenuItem = 2131165262;
			
			// aapt resource value: 0x7F070033
			public const int toolbar = 2131165235;
			
			// aapt resource value: 0x7F070008
			public const int up = 2131165192;
			
			// aapt resource value: 0x7F070023
			public const int userIdTextView = 2131165219;
			
			// aapt resource value: 0x7F07002D
			public const int userNameInputField = 2131165229;
			
			// aapt resource value: 0x7F07001C
			public const int workFlowInfoWrapper = 2131165212;
			
			// aapt resource value: 0x7F070036
			public const int workflowText = 2131165238;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7F030000
			public const int FirstView = 2130903040;
			
			// aapt resource value: 0x7F030001
			public const int Item_Control_CheckBox = 2130903041;
			
			// aapt resource value: 0x7F030002
			public const int Item_Control_DatePicker = 2130903042;
			
			// aapt resource value: 0x7F030003
			public const int Item_Control_EditList = 2130903043;
			
			// aapt resource value: 0x7F030004
			public const int Item_Control_EditList_ListItem = 2130903044;
			
			// aapt resource value: 0x7F030005
			public const int Item_Control_FileBox = 2130903045;
			
			// aapt resource value: 0x7F030006
			public const int Item_Control_FilePicker = 2130903046;
			
			// aapt resource value: 0x7F030007
			public const int Item_Control_GridView = 2130903047;
			
			// aapt resource value: 0x7F030008
			public const int Item_Control_Header = 2130903048;
			
			// aapt resource value: 0x7F030009
			public const int Item_Control_Icon = 2130903049;
			
			// aapt resource value: 0x7F03000A
			public const int Item_Control_ImagePicker = 2130903050;
			
			// aapt resource value: 0x7F03000B
			public const int Item_Control_Link = 2130903051;
			
			// aapt resource value: 0x7F03000C
			public const int Item_Control_ListPresentation = 2130903052;
			
			// aapt resource value: 0x7F03000D
			public const int Item_Control_ListSelection = 2130903053;
			
			// aapt resource value: 0x7F03000E
			public const int Item_Control_ListSelection_Group = 2130903054;
			
			// aapt resource value: 0x7F03000F
			public const int Item_Control_LocationInput = 2130903055;
			
			// aapt resource value: 0x7F030010
			public const int Item_Control_MenuSelection = 2130903056;
			
			// aapt resource value: 0x7F030011
			public const int Item_Control_NumericBox = 2130903057;
			
			// aapt resource value: 0x7F030012
			public const int Item_Control_RecordField = 2130903058;
			
			// aapt resource value: 0x7F030013
			public const int Item_Control_Signature = 2130903059;
			
			// aapt resource value: 0x7F030014
			public const int Item_Control_TablePresentation = 2130903060;
			
			// aapt resource value: 0x7F030015
			public const int Item_Control_TextBlock = 2130903061;
			
			// aapt resource value: 0x7F030016
			public const int Item_Control_TextBox = 2130903062;
			
			// aapt resource value: 0x7F030017
			public const int Item_Control_TimePicker = 2130903063;
			
			// aapt resource value: 0x7F030018
			public const int Item_Control_YesNo = 2130903064;
			
			// aapt resource value: 0x7F030019
			public const int Item_Credential = 2130903065;
			
			// aapt resource value: 0x7F03001A
			public const int Item_Error = 2130903066;
			
			// aapt resource value: 0x7F03001B
			public const int Item_ExecutionInfo = 2130903067;
			
			// aapt resource value: 0x7F03001C
			public const int Item_ExecutionInfoGroup = 2130903068;
			
			// aapt resource value: 0x7F03001D
			public const int Item_HomeScreenHeader = 2130903069;
			
			// aapt resource value: 0x7F03001E
			public const int Item_Pinned_Step_User = 2130903070;
			
			// aapt resource value: 0x7F03001F
			public const int Item_Step_Machine = 2130903071;
			
			// aapt resource value: 0x7F030020
			public const int Item_Step_Unknown = 2130903072;
			
			// aapt resource value: 0x7F030021
			public const int Item_Step_User = 2130903073;
			
			// aapt resource value: 0x7F030022
			public const int Item_WorkflowInfo = 2130903074;
			
			// aapt resource value: 0x7F030023
			public const int Item_WorkflowInfoGroup = 2130903075;
			
			// aapt resource value: 0x7F030024
			public const int Menu_item_with_text_on_the_right = 2130903076;
			
			// aapt resource value: 0x7F030025
			public const int multiline_spinner_dropdown_item = 2130903077;
			
			// aapt resource value: 0x7F030026
			public const int Page_Enter = 2130903078;
			
			// aapt resource value: 0x7F030027
			public const int Page_Execution = 2130903079;
			
			// aapt resource value: 0x7F030028
			public const int Page_Home = 2130903080;
			
			// aapt resource value: 0x7F030029
			public const int Page_Login = 2130903081;
			
			// aapt resource value: 0x7F03002A
			public const int SignatureCapture = 2130903082;
			
			// aapt resource value: 0x7F03002B
			public const int SpinnerItem = 2130903083;
			
			// aapt resource value: 0x7F03002C
			public const int SplashScreen = 2130903084;
			
			// aapt resource value: 0x7F03002D
			public const int Toast_Error = 2130903085;
			
			// aapt resource value: 0x7F03002E
			public const int zxingscanneractivitylayout = 2130903086;
			
			// aapt resource value: 0x7F03002F
			public const int zxingscannerfragmentlayout = 2130903087;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Menu {
			
			// aapt resource value: 0x7F090000
			public const int CopyTextActionBar = 2131296256;
			
			// aapt resource value: 0x7F090001
			public const int Enter = 2131296257;
			
			// aapt resource value: 0x7F090002
			public const int Execution = 2131296258;
			
			// aapt resource value: 0x7F090003
			public const int Home = 2131296259;
			
			// aapt resource value: 0x7F090004
			public const int WorkflowInfo = 2131296260;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7F050002
			public const int ApplicationName = 2131034114;
			
			// aapt resource value: 0x7F050001
			public const int Hello = 2131034113;
			
			// aapt resource value: 0x7F050003
			public const int app_name = 2131034115;
			
			// aapt resource value: 0x7F05001D
			public const int back = 2131034141;
			
			// aapt resource value: 0x7F05001C
			public const int choose_prompt = 2131034140;
			
			// aapt resource value: 0x7F050015
			public const int confirm_cancel_message = 2131034133;
			
			// aapt resource value: 0x7F050018
			public const int confirm_cancel_no = 2131034136;
			
			// aapt resource value: 0x7F050016
			public const int confirm_cancel_title = 2131034134;
			
			// aapt resource value: 0x7F050017
			public const int confirm_cancel_yes = 2131034135;
			
			// aapt resource value: 0x7F05000D
			public const int error_internet = 2131034125;
			
			// aapt resource value: 0x7F05000F
			public const int error_internet_retry = 2131034127;
			
			// aapt resource value: 0x7F05000E
			public const int error_internet_settings = 2131034126;
			
			// aapt resource value: 0x7F05000C
			public const int error_internet_title = 2131034124;
			
			// aapt resource value: 0x7F050011
			public const int error_url = 2131034129;
			
			// aapt resource value: 0x7F050012
			public const int error_url_save = 2131034130;
			
			// aapt resource value: 0x7F050010
			public const int error_url_title = 2131034128;
			
			// aapt resource value: 0x7F050004
			public const int inst_prompt = 2131034116;
			
			// aapt resource value: 0x7F050005
			public const int lang_prompt = 2131034117;
			
			// aapt resource value: 0x7F050000
			public const int library_name = 2131034112;
			
			// aapt resource value: 0x7F050006
			public const int loading_connecting = 2131034118;
			
			// aapt resource value: 0x7F050007
			public const int loading_login = 2131034119;
			
			// aapt resource value: 0x7F05000B
			public const int loading_other = 2131034123;
			
			// aapt resource value: 0x7F05000A
			public const int loading_parking = 2131034122;
			
			// aapt resource value: 0x7F050009
			public const int loading_workflow = 2131034121;
			
			// aapt resource value: 0x7F050008
			public const int loading_workflows = 2131034120;
			
			// aapt resource value: 0x7F050013
			public const int menu_url = 2131034131;
			
			// aapt resource value: 0x7F05001B
			public const int settings_resize = 2131034139;
			
			// aapt resource value: 0x7F050019
			public const int settings_title = 2131034137;
			
			// aapt resource value: 0x7F05001A
			public const int settings_url = 2131034138;
			
			// aapt resource value: 0x7F050014
			public const int statement_logging_in = 2131034132;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public partial class Style {
			
			// aapt resource value: 0x7F080001
			public const int MyActionBar = 2131230721;
			
			// aapt resource value: 0x7F080002
			public const int MyActionBar_TitleTextStyle = 2131230722;
			
			// aapt resource value: 0x7F080000
			public const int ElbeRixLightTheme = 2131230720;
			
			// aapt resource value: 0x7F080003
			public const int Theme_Splash = 2131230723;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public partial class Styleable {
			
			public static int[] BubbleLayout = new int[] {
					2130771968,
					2130771969};

			
			// aapt resource value: 1
			public const int BubbleLayout_arrowDirection = 1;
			
			// aapt resource value: 0
			public const int BubbleLayout_arrowType = 0;

			
			public static int[] MvxBinding = new int[] {
					2130771971,
					2130771972};

			
			// aapt resource value: 0
			public const int MvxBinding_MvxBind = 0;
			
			// aapt resource value: 1
			public const int MvxBinding_MvxLang = 1;

			
			public static int[] MvxControl = new int[] {
					2130771973};

			
			// aapt resource value: 0
			public const int MvxControl_MvxTemplate = 0;

			
			public static int[] MvxHttpImageView = new int[] {
					2130771977};

			
			// aapt resource value: 0
			public const int MvxHttpImageView_MvxHttpSource = 0;

			
			public static int[] MvxImageView = new int[] {
					2130771978};

			
			// aapt resource value: 0
			public const int MvxImageView_MvxSource = 0;

			
			public static int[] MvxListView = new int[] {
					2130771974,
					2130771975,
					2130771976};

			
			// aapt resource value: 2
			public const int MvxListView_GroupItemTemplate = 2;
			
			// aapt resource value: 1
			public const int MvxListView_MvxDropDownItemTemplate = 1;
			
			// aapt resource value: 0
			public const int MvxListView_MvxItemTemplate = 0;

			
			public static int[] TextView2 = new int[] {
					2130771970};

			
			// aapt resource value: 0
			public const int TextView2_customFont = 0;
			
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
