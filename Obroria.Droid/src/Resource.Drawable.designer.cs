#pragma warning disable 1591

namespace Obroria.Droid
{
	public partial class Resource
	{
		
		public partial class Drawable
		{
			
			public const int abc_ab_share_pack_mtrl_alpha = 2131165195;
			
			public const int abc_action_bar_item_background_material = 2131165196;
			
			public const int abc_btn_borderless_material = 2131165197;
			
			public const int abc_btn_check_material = 2131165198;
			
			public const int abc_btn_check_material_anim = 2131165199;
			
			public const int abc_btn_check_to_on_mtrl_000 = 2131165200;
			
			public const int abc_btn_check_to_on_mtrl_015 = 2131165201;
			
			public const int abc_btn_colored_material = 2131165202;
			
			public const int abc_btn_default_mtrl_shape = 2131165203;
			
			public const int abc_btn_radio_material = 2131165204;
			
			public const int abc_btn_radio_material_anim = 2131165205;
			
			public const int abc_btn_radio_to_on_mtrl_000 = 2131165206;
			
			public const int abc_btn_radio_to_on_mtrl_015 = 2131165207;
			
			public const int abc_btn_switch_to_on_mtrl_00001 = 2131165208;
			
			public const int abc_btn_switch_to_on_mtrl_00012 = 2131165209;
			
			public const int abc_cab_background_internal_bg = 2131165210;
			
			public const int abc_cab_background_top_material = 2131165211;
			
			public const int abc_cab_background_top_mtrl_alpha = 2131165212;
			
			public const int abc_control_background_material = 2131165213;
			
			public const int abc_dialog_material_background = 2131165214;
			
			public const int abc_edit_text_material = 2131165215;
			
			public const int abc_ic_ab_back_material = 2131165216;
			
			public const int abc_ic_arrow_drop_right_black_24dp = 2131165217;
			
			public const int abc_ic_clear_material = 2131165218;
			
			public const int abc_ic_commit_search_api_mtrl_alpha = 2131165219;
			
			public const int abc_ic_go_search_api_material = 2131165220;
			
			public const int abc_ic_menu_copy_mtrl_am_alpha = 2131165221;
			
			public const int abc_ic_menu_cut_mtrl_alpha = 2131165222;
			
			public const int abc_ic_menu_overflow_material = 2131165223;
			
			public const int abc_ic_menu_paste_mtrl_am_alpha = 2131165224;
			
			public const int abc_ic_menu_selectall_mtrl_alpha = 2131165225;
			
			public const int abc_ic_menu_share_mtrl_alpha = 2131165226;
			
			public const int abc_ic_search_api_material = 2131165227;
			
			public const int abc_ic_star_black_16dp = 2131165228;
			
			public const int abc_ic_star_black_36dp = 2131165229;
			
			public const int abc_ic_star_black_48dp = 2131165230;
			
			public const int abc_ic_star_half_black_16dp = 2131165231;
			
			public const int abc_ic_star_half_black_36dp = 2131165232;
			
			public const int abc_ic_star_half_black_48dp = 2131165233;
			
			public const int abc_ic_voice_search_api_material = 2131165234;
			
			public const int abc_item_background_holo_dark = 2131165235;
			
			public const int abc_item_background_holo_light = 2131165236;
			
			public const int abc_list_divider_material = 2131165237;
			
			public const int abc_list_divider_mtrl_alpha = 2131165238;
			
			public const int abc_list_focused_holo = 2131165239;
			
			public const int abc_list_longpressed_holo = 2131165240;
			
			public const int abc_list_pressed_holo_dark = 2131165241;
			
			public const int abc_list_pressed_holo_light = 2131165242;
			
			public const int abc_list_selector_background_transition_holo_dark = 2131165243;
			
			public const int abc_list_selector_background_transition_holo_light = 2131165244;
			
			public const int abc_list_selector_disabled_holo_dark = 2131165245;
			
			public const int abc_list_selector_disabled_holo_light = 2131165246;
			
			public const int abc_list_selector_holo_dark = 2131165247;
			
			public const int abc_list_selector_holo_light = 2131165248;
			
			public const int abc_menu_hardkey_panel_mtrl_mult = 2131165249;
			
			public const int abc_popup_background_mtrl_mult = 2131165250;
			
			public const int abc_ratingbar_indicator_material = 2131165251;
			
			public const int abc_ratingbar_material = 2131165252;
			
			public const int abc_ratingbar_small_material = 2131165253;
			
			public const int abc_scrubber_control_off_mtrl_alpha = 2131165254;
			
			public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131165255;
			
			public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131165256;
			
			public const int abc_scrubber_primary_mtrl_alpha = 2131165257;
			
			public const int abc_scrubber_track_mtrl_alpha = 2131165258;
			
			public const int abc_seekbar_thumb_material = 2131165259;
			
			public const int abc_seekbar_tick_mark_material = 2131165260;
			
			public const int abc_seekbar_track_material = 2131165261;
			
			public const int abc_spinner_mtrl_am_alpha = 2131165262;
			
			public const int abc_spinner_textfield_background_material = 2131165263;
			
			public const int abc_switch_thumb_material = 2131165264;
			
			public const int abc_switch_track_mtrl_alpha = 2131165265;
			
			public const int abc_tab_indicator_material = 2131165266;
			
			public const int abc_tab_indicator_mtrl_alpha = 2131165267;
			
			public const int abc_text_cursor_material = 2131165268;
			
			public const int abc_text_select_handle_left_mtrl_dark = 2131165269;
			
			public const int abc_text_select_handle_left_mtrl_light = 2131165270;
			
			public const int abc_text_select_handle_middle_mtrl_dark = 2131165271;
			
			public const int abc_text_select_handle_middle_mtrl_light = 2131165272;
			
			public const int abc_text_select_handle_right_mtrl_dark = 2131165273;
			
			public const int abc_text_select_handle_right_mtrl_light = 2131165274;
			
			public const int abc_textfield_activated_mtrl_alpha = 2131165275;
			
			public const int abc_textfield_default_mtrl_alpha = 2131165276;
			
			public const int abc_textfield_search_activated_mtrl_alpha = 2131165277;
			
			public const int abc_textfield_search_default_mtrl_alpha = 2131165278;
			
			public const int abc_textfield_search_material = 2131165279;
			
			public const int abc_vector_test = 2131165280;
			
			public const int aircare280_background_good = 2131165281;
			
			public const int aircare280_background_moderate = 2131165282;
			
			public const int aircare280_background_off = 2131165283;
			
			public const int aircare280_background_poor = 2131165284;
			
			public const int aircare280_illustration = 2131165285;
			
			public const int aircare_background = 2131165286;
			
			public const int aircare_illustration = 2131165287;
			
			public const int auto_replenishment_banner = 2131165288;
			
			public const int auto_replenishment_icon = 2131165289;
			
			public const int Avatar1 = 2131165290;
			
			public const int Avatar10 = 2131165291;
			
			public const int Avatar11 = 2131165292;
			
			public const int Avatar12 = 2131165293;
			
			public const int Avatar13 = 2131165294;
			
			public const int Avatar14 = 2131165295;
			
			public const int Avatar15 = 2131165296;
			
			public const int Avatar16 = 2131165297;
			
			public const int Avatar17 = 2131165298;
			
			public const int Avatar18 = 2131165299;
			
			public const int Avatar19 = 2131165300;
			
			public const int Avatar2 = 2131165301;
			
			public const int Avatar20 = 2131165302;
			
			public const int Avatar21 = 2131165303;
			
			public const int Avatar22 = 2131165304;
			
			public const int Avatar23 = 2131165305;
			
			public const int Avatar24 = 2131165306;
			
			public const int Avatar25 = 2131165307;
			
			public const int Avatar26 = 2131165308;
			
			public const int Avatar27 = 2131165309;
			
			public const int Avatar28 = 2131165310;
			
			public const int Avatar29 = 2131165311;
			
			public const int Avatar3 = 2131165312;
			
			public const int Avatar30 = 2131165313;
			
			public const int Avatar4 = 2131165314;
			
			public const int Avatar5 = 2131165315;
			
			public const int Avatar6 = 2131165316;
			
			public const int Avatar7 = 2131165317;
			
			public const int Avatar8 = 2131165318;
			
			public const int Avatar9 = 2131165319;
			
			public const int avd_hide_password = 2131165320;
			
			public const int avd_show_password = 2131165321;
			
			public const int background_blur = 2131165322;
			
			public const int background_blur_nologo = 2131165323;
			
			public const int background_gradient_navy = 2131165324;
			
			public const int border_cleaning_progress_wheel = 2131165325;
			
			public const int btn_add_product = 2131165326;
			
			public const int btn_checkbox_checked_mtrl = 2131165327;
			
			public const int btn_checkbox_checked_to_unchecked_mtrl_animation = 2131165328;
			
			public const int btn_checkbox_unchecked_mtrl = 2131165329;
			
			public const int btn_checkbox_unchecked_to_checked_mtrl_animation = 2131165330;
			
			public const int btn_radio_off_mtrl = 2131165331;
			
			public const int btn_radio_off_to_on_mtrl_animation = 2131165332;
			
			public const int btn_radio_on_mtrl = 2131165333;
			
			public const int btn_radio_on_to_off_mtrl_animation = 2131165334;
			
			public const int button_add = 2131165335;
			
			public const int button_cleaning_options = 2131165336;
			
			public const int button_dock = 2131165337;
			
			public const int button_dry_mode = 2131165338;
			
			public const int button_dry_mode_selected = 2131165339;
			
			public const int button_edit = 2131165340;
			
			public const int button_edit_name = 2131165341;
			
			public const int button_help = 2131165342;
			
			public const int button_keep_in = 2131165343;
			
			public const int button_keep_out = 2131165344;
			
			public const int button_locate = 2131165345;
			
			public const int button_no_wet_mode = 2131165346;
			
			public const int button_no_wet_mode_selected = 2131165347;
			
			public const int button_pause = 2131165348;
			
			public const int button_play = 2131165349;
			
			public const int button_ready = 2131165350;
			
			public const int button_remove = 2131165351;
			
			public const int button_room = 2131165352;
			
			public const int button_spot_clean = 2131165353;
			
			public const int button_stop_active = 2131165354;
			
			public const int button_virtual_wall = 2131165355;
			
			public const int button_wet_dry_mode = 2131165356;
			
			public const int button_wet_dry_mode_selected = 2131165357;
			
			public const int button_wet_mode = 2131165358;
			
			public const int button_wet_mode_selected = 2131165359;
			
			public const int clear_button_icon = 2131165360;
			
			public const int common_full_open_on_phone = 2131165361;
			
			public const int common_google_signin_btn_icon_dark = 2131165362;
			
			public const int common_google_signin_btn_icon_dark_focused = 2131165363;
			
			public const int common_google_signin_btn_icon_dark_normal = 2131165364;
			
			public const int common_google_signin_btn_icon_dark_normal_background = 2131165365;
			
			public const int common_google_signin_btn_icon_disabled = 2131165366;
			
			public const int common_google_signin_btn_icon_light = 2131165367;
			
			public const int common_google_signin_btn_icon_light_focused = 2131165368;
			
			public const int common_google_signin_btn_icon_light_normal = 2131165369;
			
			public const int common_google_signin_btn_icon_light_normal_background = 2131165370;
			
			public const int common_google_signin_btn_text_dark = 2131165371;
			
			public const int common_google_signin_btn_text_dark_focused = 2131165372;
			
			public const int common_google_signin_btn_text_dark_normal = 2131165373;
			
			public const int common_google_signin_btn_text_dark_normal_background = 2131165374;
			
			public const int common_google_signin_btn_text_disabled = 2131165375;
			
			public const int common_google_signin_btn_text_light = 2131165376;
			
			public const int common_google_signin_btn_text_light_focused = 2131165377;
			
			public const int common_google_signin_btn_text_light_normal = 2131165378;
			
			public const int common_google_signin_btn_text_light_normal_background = 2131165379;
			
			public const int control_button_pause = 2131165380;
			
			public const int control_button_resume = 2131165381;
			
			public const int control_button_start = 2131165382;
			
			public const int crosswave3_floor_arearug = 2131165383;
			
			public const int crosswave3_floor_hardfloor = 2131165384;
			
			public const int crosswave3_floor_multisurface = 2131165385;
			
			public const int crosswave3_floor_pet = 2131165386;
			
			public const int crosswave3_floor_wood = 2131165387;
			
			public const int crosswave_icon_dark = 2131165388;
			
			public const int crosswaveIllustration = 2131165389;
			
			public const int crosswavex7_illustration = 2131165390;
			
			public const int design_bottom_navigation_item_background = 2131165391;
			
			public const int design_fab_background = 2131165392;
			
			public const int design_ic_visibility = 2131165393;
			
			public const int design_ic_visibility_off = 2131165394;
			
			public const int design_password_eye = 2131165395;
			
			public const int design_snackbar_background = 2131165396;
			
			public const int dispense_rate_1 = 2131165397;
			
			public const int dispense_rate_2 = 2131165398;
			
			public const int dispense_rate_3 = 2131165399;
			
			public const int ev775_illustration = 2131165400;
			
			public const int googleg_disabled_color_18 = 2131165401;
			
			public const int googleg_standard_color_18 = 2131165402;
			
			public const int gradient_content_image = 2131165403;
			
			public const int history_chart_legend_aircare_icon = 2131165404;
			
			public const int history_chart_legend_crosswave_icon = 2131165405;
			
			public const int history_chart_legend_robots_icon = 2131165406;
			
			public const int history_chart_no_data = 2131165407;
			
			public const int ic_arrow_back = 2131165408;
			
			public const int ic_audiotrack_dark = 2131165409;
			
			public const int ic_audiotrack_light = 2131165410;
			
			public const int ic_checked_checkbox = 2131165411;
			
			public const int ic_dialog_close_dark = 2131165412;
			
			public const int ic_dialog_close_light = 2131165413;
			
			public const int ic_group_collapse_00 = 2131165414;
			
			public const int ic_group_collapse_01 = 2131165415;
			
			public const int ic_group_collapse_02 = 2131165416;
			
			public const int ic_group_collapse_03 = 2131165417;
			
			public const int ic_group_collapse_04 = 2131165418;
			
			public const int ic_group_collapse_05 = 2131165419;
			
			public const int ic_group_collapse_06 = 2131165420;
			
			public const int ic_group_collapse_07 = 2131165421;
			
			public const int ic_group_collapse_08 = 2131165422;
			
			public const int ic_group_collapse_09 = 2131165423;
			
			public const int ic_group_collapse_10 = 2131165424;
			
			public const int ic_group_collapse_11 = 2131165425;
			
			public const int ic_group_collapse_12 = 2131165426;
			
			public const int ic_group_collapse_13 = 2131165427;
			
			public const int ic_group_collapse_14 = 2131165428;
			
			public const int ic_group_collapse_15 = 2131165429;
			
			public const int ic_group_expand_00 = 2131165430;
			
			public const int ic_group_expand_01 = 2131165431;
			
			public const int ic_group_expand_02 = 2131165432;
			
			public const int ic_group_expand_03 = 2131165433;
			
			public const int ic_group_expand_04 = 2131165434;
			
			public const int ic_group_expand_05 = 2131165435;
			
			public const int ic_group_expand_06 = 2131165436;
			
			public const int ic_group_expand_07 = 2131165437;
			
			public const int ic_group_expand_08 = 2131165438;
			
			public const int ic_group_expand_09 = 2131165439;
			
			public const int ic_group_expand_10 = 2131165440;
			
			public const int ic_group_expand_11 = 2131165441;
			
			public const int ic_group_expand_12 = 2131165442;
			
			public const int ic_group_expand_13 = 2131165443;
			
			public const int ic_group_expand_14 = 2131165444;
			
			public const int ic_group_expand_15 = 2131165445;
			
			public const int ic_media_pause_dark = 2131165446;
			
			public const int ic_media_pause_light = 2131165447;
			
			public const int ic_media_play_dark = 2131165448;
			
			public const int ic_media_play_light = 2131165449;
			
			public const int ic_media_stop_dark = 2131165450;
			
			public const int ic_media_stop_light = 2131165451;
			
			public const int ic_menu_back = 2131165452;
			
			public const int ic_mode_dryorwet_low = 2131165453;
			
			public const int ic_mode_dryorwet_max = 2131165454;
			
			public const int ic_mode_dryorwet_mid = 2131165455;
			
			public const int ic_mr_button_connected_00_dark = 2131165456;
			
			public const int ic_mr_button_connected_00_light = 2131165457;
			
			public const int ic_mr_button_connected_01_dark = 2131165458;
			
			public const int ic_mr_button_connected_01_light = 2131165459;
			
			public const int ic_mr_button_connected_02_dark = 2131165460;
			
			public const int ic_mr_button_connected_02_light = 2131165461;
			
			public const int ic_mr_button_connected_03_dark = 2131165462;
			
			public const int ic_mr_button_connected_03_light = 2131165463;
			
			public const int ic_mr_button_connected_04_dark = 2131165464;
			
			public const int ic_mr_button_connected_04_light = 2131165465;
			
			public const int ic_mr_button_connected_05_dark = 2131165466;
			
			public const int ic_mr_button_connected_05_light = 2131165467;
			
			public const int ic_mr_button_connected_06_dark = 2131165468;
			
			public const int ic_mr_button_connected_06_light = 2131165469;
			
			public const int ic_mr_button_connected_07_dark = 2131165470;
			
			public const int ic_mr_button_connected_07_light = 2131165471;
			
			public const int ic_mr_button_connected_08_dark = 2131165472;
			
			public const int ic_mr_button_connected_08_light = 2131165473;
			
			public const int ic_mr_button_connected_09_dark = 2131165474;
			
			public const int ic_mr_button_connected_09_light = 2131165475;
			
			public const int ic_mr_button_connected_10_dark = 2131165476;
			
			public const int ic_mr_button_connected_10_light = 2131165477;
			
			public const int ic_mr_button_connected_11_dark = 2131165478;
			
			public const int ic_mr_button_connected_11_light = 2131165479;
			
			public const int ic_mr_button_connected_12_dark = 2131165480;
			
			public const int ic_mr_button_connected_12_light = 2131165481;
			
			public const int ic_mr_button_connected_13_dark = 2131165482;
			
			public const int ic_mr_button_connected_13_light = 2131165483;
			
			public const int ic_mr_button_connected_14_dark = 2131165484;
			
			public const int ic_mr_button_connected_14_light = 2131165485;
			
			public const int ic_mr_button_connected_15_dark = 2131165486;
			
			public const int ic_mr_button_connected_15_light = 2131165487;
			
			public const int ic_mr_button_connected_16_dark = 2131165488;
			
			public const int ic_mr_button_connected_16_light = 2131165489;
			
			public const int ic_mr_button_connected_17_dark = 2131165490;
			
			public const int ic_mr_button_connected_17_light = 2131165491;
			
			public const int ic_mr_button_connected_18_dark = 2131165492;
			
			public const int ic_mr_button_connected_18_light = 2131165493;
			
			public const int ic_mr_button_connected_19_dark = 2131165494;
			
			public const int ic_mr_button_connected_19_light = 2131165495;
			
			public const int ic_mr_button_connected_20_dark = 2131165496;
			
			public const int ic_mr_button_connected_20_light = 2131165497;
			
			public const int ic_mr_button_connected_21_dark = 2131165498;
			
			public const int ic_mr_button_connected_21_light = 2131165499;
			
			public const int ic_mr_button_connected_22_dark = 2131165500;
			
			public const int ic_mr_button_connected_22_light = 2131165501;
			
			public const int ic_mr_button_connected_23_dark = 2131165502;
			
			public const int ic_mr_button_connected_23_light = 2131165503;
			
			public const int ic_mr_button_connected_24_dark = 2131165504;
			
			public const int ic_mr_button_connected_24_light = 2131165505;
			
			public const int ic_mr_button_connected_25_dark = 2131165506;
			
			public const int ic_mr_button_connected_25_light = 2131165507;
			
			public const int ic_mr_button_connected_26_dark = 2131165508;
			
			public const int ic_mr_button_connected_26_light = 2131165509;
			
			public const int ic_mr_button_connected_27_dark = 2131165510;
			
			public const int ic_mr_button_connected_27_light = 2131165511;
			
			public const int ic_mr_button_connected_28_dark = 2131165512;
			
			public const int ic_mr_button_connected_28_light = 2131165513;
			
			public const int ic_mr_button_connected_29_dark = 2131165514;
			
			public const int ic_mr_button_connected_29_light = 2131165515;
			
			public const int ic_mr_button_connected_30_dark = 2131165516;
			
			public const int ic_mr_button_connected_30_light = 2131165517;
			
			public const int ic_mr_button_connecting_00_dark = 2131165518;
			
			public const int ic_mr_button_connecting_00_light = 2131165519;
			
			public const int ic_mr_button_connecting_01_dark = 2131165520;
			
			public const int ic_mr_button_connecting_01_light = 2131165521;
			
			public const int ic_mr_button_connecting_02_dark = 2131165522;
			
			public const int ic_mr_button_connecting_02_light = 2131165523;
			
			public const int ic_mr_button_connecting_03_dark = 2131165524;
			
			public const int ic_mr_button_connecting_03_light = 2131165525;
			
			public const int ic_mr_button_connecting_04_dark = 2131165526;
			
			public const int ic_mr_button_connecting_04_light = 2131165527;
			
			public const int ic_mr_button_connecting_05_dark = 2131165528;
			
			public const int ic_mr_button_connecting_05_light = 2131165529;
			
			public const int ic_mr_button_connecting_06_dark = 2131165530;
			
			public const int ic_mr_button_connecting_06_light = 2131165531;
			
			public const int ic_mr_button_connecting_07_dark = 2131165532;
			
			public const int ic_mr_button_connecting_07_light = 2131165533;
			
			public const int ic_mr_button_connecting_08_dark = 2131165534;
			
			public const int ic_mr_button_connecting_08_light = 2131165535;
			
			public const int ic_mr_button_connecting_09_dark = 2131165536;
			
			public const int ic_mr_button_connecting_09_light = 2131165537;
			
			public const int ic_mr_button_connecting_10_dark = 2131165538;
			
			public const int ic_mr_button_connecting_10_light = 2131165539;
			
			public const int ic_mr_button_connecting_11_dark = 2131165540;
			
			public const int ic_mr_button_connecting_11_light = 2131165541;
			
			public const int ic_mr_button_connecting_12_dark = 2131165542;
			
			public const int ic_mr_button_connecting_12_light = 2131165543;
			
			public const int ic_mr_button_connecting_13_dark = 2131165544;
			
			public const int ic_mr_button_connecting_13_light = 2131165545;
			
			public const int ic_mr_button_connecting_14_dark = 2131165546;
			
			public const int ic_mr_button_connecting_14_light = 2131165547;
			
			public const int ic_mr_button_connecting_15_dark = 2131165548;
			
			public const int ic_mr_button_connecting_15_light = 2131165549;
			
			public const int ic_mr_button_connecting_16_dark = 2131165550;
			
			public const int ic_mr_button_connecting_16_light = 2131165551;
			
			public const int ic_mr_button_connecting_17_dark = 2131165552;
			
			public const int ic_mr_button_connecting_17_light = 2131165553;
			
			public const int ic_mr_button_connecting_18_dark = 2131165554;
			
			public const int ic_mr_button_connecting_18_light = 2131165555;
			
			public const int ic_mr_button_connecting_19_dark = 2131165556;
			
			public const int ic_mr_button_connecting_19_light = 2131165557;
			
			public const int ic_mr_button_connecting_20_dark = 2131165558;
			
			public const int ic_mr_button_connecting_20_light = 2131165559;
			
			public const int ic_mr_button_connecting_21_dark = 2131165560;
			
			public const int ic_mr_button_connecting_21_light = 2131165561;
			
			public const int ic_mr_button_connecting_22_dark = 2131165562;
			
			public const int ic_mr_button_connecting_22_light = 2131165563;
			
			public const int ic_mr_button_connecting_23_dark = 2131165564;
			
			public const int ic_mr_button_connecting_23_light = 2131165565;
			
			public const int ic_mr_button_connecting_24_dark = 2131165566;
			
			public const int ic_mr_button_connecting_24_light = 2131165567;
			
			public const int ic_mr_button_connecting_25_dark = 2131165568;
			
			public const int ic_mr_button_connecting_25_light = 2131165569;
			
			public const int ic_mr_button_connecting_26_dark = 2131165570;
			
			public const int ic_mr_button_connecting_26_light = 2131165571;
			
			public const int ic_mr_button_connecting_27_dark = 2131165572;
			
			public const int ic_mr_button_connecting_27_light = 2131165573;
			
			public const int ic_mr_button_connecting_28_dark = 2131165574;
			
			public const int ic_mr_button_connecting_28_light = 2131165575;
			
			public const int ic_mr_button_connecting_29_dark = 2131165576;
			
			public const int ic_mr_button_connecting_29_light = 2131165577;
			
			public const int ic_mr_button_connecting_30_dark = 2131165578;
			
			public const int ic_mr_button_connecting_30_light = 2131165579;
			
			public const int ic_mr_button_disabled_dark = 2131165580;
			
			public const int ic_mr_button_disabled_light = 2131165581;
			
			public const int ic_mr_button_disconnected_dark = 2131165582;
			
			public const int ic_mr_button_disconnected_light = 2131165583;
			
			public const int ic_mr_button_grey = 2131165584;
			
			public const int ic_mtrl_chip_checked_black = 2131165585;
			
			public const int ic_mtrl_chip_checked_circle = 2131165586;
			
			public const int ic_mtrl_chip_close_circle = 2131165587;
			
			public const int ic_notification_HDPI = 2131165588;
			
			public const int ic_unchecked_checkbox = 2131165589;
			
			public const int ic_vol_mute = 2131165590;
			
			public const int ic_vol_type_speaker_dark = 2131165591;
			
			public const int ic_vol_type_speaker_group_dark = 2131165592;
			
			public const int ic_vol_type_speaker_group_light = 2131165593;
			
			public const int ic_vol_type_speaker_light = 2131165594;
			
			public const int ic_vol_type_tv_dark = 2131165595;
			
			public const int ic_vol_type_tv_light = 2131165596;
			
			public const int ic_vol_unmute = 2131165597;
			
			public const int ic_wet_dry_low = 2131165598;
			
			public const int ic_wet_dry_max = 2131165599;
			
			public const int ic_wet_dry_mid = 2131165600;
			
			public const int icon = 2131165601;
			
			public const int icon_auto = 2131165602;
			
			public const int icon_battery_charging = 2131165603;
			
			public const int icon_battery_empty = 2131165604;
			
			public const int icon_battery_full = 2131165605;
			
			public const int icon_battery_low = 2131165606;
			
			public const int icon_battery_mid = 2131165607;
			
			public const int icon_button_poweroff = 2131165608;
			
			public const int icon_button_poweron = 2131165609;
			
			public const int icon_chart_legend_blue = 2131165610;
			
			public const int icon_chart_legend_green = 2131165611;
			
			public const int icon_checked = 2131165612;
			
			public const int icon_control_bar_power_off = 2131165613;
			
			public const int icon_control_bar_power_on = 2131165614;
			
			public const int icon_control_pause = 2131165615;
			
			public const int icon_control_resume = 2131165616;
			
			public const int icon_control_start = 2131165617;
			
			public const int icon_controlbar_air280_good = 2131165618;
			
			public const int icon_controlbar_air280_moderate = 2131165619;
			
			public const int icon_controlbar_air280_off = 2131165620;
			
			public const int icon_controlbar_air280_poor = 2131165621;
			
			public const int icon_controlbar_air320 = 2131165622;
			
			public const int icon_cyan_allergen = 2131165623;
			
			public const int icon_cyan_bare_floor = 2131165624;
			
			public const int icon_cyan_button_disclosure_arrow = 2131165625;
			
			public const int icon_cyan_car_garage = 2131165626;
			
			public const int icon_cyan_carpet = 2131165627;
			
			public const int icon_cyan_cat = 2131165628;
			
			public const int icon_cyan_check = 2131165629;
			
			public const int icon_cyan_close = 2131165630;
			
			public const int icon_cyan_dirty_tank = 2131165631;
			
			public const int icon_cyan_dog = 2131165632;
			
			public const int icon_cyan_down = 2131165633;
			
			public const int icon_cyan_ecofriendly = 2131165634;
			
			public const int icon_cyan_email = 2131165635;
			
			public const int icon_cyan_formula = 2131165636;
			
			public const int icon_cyan_kids_hand = 2131165637;
			
			public const int icon_cyan_lightweight = 2131165638;
			
			public const int icon_cyan_link_popout = 2131165639;
			
			public const int icon_cyan_other = 2131165640;
			
			public const int icon_cyan_phone = 2131165641;
			
			public const int icon_cyan_stairs = 2131165642;
			
			public const int icon_cyan_start = 2131165643;
			
			public const int icon_cyan_stop = 2131165644;
			
			public const int icon_cyan_time = 2131165645;
			
			public const int icon_cyan_upholstery = 2131165646;
			
			public const int icon_data_avg_air_quality = 2131165647;
			
			public const int icon_data_clean_stars = 2131165648;
			
			public const int icon_data_distance = 2131165649;
			
			public const int icon_data_rinse = 2131165650;
			
			public const int icon_data_time = 2131165651;
			
			public const int icon_delete_schedule = 2131165652;
			
			public const int icon_demo = 2131165653;
			
			public const int icon_dev = 2131165654;
			
			public const int icon_device_card_power_off = 2131165655;
			
			public const int icon_device_card_power_on = 2131165656;
			
			public const int icon_dock = 2131165657;
			
			public const int icon_fnf = 2131165658;
			
			public const int icon_gray_down = 2131165659;
			
			public const int icon_green_check = 2131165660;
			
			public const int icon_grey_allergen = 2131165661;
			
			public const int icon_grey_bare_floor = 2131165662;
			
			public const int icon_grey_car_garage = 2131165663;
			
			public const int icon_grey_carpet = 2131165664;
			
			public const int icon_grey_cat = 2131165665;
			
			public const int icon_grey_check = 2131165666;
			
			public const int icon_grey_dog = 2131165667;
			
			public const int icon_grey_ecofriendly = 2131165668;
			
			public const int icon_grey_kids_hand = 2131165669;
			
			public const int icon_grey_lightweight = 2131165670;
			
			public const int icon_grey_other = 2131165671;
			
			public const int icon_grey_stairs = 2131165672;
			
			public const int icon_grey_upholstery = 2131165673;
			
			public const int icon_home_ecosystem = 2131165674;
			
			public const int icon_info_cyan = 2131165675;
			
			public const int icon_logo_obroria = 2131165676;
			
			public const int icon_menu = 2131165677;
			
			public const int icon_mode_max = 2131165678;
			
			public const int icon_navigation_back = 2131165679;
			
			public const int icon_nightmode_auto = 2131165680;
			
			public const int icon_nightmode_off = 2131165681;
			
			public const int icon_nightmode_on = 2131165682;
			
			public const int icon_notification = 2131165683;
			
			public const int icon_notification_new = 2131165684;
			
			public const int icon_number_circle = 2131165685;
			
			public const int icon_password_hide = 2131165686;
			
			public const int icon_password_show = 2131165687;
			
			public const int icon_pdf = 2131165688;
			
			public const int icon_plus_add_product = 2131165689;
			
			public const int icon_refresh_cyan = 2131165690;
			
			public const int icon_robot_location = 2131165691;
			
			public const int icon_sandbox = 2131165692;
			
			public const int icon_sky_blue_contact_us = 2131165693;
			
			public const int icon_success = 2131165694;
			
			public const int icon_uat = 2131165695;
			
			public const int icon_unchecked = 2131165696;
			
			public const int icon_unchecked_border = 2131165697;
			
			public const int icon_volume_high = 2131165698;
			
			public const int icon_volume_low = 2131165699;
			
			public const int icon_volume_mid = 2131165700;
			
			public const int icon_volume_mute = 2131165701;
			
			public const int icon_warning = 2131165702;
			
			public const int icon_warning_critical = 2131165703;
			
			public const int icon_warning_inactive = 2131165704;
			
			public const int icon_warning_noncritical = 2131165705;
			
			public const int icon_warning_white = 2131165706;
			
			public const int icon_wet_mode = 2131165707;
			
			public const int icon_white_allergen = 2131165708;
			
			public const int icon_white_bare_floor = 2131165709;
			
			public const int icon_white_battery_charging = 2131165710;
			
			public const int icon_white_battery_full = 2131165711;
			
			public const int icon_white_battery_mid = 2131165712;
			
			public const int icon_white_car_garage = 2131165713;
			
			public const int icon_white_carpet = 2131165714;
			
			public const int icon_white_cat = 2131165715;
			
			public const int icon_white_check = 2131165716;
			
			public const int icon_white_close = 2131165717;
			
			public const int icon_white_dock = 2131165718;
			
			public const int icon_white_dog = 2131165719;
			
			public const int icon_white_dog_cat = 2131165720;
			
			public const int icon_white_down = 2131165721;
			
			public const int icon_white_down_large = 2131165722;
			
			public const int icon_white_ecofriendly = 2131165723;
			
			public const int icon_white_edit = 2131165724;
			
			public const int icon_white_kids_hand = 2131165725;
			
			public const int icon_white_lightweight = 2131165726;
			
			public const int icon_white_link_popout = 2131165727;
			
			public const int icon_white_mode_medium_icon_pet = 2131165728;
			
			public const int icon_white_mode_normal = 2131165729;
			
			public const int icon_white_mode_turbo = 2131165730;
			
			public const int icon_white_multisurface = 2131165731;
			
			public const int icon_white_nightmode_off = 2131165732;
			
			public const int icon_white_nightmode_on = 2131165733;
			
			public const int icon_white_other = 2131165734;
			
			public const int icon_white_pattern_auto = 2131165735;
			
			public const int icon_white_pattern_quadrant = 2131165736;
			
			public const int icon_white_pattern_spot_cleanview = 2131165737;
			
			public const int icon_white_pattern_spot_ev775 = 2131165738;
			
			public const int icon_white_pattern_spot_icon_pet = 2131165739;
			
			public const int icon_white_pattern_spot_smartclean = 2131165740;
			
			public const int icon_white_settings = 2131165741;
			
			public const int icon_white_speed_high = 2131165742;
			
			public const int icon_white_stairs = 2131165743;
			
			public const int icon_white_time = 2131165744;
			
			public const int icon_white_trashcan = 2131165745;
			
			public const int icon_white_update = 2131165746;
			
			public const int icon_white_upholstery = 2131165747;
			
			public const int icon_white_warning = 2131165748;
			
			public const int icon_white_wifi_connected = 2131165749;
			
			public const int icon_white_wifi_not_connected = 2131165750;
			
			public const int icon_white_woodfloor = 2131165751;
			
			public const int icon_wifi_connected = 2131165752;
			
			public const int icon_wifi_disconnected = 2131165753;
			
			public const int iconCyanDock = 2131165754;
			
			public const int iconCyanPause = 2131165755;
			
			public const int iconCyanResume = 2131165756;
			
			public const int iconCyanSchedule = 2131165757;
			
			public const int iconCyanStuck = 2131165758;
			
			public const int illustration_aircare280_pmFilter = 2131165759;
			
			public const int illustration_aircare280_wifi = 2131165760;
			
			public const int illustration_aircare_carbonFilter = 2131165761;
			
			public const int illustration_aircare_filter = 2131165762;
			
			public const int illustration_aircare_wifi = 2131165763;
			
			public const int illustration_cleanview_wifi = 2131165764;
			
			public const int illustration_connecting_aircare = 2131165765;
			
			public const int illustration_connecting_aircare280 = 2131165766;
			
			public const int illustration_connecting_cleanview = 2131165767;
			
			public const int illustration_connecting_crosswave3 = 2131165768;
			
			public const int illustration_connecting_crosswavex7 = 2131165769;
			
			public const int illustration_connecting_ev775 = 2131165770;
			
			public const int illustration_connecting_icon_pet = 2131165771;
			
			public const int illustration_connecting_smartclean = 2131165772;
			
			public const int illustration_connecting_spinwave = 2131165773;
			
			public const int illustration_connecting_spinwave2 = 2131165774;
			
			public const int illustration_crosswave3 = 2131165775;
			
			public const int illustration_crosswave3_cleancycle = 2131165776;
			
			public const int illustration_crosswave_brush_roll = 2131165777;
			
			public const int illustration_crosswave_filter = 2131165778;
			
			public const int illustration_crosswave_formula = 2131165779;
			
			public const int illustration_crosswave_wifi = 2131165780;
			
			public const int illustration_crosswavex7 = 2131165781;
			
			public const int illustration_crosswavex7_cleancycle = 2131165782;
			
			public const int illustration_crosswavex7_wifi = 2131165783;
			
			public const int illustration_dash_replenishment_cyan = 2131165784;
			
			public const int illustration_empty_air_chart = 2131165785;
			
			public const int illustration_empty_chart = 2131165786;
			
			public const int illustration_finalizing_complete_aircare = 2131165787;
			
			public const int illustration_finalizing_complete_aircare280 = 2131165788;
			
			public const int illustration_finalizing_complete_cleanview = 2131165789;
			
			public const int illustration_finalizing_complete_crosswave3 = 2131165790;
			
			public const int illustration_finalizing_complete_crosswavex7 = 2131165791;
			
			public const int illustration_finalizing_complete_ev775 = 2131165792;
			
			public const int illustration_finalizing_complete_icon_pet = 2131165793;
			
			public const int illustration_finalizing_complete_smartclean = 2131165794;
			
			public const int illustration_finalizing_complete_spinwave = 2131165795;
			
			public const int illustration_finalizing_complete_spinwave2 = 2131165796;
			
			public const int illustration_firmware_update_needed_aircare = 2131165797;
			
			public const int illustration_firmware_update_needed_aircare280 = 2131165798;
			
			public const int illustration_firmware_update_needed_cleanview = 2131165799;
			
			public const int illustration_firmware_update_needed_crosswavex7 = 2131165800;
			
			public const int illustration_firmware_update_needed_ev775 = 2131165801;
			
			public const int illustration_firmware_update_needed_icon_pet = 2131165802;
			
			public const int illustration_firmware_update_needed_smartclean = 2131165803;
			
			public const int illustration_firmware_update_needed_spinwave = 2131165804;
			
			public const int illustration_firmware_update_needed_spinwave2 = 2131165805;
			
			public const int illustration_firmware_update_success_aircare = 2131165806;
			
			public const int illustration_firmware_update_success_aircare280 = 2131165807;
			
			public const int illustration_firmware_update_success_cleanview = 2131165808;
			
			public const int illustration_firmware_update_success_crosswave3 = 2131165809;
			
			public const int illustration_firmware_update_success_crosswavex7 = 2131165810;
			
			public const int illustration_firmware_update_success_ev775 = 2131165811;
			
			public const int illustration_firmware_update_success_icon_pet = 2131165812;
			
			public const int illustration_firmware_update_success_smartclean = 2131165813;
			
			public const int illustration_firmware_update_success_spinwave = 2131165814;
			
			public const int illustration_firmware_update_success_spinwave2 = 2131165815;
			
			public const int illustration_lostConnection = 2131165816;
			
			public const int illustration_nointernet = 2131165817;
			
			public const int illustration_nointernet_white = 2131165818;
			
			public const int illustration_phone = 2131165819;
			
			public const int illustration_schedule_conflict = 2131165820;
			
			public const int illustration_skip_for_now = 2131165821;
			
			public const int illustration_spinwave2_brushroll = 2131165822;
			
			public const int illustration_spinwave2_dry = 2131165823;
			
			public const int illustration_spinwave2_filter = 2131165824;
			
			public const int illustration_spinwave2_filterWet = 2131165825;
			
			public const int illustration_spinwave2_formula = 2131165826;
			
			public const int illustration_spinwave2_sidebrush = 2131165827;
			
			public const int illustration_spinwave2_squeegee = 2131165828;
			
			public const int illustration_spinwave2_wet = 2131165829;
			
			public const int illustration_spinwave2_wetpad = 2131165830;
			
			public const int illustration_spinwave2_wifi = 2131165831;
			
			public const int illustration_spinwave_brushroll = 2131165832;
			
			public const int illustration_spinwave_dry = 2131165833;
			
			public const int illustration_spinwave_filter = 2131165834;
			
			public const int illustration_spinwave_formula = 2131165835;
			
			public const int illustration_spinwave_sidebrush = 2131165836;
			
			public const int illustration_spinwave_wet = 2131165837;
			
			public const int illustration_spinwave_wetpad = 2131165838;
			
			public const int illustration_spinwave_wifi = 2131165839;
			
			public const int illustration_wifi_connected_success_aircare = 2131165840;
			
			public const int illustration_wifi_connected_success_aircare280 = 2131165841;
			
			public const int illustration_wifi_connected_success_cleanview = 2131165842;
			
			public const int illustration_wifi_connected_success_crosswave3 = 2131165843;
			
			public const int illustration_wifi_connected_success_crosswavex7 = 2131165844;
			
			public const int illustration_wifi_connected_success_ev775 = 2131165845;
			
			public const int illustration_wifi_connected_success_icon_pet = 2131165846;
			
			public const int illustration_wifi_connected_success_smartclean = 2131165847;
			
			public const int illustration_wifi_connected_success_spinwave = 2131165848;
			
			public const int illustration_wifi_connected_success_spinwave2 = 2131165849;
			
			public const int image_pairing_connect_a_robot = 2131165850;
			
			public const int image_turn_on_aircare280_wifi = 2131165851;
			
			public const int image_turn_on_aircare_wifi = 2131165852;
			
			public const int image_turn_on_cleanview_wifi = 2131165853;
			
			public const int image_turn_on_crosswave_wifi = 2131165854;
			
			public const int image_turn_on_crosswavex7_wifi = 2131165855;
			
			public const int image_turn_on_robot_wifi = 2131165856;
			
			public const int image_turn_on_spinwave2_wifi = 2131165857;
			
			public const int image_turn_on_spinwave_wifi = 2131165858;
			
			public const int information_question_icon = 2131165859;
			
			public const int input_layout_drop_down_icon = 2131165860;
			
			public const int inputlayout_togglecollapseicon = 2131165861;
			
			public const int inputlayout_togglevisibleicon = 2131165862;
			
			public const int large_durable_image_aircare = 2131165863;
			
			public const int large_durable_image_aircare280 = 2131165864;
			
			public const int large_durable_image_cleanview = 2131165865;
			
			public const int large_durable_image_crosswave3 = 2131165866;
			
			public const int large_durable_image_crosswavex7 = 2131165867;
			
			public const int large_durable_image_ev775 = 2131165868;
			
			public const int large_durable_image_icon_pet = 2131165869;
			
			public const int large_durable_image_smartclean = 2131165870;
			
			public const int large_durable_image_spinwave = 2131165871;
			
			public const int large_durable_image_spinwave2 = 2131165872;
			
			public const int large_durable_image_spinwave2_dry = 2131165873;
			
			public const int lightweight = 2131165874;
			
			public const int loading_spinner_cyan = 2131165875;
			
			public const int LoadingSpinnerWhite = 2131165876;
			
			public const int logo_alexa = 2131165877;
			
			public const int logo_alexa_dark = 2131165878;
			
			public const int logo_obroria_reversed = 2131165879;
			
			public const int logo_obroria_wordmark = 2131165880;
			
			public const int logo_obroria_wordmark_large = 2131165881;
			
			public const int logo_dash_replenishment = 2131165882;
			
			public const int logo_dash_replenishment_white = 2131165883;
			
			public const int logo_fb = 2131165884;
			
			public const int logo_google = 2131165885;
			
			public const int maintenance_image_aircare = 2131165886;
			
			public const int maintenance_image_aircare280 = 2131165887;
			
			public const int maintenance_image_icon_pet = 2131165888;
			
			public const int maintenance_image_icon_pet_white_accent_copper = 2131165889;
			
			public const int maintenance_image_icon_pet_white_accent_copper_ = 2131165890;
			
			public const int maintenance_image_spinwave = 2131165891;
			
			public const int maintenance_image_spinwave2 = 2131165892;
			
			public const int midtier_illustration = 2131165893;
			
			public const int modal_reminder_background = 2131165894;
			
			public const int mr_button_connected_dark = 2131165895;
			
			public const int mr_button_connected_light = 2131165896;
			
			public const int mr_button_connecting_dark = 2131165897;
			
			public const int mr_button_connecting_light = 2131165898;
			
			public const int mr_button_dark = 2131165899;
			
			public const int mr_button_dark_static = 2131165900;
			
			public const int mr_button_light = 2131165901;
			
			public const int mr_button_light_static = 2131165902;
			
			public const int mr_cast_checkbox = 2131165903;
			
			public const int mr_cast_group_seekbar_track = 2131165904;
			
			public const int mr_cast_mute_button = 2131165905;
			
			public const int mr_cast_route_seekbar_track = 2131165906;
			
			public const int mr_cast_stop = 2131165907;
			
			public const int mr_cast_thumb = 2131165908;
			
			public const int mr_dialog_close_dark = 2131165909;
			
			public const int mr_dialog_close_light = 2131165910;
			
			public const int mr_dialog_material_background_dark = 2131165911;
			
			public const int mr_dialog_material_background_light = 2131165912;
			
			public const int mr_group_collapse = 2131165913;
			
			public const int mr_group_expand = 2131165914;
			
			public const int mr_media_pause_dark = 2131165915;
			
			public const int mr_media_pause_light = 2131165916;
			
			public const int mr_media_play_dark = 2131165917;
			
			public const int mr_media_play_light = 2131165918;
			
			public const int mr_media_stop_dark = 2131165919;
			
			public const int mr_media_stop_light = 2131165920;
			
			public const int mr_vol_type_audiotrack_dark = 2131165921;
			
			public const int mr_vol_type_audiotrack_light = 2131165922;
			
			public const int mtrl_snackbar_background = 2131165923;
			
			public const int mtrl_tabs_default_indicator = 2131165924;
			
			public const int navigation_empty_icon = 2131165925;
			
			public const int notification_action_background = 2131165926;
			
			public const int notification_bg = 2131165927;
			
			public const int notification_bg_low = 2131165928;
			
			public const int notification_bg_low_normal = 2131165929;
			
			public const int notification_bg_low_pressed = 2131165930;
			
			public const int notification_bg_normal = 2131165931;
			
			public const int notification_bg_normal_pressed = 2131165932;
			
			public const int notification_icon_background = 2131165933;
			
			public const int notification_template_icon_bg = 2131165934;
			
			public const int notification_template_icon_low_bg = 2131165935;
			
			public const int notification_tile_bg = 2131165936;
			
			public const int notify_panel_notification_icon_bg = 2131165937;
			
			public const int power_on_switch_cleanview = 2131165938;
			
			public const int power_on_switch_ev775 = 2131165939;
			
			public const int power_on_switch_icon_pet = 2131165940;
			
			public const int power_on_switch_spinwave = 2131165941;
			
			public const int power_on_switch_spinwave2 = 2131165942;
			
			public const int product_brush_roll = 2131165943;
			
			public const int product_brush_roll_crosswavex7 = 2131165944;
			
			public const int product_card_image_cleanview = 2131165945;
			
			public const int product_details_aircare = 2131165946;
			
			public const int product_details_aircare280 = 2131165947;
			
			public const int product_details_cleanview = 2131165948;
			
			public const int product_details_crosswave3 = 2131165949;
			
			public const int product_details_crosswavex7 = 2131165950;
			
			public const int product_details_icon_pet = 2131165951;
			
			public const int product_details_smartclean = 2131165952;
			
			public const int product_details_spinwave = 2131165953;
			
			public const int product_details_spinwave2 = 2131165954;
			
			public const int product_filter = 2131165955;
			
			public const int product_filter_crosswavex7 = 2131165956;
			
			public const int product_formula = 2131165957;
			
			public const int product_formula_crosswavex7 = 2131165958;
			
			public const int qr_code_scanner = 2131165959;
			
			public const int r5_bumper_image = 2131165960;
			
			public const int readyclean_illustration = 2131165961;
			
			public const int robot11Illustration = 2131165962;
			
			public const int robot2Illustration = 2131165963;
			
			public const int robot_22_icon_dark = 2131165964;
			
			public const int round_launcher_icon = 2131165965;
			
			public const int round_launcher_icon_demo = 2131165966;
			
			public const int round_launcher_icon_dev = 2131165967;
			
			public const int round_launcher_icon_fnf = 2131165968;
			
			public const int round_launcher_icon_sandbox = 2131165969;
			
			public const int round_launcher_icon_uat = 2131165970;
			
			public const int shadow = 2131165971;
			
			public const int speech_bubble_icon = 2131165972;
			
			public const int spinwave2_illustration = 2131165973;
			
			public const int spinwave_illustration = 2131165974;
			
			public const int tooltip_frame_dark = 2131165975;
			
			public const int tooltip_frame_light = 2131165976;
			
			public const int user_experience_thumbs_down_active = 2131165977;
			
			public const int user_experience_thumbs_down_inactive = 2131165978;
			
			public const int user_experience_thumbs_up_active = 2131165979;
			
			public const int user_experience_thumbs_up_inactive = 2131165980;
			
			public const int voc_indicator_good_icon = 2131165981;
			
			public const int voc_indicator_mod_icon = 2131165982;
			
			public const int voc_indicator_off_icon = 2131165983;
			
			public const int voc_indicator_poor_icon = 2131165984;
			
			public const int welcome_background = 2131165985;
			
			public const int elipseshadow = 2131165986;
			
			public const int eyeIconHidden = 2131165987;
			
			public const int eyeIconVisible = 2131165988;
			
			public const int ic_cancel_circle = 2131165989;
			
			public const int ic_Logo = 2131165990;
		}
	}
}
#pragma warning restore 1591
