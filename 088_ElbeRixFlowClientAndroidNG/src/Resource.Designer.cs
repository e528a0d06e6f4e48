#pragma warning disable 1591

namespace ElbeRix.Flow.Client.Android.NG {
    
    
    public partial class Resource {
        
        public partial class Dimension {
            
            static Dimension() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Dimension() {
            }
        }
        
        public partial class Drawable {
            
            public const int abc_ab_share_pack_mtrl_alpha = 2131165190;
            
            public const int abc_action_bar_item_background_material = 2131165191;
            
            public const int abc_btn_borderless_material = 2131165192;
            
            public const int abc_btn_check_material = 2131165193;
            
            public const int abc_btn_check_material_anim = 2131165194;
            
            public const int abc_btn_check_to_on_mtrl_000 = 2131165195;
            
            public const int abc_btn_check_to_on_mtrl_015 = 2131165196;
            
            public const int abc_btn_colored_material = 2131165197;
            
            public const int abc_btn_default_mtrl_shape = 2131165198;
            
            public const int abc_btn_radio_material = 2131165199;
            
            public const int abc_btn_radio_material_anim = 2131165200;
            
            public const int abc_btn_radio_to_on_mtrl_000 = 2131165201;
            
            public const int abc_btn_radio_to_on_mtrl_015 = 2131165202;
            
            public const int abc_btn_switch_to_on_mtrl_00001 = 2131165203;
            
            public const int abc_btn_switch_to_on_mtrl_00012 = 2131165204;
            
            public const int abc_cab_background_internal_bg = 2131165205;
            
            public const int abc_cab_background_top_material = 2131165206;
            
            public const int abc_cab_background_top_mtrl_alpha = 2131165207;
            
            public const int abc_control_background_material = 2131165208;
            
            public const int abc_dialog_material_background = 2131165209;
            
            public const int abc_edit_text_material = 2131165210;
            
            public const int abc_ic_ab_back_material = 2131165211;
            
            public const int abc_ic_arrow_drop_right_black_24dp = 2131165212;
            
            public const int abc_ic_clear_material = 2131165213;
            
            public const int abc_ic_commit_search_api_mtrl_alpha = 2131165214;
            
            public const int abc_ic_go_search_api_material = 2131165215;
            
            public const int abc_ic_menu_copy_mtrl_am_alpha = 2131165216;
            
            public const int abc_ic_menu_cut_mtrl_alpha = 2131165217;
            
            public const int abc_ic_menu_overflow_material = 2131165218;
            
            public const int abc_ic_menu_paste_mtrl_am_alpha = 2131165219;
            
            public const int abc_ic_menu_selectall_mtrl_alpha = 2131165220;
            
            public const int abc_ic_menu_share_mtrl_alpha = 2131165221;
            
            public const int abc_ic_search_api_material = 2131165222;
            
            public const int abc_ic_voice_search_api_material = 2131165223;
            
            public const int abc_item_background_holo_dark = 2131165224;
            
            public const int abc_item_background_holo_light = 2131165225;
            
            public const int abc_list_divider_material = 2131165226;
            
            public const int abc_list_divider_mtrl_alpha = 2131165227;
            
            public const int abc_list_focused_holo = 2131165228;
            
            public const int abc_list_longpressed_holo = 2131165229;
            
            public const int abc_list_pressed_holo_dark = 2131165230;
            
            public const int abc_list_pressed_holo_light = 2131165231;
            
            public const int abc_list_selector_background_transition_holo_dark = 2131165232;
            
            public const int abc_list_selector_background_transition_holo_light = 2131165233;
            
            public const int abc_list_selector_disabled_holo_dark = 2131165234;
            
            public const int abc_list_selector_disabled_holo_light = 2131165235;
            
            public const int abc_list_selector_holo_dark = 2131165236;
            
            public const int abc_list_selector_holo_light = 2131165237;
            
            public const int abc_menu_hardkey_panel_mtrl_mult = 2131165238;
            
            public const int abc_popup_background_mtrl_mult = 2131165239;
            
            public const int abc_ratingbar_indicator_material = 2131165240;
            
            public const int abc_ratingbar_material = 2131165241;
            
            public const int abc_ratingbar_small_material = 2131165242;
            
            public const int abc_scrubber_control_off_mtrl_alpha = 2131165243;
            
            public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131165244;
            
            public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131165245;
            
            public const int abc_scrubber_primary_mtrl_alpha = 2131165246;
            
            public const int abc_scrubber_track_mtrl_alpha = 2131165247;
            
            public const int abc_seekbar_thumb_material = 2131165248;
            
            public const int abc_seekbar_tick_mark_material = 2131165249;
            
            public const int abc_seekbar_track_material = 2131165250;
            
            public const int abc_spinner_mtrl_am_alpha = 2131165251;
            
            public const int abc_spinner_textfield_background_material = 2131165252;
            
            public const int abc_star_black_48dp = 2131165253;
            
            public const int abc_star_half_black_48dp = 2131165254;
            
            public const int abc_switch_thumb_material = 2131165255;
            
            public const int abc_switch_track_mtrl_alpha = 2131165256;
            
            public const int abc_tab_indicator_material = 2131165257;
            
            public const int abc_tab_indicator_mtrl_alpha = 2131165258;
            
            public const int abc_textfield_activated_mtrl_alpha = 2131165263;
            
            public const int abc_textfield_default_mtrl_alpha = 2131165264;
            
            public const int abc_textfield_search_activated_mtrl_alpha = 2131165265;
            
            public const int abc_textfield_search_default_mtrl_alpha = 2131165266;
            
            public const int abc_textfield_search_material = 2131165267;
            
            public const int abc_text_cursor_material = 2131165259;
            
            public const int abc_text_select_handle_left_mtrl = 2131165260;
            
            public const int abc_text_select_handle_middle_mtrl = 2131165261;
            
            public const int abc_text_select_handle_right_mtrl = 2131165262;
            
            public const int abc_vector_test = 2131165268;
            
            public const int avd_hide_password = 2131165269;
            
            public const int avd_show_password = 2131165270;
            
            public const int background_drawable = 2131165271;
            
            public const int background_landscape = 2131165272;
            
            public const int background_portrait = 2131165273;
            
            public const int barcode_example_icon = 2131165274;
            
            public const int barcode_scan_region = 2131165275;
            
            public const int ble_status_ripple_background = 2131165276;
            
            public const int btn_checkbox_checked_mtrl = 2131165277;
            
            public const int btn_checkbox_checked_to_unchecked_mtrl_animation = 2131165278;
            
            public const int btn_checkbox_unchecked_mtrl = 2131165279;
            
            public const int btn_checkbox_unchecked_to_checked_mtrl_animation = 2131165280;
            
            public const int btn_radio_off_mtrl = 2131165281;
            
            public const int btn_radio_off_to_on_mtrl_animation = 2131165282;
            
            public const int btn_radio_on_mtrl = 2131165283;
            
            public const int btn_radio_on_to_off_mtrl_animation = 2131165284;
            
            public const int camera_control_background = 2131165285;
            
            public const int card_check_squeeze = 2131165286;
            
            public const int checkpoint_toast_bg = 2131165287;
            
            public const int clickFeedbackWhiteOverlay = 2131165288;
            
            public const int common_full_open_on_phone = 2131165289;
            
            public const int common_google_signin_btn_icon_dark = 2131165290;
            
            public const int common_google_signin_btn_icon_dark_focused = 2131165291;
            
            public const int common_google_signin_btn_icon_dark_normal = 2131165292;
            
            public const int common_google_signin_btn_icon_dark_normal_background = 2131165293;
            
            public const int common_google_signin_btn_icon_disabled = 2131165294;
            
            public const int common_google_signin_btn_icon_light = 2131165295;
            
            public const int common_google_signin_btn_icon_light_focused = 2131165296;
            
            public const int common_google_signin_btn_icon_light_normal = 2131165297;
            
            public const int common_google_signin_btn_icon_light_normal_background = 2131165298;
            
            public const int common_google_signin_btn_text_dark = 2131165299;
            
            public const int common_google_signin_btn_text_dark_focused = 2131165300;
            
            public const int common_google_signin_btn_text_dark_normal = 2131165301;
            
            public const int common_google_signin_btn_text_dark_normal_background = 2131165302;
            
            public const int common_google_signin_btn_text_disabled = 2131165303;
            
            public const int common_google_signin_btn_text_light = 2131165304;
            
            public const int common_google_signin_btn_text_light_focused = 2131165305;
            
            public const int common_google_signin_btn_text_light_normal = 2131165306;
            
            public const int common_google_signin_btn_text_light_normal_background = 2131165307;
            
            public const int customborder = 2131165309;
            
            public const int custom_vector_ball = 2131165308;
            
            public const int day_circle = 2131165310;
            
            public const int day_highlight_circle = 2131165311;
            
            public const int design_fab_background = 2131165312;
            
            public const int design_ic_visibility = 2131165313;
            
            public const int design_ic_visibility_off = 2131165314;
            
            public const int design_password_eye = 2131165315;
            
            public const int design_snackbar_background = 2131165316;
            
            public const int drag_handle = 2131165317;
            
            public const int googleg_disabled_color_18 = 2131165318;
            
            public const int googleg_standard_color_18 = 2131165319;
            
            public const int gps_background = 2131165320;
            
            public const int gps_ripple_background = 2131165321;
            
            public const int grid_ascending = 2131165322;
            
            public const int grid_descending = 2131165323;
            
            public const int grid_layout_button_state = 2131165324;
            
            public const int grid_record_dot = 2131165325;
            
            public const int grid_record_header_background = 2131165326;
            
            public const int grid_record_linear_border = 2131165327;
            
            public const int home_menu_selector = 2131165328;
            
            public const int ic_arrow_down_24dp = 2131165329;
            
            public const int ic_chevron_end = 2131165330;
            
            public const int ic_chevron_start = 2131165331;
            
            public const int ic_clock_black_24dp = 2131165332;
            
            public const int ic_keyboard_black_24dp = 2131165333;
            
            public const int ic_launcher = 2131165334;
            
            public const int ic_m3_chip_check = 2131165335;
            
            public const int ic_m3_chip_checked_circle = 2131165336;
            
            public const int ic_m3_chip_close = 2131165337;
            
            public const int ic_mtrl_checked_circle = 2131165338;
            
            public const int ic_mtrl_chip_checked_black = 2131165339;
            
            public const int ic_mtrl_chip_checked_circle = 2131165340;
            
            public const int ic_mtrl_chip_close_circle = 2131165341;
            
            public const int ic_vector_add = 2131165342;
            
            public const int ic_vector_apps = 2131165343;
            
            public const int ic_vector_attachment = 2131165344;
            
            public const int ic_vector_barcode = 2131165345;
            
            public const int ic_vector_cached = 2131165346;
            
            public const int ic_vector_call = 2131165347;
            
            public const int ic_vector_cancel = 2131165348;
            
            public const int ic_vector_check = 2131165349;
            
            public const int ic_vector_check_box_blank = 2131165350;
            
            public const int ic_vector_check_box_checked = 2131165351;
            
            public const int ic_vector_check_box_indeterminate = 2131165352;
            
            public const int ic_vector_check_circle = 2131165353;
            
            public const int ic_vector_chevron_left = 2131165354;
            
            public const int ic_vector_chevron_right = 2131165355;
            
            public const int ic_vector_clock = 2131165356;
            
            public const int ic_vector_close = 2131165357;
            
            public const int ic_vector_cloud_circle = 2131165358;
            
            public const int ic_vector_cloud_cross = 2131165359;
            
            public const int ic_vector_cloud_done = 2131165360;
            
            public const int ic_vector_cloud_download = 2131165361;
            
            public const int ic_vector_cloud_failure = 2131165362;
            
            public const int ic_vector_date_range = 2131165363;
            
            public const int ic_vector_delete_forever = 2131165364;
            
            public const int ic_vector_description = 2131165365;
            
            public const int ic_vector_dot_menu = 2131165366;
            
            public const int ic_vector_dot_menu_horizontal = 2131165367;
            
            public const int ic_vector_edit = 2131165368;
            
            public const int ic_vector_email = 2131165369;
            
            public const int ic_vector_favorite = 2131165370;
            
            public const int ic_vector_favorite_border = 2131165371;
            
            public const int ic_vector_filter_list = 2131165372;
            
            public const int ic_vector_flag = 2131165373;
            
            public const int ic_vector_focus = 2131165374;
            
            public const int ic_vector_fullscreen = 2131165375;
            
            public const int ic_vector_gps = 2131165376;
            
            public const int ic_vector_helpcenter = 2131165377;
            
            public const int ic_vector_history = 2131165378;
            
            public const int ic_vector_home = 2131165379;
            
            public const int ic_vector_image = 2131165380;
            
            public const int ic_vector_indeterminate_check_box = 2131165381;
            
            public const int ic_vector_keyboard = 2131165382;
            
            public const int ic_vector_keyboard_arrow_down = 2131165383;
            
            public const int ic_vector_keyboard_arrow_up = 2131165384;
            
            public const int ic_vector_language = 2131165385;
            
            public const int ic_vector_logout = 2131165386;
            
            public const int ic_vector_notification_important = 2131165387;
            
            public const int ic_vector_outlined_flag = 2131165388;
            
            public const int ic_vector_pause = 2131165389;
            
            public const int ic_vector_pause_circle_outline = 2131165390;
            
            public const int ic_vector_people_alt = 2131165391;
            
            public const int ic_vector_person = 2131165392;
            
            public const int ic_vector_photo_alternate = 2131165393;
            
            public const int ic_vector_play_circle_outline = 2131165394;
            
            public const int ic_vector_public = 2131165395;
            
            public const int ic_vector_qrcode = 2131165396;
            
            public const int ic_vector_reorder = 2131165397;
            
            public const int ic_vector_round_refresh = 2131165398;
            
            public const int ic_vector_search = 2131165399;
            
            public const int ic_vector_settings = 2131165400;
            
            public const int ic_vector_speed = 2131165401;
            
            public const int ic_vector_storage = 2131165402;
            
            public const int ic_vector_thief = 2131165403;
            
            public const int ic_vector_undo = 2131165404;
            
            public const int ic_vector_vibration = 2131165405;
            
            public const int ic_vector_volume = 2131165406;
            
            public const int ic_vector_waiting = 2131165407;
            
            public const int ic_vector_wifi_off = 2131165408;
            
            public const int image_selection_ripple_border = 2131165409;
            
            public const int inbox_filter_date_button_icon = 2131165410;
            
            public const int inbox_filter_important_button_icon = 2131165411;
            
            public const int inbox_filter_starred_button_icon = 2131165412;
            
            public const int inbox_outline = 2131165413;
            
            public const int inbox_shadow = 2131165414;
            
            public const int invalid_sitting_logout_button = 2131165415;
            
            public const int invalid_sitting_take_button = 2131165416;
            
            public const int light_pinned_selection = 2131165417;
            
            public const int link_background = 2131165418;
            
            public const int link_ripple_background = 2131165419;
            
            public const int list_presentation_dot = 2131165420;
            
            public const int list_selection_category_background = 2131165421;
            
            public const int list_selection_dot = 2131165422;
            
            public const int login_vector_server = 2131165423;
            
            public const int m3_appbar_background = 2131165424;
            
            public const int m3_popupmenu_background_overlay = 2131165425;
            
            public const int m3_radiobutton_ripple = 2131165426;
            
            public const int m3_selection_control_ripple = 2131165427;
            
            public const int m3_tabs_background = 2131165428;
            
            public const int m3_tabs_line_indicator = 2131165429;
            
            public const int m3_tabs_rounded_line_indicator = 2131165430;
            
            public const int m3_tabs_transparent_background = 2131165431;
            
            public const int material_cursor_drawable = 2131165432;
            
            public const int material_ic_calendar_black_24dp = 2131165433;
            
            public const int material_ic_clear_black_24dp = 2131165434;
            
            public const int material_ic_edit_black_24dp = 2131165435;
            
            public const int material_ic_keyboard_arrow_left_black_24dp = 2131165436;
            
            public const int material_ic_keyboard_arrow_next_black_24dp = 2131165437;
            
            public const int material_ic_keyboard_arrow_previous_black_24dp = 2131165438;
            
            public const int material_ic_keyboard_arrow_right_black_24dp = 2131165439;
            
            public const int material_ic_menu_arrow_down_black_24dp = 2131165440;
            
            public const int material_ic_menu_arrow_up_black_24dp = 2131165441;
            
            public const int menu_selection_item_background = 2131165442;
            
            public const int menu_selection_item_ripple_background = 2131165443;
            
            public const int menu_selection_selecting_item_background = 2131165444;
            
            public const int month_chevron_ripple = 2131165445;
            
            public const int mtrl_dialog_background = 2131165446;
            
            public const int mtrl_dropdown_arrow = 2131165447;
            
            public const int mtrl_ic_arrow_drop_down = 2131165448;
            
            public const int mtrl_ic_arrow_drop_up = 2131165449;
            
            public const int mtrl_ic_cancel = 2131165450;
            
            public const int mtrl_ic_error = 2131165451;
            
            public const int mtrl_navigation_bar_item_background = 2131165452;
            
            public const int mtrl_popupmenu_background = 2131165453;
            
            public const int mtrl_popupmenu_background_overlay = 2131165454;
            
            public const int mtrl_tabs_default_indicator = 2131165455;
            
            public const int navigation_empty_icon = 2131165456;
            
            public const int notification_action_background = 2131165457;
            
            public const int notification_bg = 2131165458;
            
            public const int notification_bg_low = 2131165459;
            
            public const int notification_bg_low_normal = 2131165460;
            
            public const int notification_bg_low_pressed = 2131165461;
            
            public const int notification_bg_normal = 2131165462;
            
            public const int notification_bg_normal_pressed = 2131165463;
            
            public const int notification_icon_background = 2131165464;
            
            public const int notification_template_icon_bg = 2131165465;
            
            public const int notification_template_icon_low_bg = 2131165466;
            
            public const int notification_tile_bg = 2131165467;
            
            public const int notify_panel_notification_icon_bg = 2131165468;
            
            public const int pinned_background = 2131165469;
            
            public const int pinned_not_selected = 2131165470;
            
            public const int pinned_selection = 2131165471;
            
            public const int preference_list_divider_material = 2131165472;
            
            public const int recycler_grid_divider = 2131165473;
            
            public const int recycler_item_divider = 2131165474;
            
            public const int ripple_effect = 2131165475;
            
            public const int rounded_corners = 2131165476;
            
            public const int rounded_inbox_counter = 2131165477;
            
            public const int signature_control_background = 2131165478;
            
            public const int splash_loading = 2131165479;
            
            public const int splash_screen = 2131165480;
            
            public const int test_custom_background = 2131165481;
            
            public const int test_level_drawable = 2131165482;
            
            public const int tooltip_frame_dark = 2131165483;
            
            public const int tooltip_frame_light = 2131165484;
            
            public const int vector_action_bar_logo = 2131165485;
            
            public const int vector_app_logo = 2131165486;
            
            public const int vector_bluetooth = 2131165487;
            
            public const int vector_camera = 2131165488;
            
            public const int vector_camera_scan = 2131165489;
            
            public const int vector_logo_notification = 2131165490;
            
            public const int vector_elberix_brandlogo = 2131165491;
            
            public const int vector_elberix_logo_no_text = 2131165492;
            
            public const int vector_elberix_logo_text = 2131165493;
            
            public const int vector_openid = 2131165494;
            
            public const int vector_studio_launch = 2131165495;
            
            public const int vector_text_logo = 2131165496;
            
            public const int w_0 = 2131165497;
            
            public const int w_0_bg = 2131165498;
            
            public const int w_1 = 2131165499;
            
            public const int w_1_bg = 2131165500;
            
            public const int w_2 = 2131165501;
            
            public const int w_2_bg = 2131165502;
            
            public const int w_3 = 2131165503;
            
            public const int w_3_bg = 2131165504;
            
            public const int w_4 = 2131165505;
            
            public const int w_4_bg = 2131165506;
            
            public const int w_5 = 2131165507;
            
            public const int w_5_bg = 2131165508;
            
            public const int w_6 = 2131165509;
            
            public const int w_6_bg = 2131165510;
            
            public const int w_7 = 2131165511;
            
            public const int w_7_bg = 2131165512;
            
            public const int w_8 = 2131165513;
            
            public const int w_8_bg = 2131165514;
            
            public const int w_9 = 2131165515;
            
            public const int w_9_bg = 2131165516;
            
            public const int w_arrow_left = 2131165517;
            
            public const int w_arrow_left_bg = 2131165518;
            
            public const int w_arrow_right = 2131165519;
            
            public const int w_arrow_right_bg = 2131165520;
            
            public const int w_arrows_left = 2131165521;
            
            public const int w_arrows_left_bg = 2131165522;
            
            public const int w_arrows_right = 2131165523;
            
            public const int w_arrows_right_bg = 2131165524;
            
            public const int w_banana = 2131165525;
            
            public const int w_banana_bg = 2131165526;
            
            public const int w_barcode = 2131165527;
            
            public const int w_barcode_bg = 2131165528;
            
            public const int w_bell = 2131165529;
            
            public const int w_bell_bg = 2131165530;
            
            public const int w_bolt = 2131165531;
            
            public const int w_bolt_bg = 2131165532;
            
            public const int w_book = 2131165533;
            
            public const int w_book_bg = 2131165534;
            
            public const int w_box = 2131165535;
            
            public const int w_box_bg = 2131165536;
            
            public const int w_bug = 2131165537;
            
            public const int w_bug_bg = 2131165538;
            
            public const int w_calendar = 2131165539;
            
            public const int w_calendar_bg = 2131165540;
            
            public const int w_cart = 2131165541;
            
            public const int w_cart_bg = 2131165542;
            
            public const int w_chart = 2131165543;
            
            public const int w_chart_bg = 2131165544;
            
            public const int w_chart_paper = 2131165545;
            
            public const int w_chart_paper_bg = 2131165546;
            
            public const int w_check = 2131165547;
            
            public const int w_check_bg = 2131165548;
            
            public const int w_checklist = 2131165549;
            
            public const int w_checklist_bg = 2131165550;
            
            public const int w_clock = 2131165551;
            
            public const int w_clock_bg = 2131165552;
            
            public const int w_cloud = 2131165553;
            
            public const int w_cloud_and_moon = 2131165554;
            
            public const int w_cloud_and_moon_bg = 2131165555;
            
            public const int w_cloud_and_sun = 2131165556;
            
            public const int w_cloud_and_sun_bg = 2131165557;
            
            public const int w_cloud_bg = 2131165558;
            
            public const int w_cloud_rain_and_sun = 2131165559;
            
            public const int w_cloud_rain_and_sun_bg = 2131165560;
            
            public const int w_cloudy = 2131165561;
            
            public const int w_cloudy_bg = 2131165562;
            
            public const int w_cogwheel = 2131165563;
            
            public const int w_cogwheel_bg = 2131165564;
            
            public const int w_coins = 2131165565;
            
            public const int w_coins_bg = 2131165566;
            
            public const int w_construction = 2131165567;
            
            public const int w_construction_bg = 2131165568;
            
            public const int w_contact = 2131165569;
            
            public const int w_contact_bg = 2131165570;
            
            public const int w_crop = 2131165571;
            
            public const int w_crop_bg = 2131165572;
            
            public const int w_crops = 2131165573;
            
            public const int w_crops_bg = 2131165574;
            
            public const int w_default = 2131165575;
            
            public const int w_document = 2131165576;
            
            public const int w_document_bg = 2131165577;
            
            public const int w_drill = 2131165578;
            
            public const int w_drill_bg = 2131165579;
            
            public const int w_drop = 2131165580;
            
            public const int w_drop_bg = 2131165581;
            
            public const int w_ecology = 2131165582;
            
            public const int w_ecology_2 = 2131165583;
            
            public const int w_ecology_2_bg = 2131165584;
            
            public const int w_ecology_bg = 2131165585;
            
            public const int w_email = 2131165586;
            
            public const int w_email_bg = 2131165587;
            
            public const int w_energy = 2131165588;
            
            public const int w_energy_bg = 2131165589;
            
            public const int w_envelope = 2131165590;
            
            public const int w_envelope_bg = 2131165591;
            
            public const int w_factory = 2131165592;
            
            public const int w_factory_bg = 2131165593;
            
            public const int w_fertilizer = 2131165594;
            
            public const int w_fertilizer_bg = 2131165595;
            
            public const int w_fields = 2131165596;
            
            public const int w_fields_bg = 2131165597;
            
            public const int w_firstaid = 2131165598;
            
            public const int w_firstaid_bg = 2131165599;
            
            public const int w_fog = 2131165600;
            
            public const int w_fog_bg = 2131165601;
            
            public const int w_forklift = 2131165602;
            
            public const int w_forklift_bg = 2131165603;
            
            public const int w_hamburger = 2131165604;
            
            public const int w_hamburger_bg = 2131165605;
            
            public const int w_happy = 2131165606;
            
            public const int w_happy_bg = 2131165607;
            
            public const int w_hardhat = 2131165608;
            
            public const int w_hardhat_bg = 2131165609;
            
            public const int w_house = 2131165610;
            
            public const int w_house_bg = 2131165611;
            
            public const int w_inbox = 2131165612;
            
            public const int w_inbox_bg = 2131165613;
            
            public const int w_info = 2131165614;
            
            public const int w_info_bg = 2131165615;
            
            public const int w_invoice = 2131165616;
            
            public const int w_invoice_bg = 2131165617;
            
            public const int w_letter = 2131165618;
            
            public const int w_letter_bg = 2131165619;
            
            public const int w_lifebouy = 2131165620;
            
            public const int w_lifebouy_bg = 2131165621;
            
            public const int w_light_bulb = 2131165622;
            
            public const int w_light_bulb_bg = 2131165623;
            
            public const int w_lightning_and_rain_cloud = 2131165624;
            
            public const int w_lightning_and_rain_cloud_bg = 2131165625;
            
            public const int w_lightning_cloud = 2131165626;
            
            public const int w_lightning_cloud_bg = 2131165627;
            
            public const int w_lock = 2131165628;
            
            public const int w_lock_bg = 2131165629;
            
            public const int w_magnify = 2131165630;
            
            public const int w_magnify_bg = 2131165631;
            
            public const int w_map = 2131165632;
            
            public const int w_map_bg = 2131165633;
            
            public const int w_mast = 2131165634;
            
            public const int w_mast_bg = 2131165635;
            
            public const int w_message = 2131165636;
            
            public const int w_message_bg = 2131165637;
            
            public const int w_messages = 2131165638;
            
            public const int w_messages_bg = 2131165639;
            
            public const int w_mobile_phone = 2131165640;
            
            public const int w_mobile_phone_bg = 2131165641;
            
            public const int w_moon = 2131165642;
            
            public const int w_moon_bg = 2131165643;
            
            public const int w_notification = 2131165644;
            
            public const int w_notification_bg = 2131165645;
            
            public const int w_num = 2131165646;
            
            public const int w_num_bg = 2131165647;
            
            public const int w_office = 2131165648;
            
            public const int w_office_bg = 2131165649;
            
            public const int w_oil = 2131165650;
            
            public const int w_oil_bg = 2131165651;
            
            public const int w_pallet = 2131165652;
            
            public const int w_pallet_bg = 2131165653;
            
            public const int w_paper_clip = 2131165654;
            
            public const int w_paper_clip_bg = 2131165655;
            
            public const int w_papers = 2131165656;
            
            public const int w_papers_bg = 2131165657;
            
            public const int w_pen = 2131165658;
            
            public const int w_pen_bg = 2131165659;
            
            public const int w_person_construction = 2131165660;
            
            public const int w_person_construction_bg = 2131165661;
            
            public const int w_person_fieldservice = 2131165662;
            
            public const int w_person_fieldservice_bg = 2131165663;
            
            public const int w_person_logistics = 2131165664;
            
            public const int w_person_logistics_bg = 2131165665;
            
            public const int w_person_project = 2131165666;
            
            public const int w_person_project_bg = 2131165667;
            
            public const int w_person_sales = 2131165668;
            
            public const int w_person_sales_bg = 2131165669;
            
            public const int w_person_service = 2131165670;
            
            public const int w_person_service_bg = 2131165671;
            
            public const int w_phone = 2131165672;
            
            public const int w_phone_bg = 2131165673;
            
            public const int w_pickup = 2131165674;
            
            public const int w_pickup_bg = 2131165675;
            
            public const int w_pin = 2131165676;
            
            public const int w_pin_1 = 2131165677;
            
            public const int w_pin_1_bg = 2131165678;
            
            public const int w_pin_bg = 2131165679;
            
            public const int w_plane = 2131165680;
            
            public const int w_plane_bg = 2131165681;
            
            public const int w_plus = 2131165682;
            
            public const int w_plus_bg = 2131165683;
            
            public const int w_printer = 2131165684;
            
            public const int w_printer_bg = 2131165685;
            
            public const int w_question = 2131165686;
            
            public const int w_question_bg = 2131165687;
            
            public const int w_rail = 2131165688;
            
            public const int w_rail_bg = 2131165689;
            
            public const int w_rain_cloud = 2131165690;
            
            public const int w_rain_cloud_bg = 2131165691;
            
            public const int w_recording = 2131165692;
            
            public const int w_recording_bg = 2131165693;
            
            public const int w_reload = 2131165694;
            
            public const int w_reload_bg = 2131165695;
            
            public const int w_report = 2131165696;
            
            public const int w_report_bg = 2131165697;
            
            public const int w_sad = 2131165698;
            
            public const int w_sad_bg = 2131165699;
            
            public const int w_seed = 2131165700;
            
            public const int w_seed_bg = 2131165701;
            
            public const int w_seeds = 2131165702;
            
            public const int w_seeds_bg = 2131165703;
            
            public const int w_send_mail = 2131165704;
            
            public const int w_send_mail_bg = 2131165705;
            
            public const int w_shelf = 2131165706;
            
            public const int w_shelf_bg = 2131165707;
            
            public const int w_small_0 = 2131165708;
            
            public const int w_small_1 = 2131165709;
            
            public const int w_small_2 = 2131165710;
            
            public const int w_small_3 = 2131165711;
            
            public const int w_small_4 = 2131165712;
            
            public const int w_small_5 = 2131165713;
            
            public const int w_small_6 = 2131165714;
            
            public const int w_small_7 = 2131165715;
            
            public const int w_small_8 = 2131165716;
            
            public const int w_small_9 = 2131165717;
            
            public const int w_small_arrow_down = 2131165718;
            
            public const int w_small_arrow_left = 2131165719;
            
            public const int w_small_arrow_right = 2131165720;
            
            public const int w_small_arrow_up = 2131165721;
            
            public const int w_small_check = 2131165722;
            
            public const int w_small_cogwheel = 2131165723;
            
            public const int w_small_cross = 2131165724;
            
            public const int w_small_download = 2131165725;
            
            public const int w_small_exclamation = 2131165726;
            
            public const int w_small_heart = 2131165727;
            
            public const int w_small_info = 2131165728;
            
            public const int w_small_info_new = 2131165729;
            
            public const int w_small_magnify = 2131165730;
            
            public const int w_small_pen = 2131165731;
            
            public const int w_small_plus = 2131165732;
            
            public const int w_small_question = 2131165733;
            
            public const int w_small_return = 2131165734;
            
            public const int w_small_star = 2131165735;
            
            public const int w_small_warning = 2131165736;
            
            public const int w_snooz = 2131165737;
            
            public const int w_snooz_bg = 2131165738;
            
            public const int w_snow_cloud = 2131165739;
            
            public const int w_snow_cloud_bg = 2131165740;
            
            public const int w_sprout = 2131165741;
            
            public const int w_sprout_bg = 2131165742;
            
            public const int w_sun = 2131165743;
            
            public const int w_sun_bg = 2131165744;
            
            public const int w_tractor = 2131165745;
            
            public const int w_tractor_bg = 2131165746;
            
            public const int w_train = 2131165747;
            
            public const int w_train_bg = 2131165748;
            
            public const int w_tram1 = 2131165749;
            
            public const int w_tram1_bg = 2131165750;
            
            public const int w_tram2 = 2131165751;
            
            public const int w_tram2_bg = 2131165752;
            
            public const int w_trashcan = 2131165753;
            
            public const int w_trashcan_bg = 2131165754;
            
            public const int w_trolley = 2131165755;
            
            public const int w_trolley_bg = 2131165756;
            
            public const int w_truck = 2131165757;
            
            public const int w_truck_bg = 2131165758;
            
            public const int w_user = 2131165759;
            
            public const int w_user_bg = 2131165760;
            
            public const int w_user_group = 2131165761;
            
            public const int w_user_group_bg = 2131165762;
            
            public const int w_warning = 2131165763;
            
            public const int w_warning_bg = 2131165764;
            
            public const int w_wind = 2131165765;
            
            public const int w_wind_bg = 2131165766;
            
            public const int w_windy_cloud = 2131165767;
            
            public const int w_windy_cloud_bg = 2131165768;
            
            public const int w_wrench = 2131165769;
            
            public const int w_wrench_bg = 2131165770;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
    }
}
#pragma warning restore 1591
