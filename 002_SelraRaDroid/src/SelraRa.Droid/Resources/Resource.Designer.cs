#pragma warning disable 1591

namespace SelraRa.Droid {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.0.93")]
    public partial class Resource {
        
        public partial class Id {
            
            static Id() {
                accelerate = 2131230734;
                accessibility_action_clickable_span = 2131230735;
                accessibility_custom_action_0 = 2131230736;
                accessibility_custom_action_1 = 2131230737;
                accessibility_custom_action_10 = 2131230738;
                accessibility_custom_action_11 = 2131230739;
                accessibility_custom_action_12 = 2131230740;
                accessibility_custom_action_13 = 2131230741;
                accessibility_custom_action_14 = 2131230742;
                accessibility_custom_action_15 = 2131230743;
                accessibility_custom_action_16 = 2131230744;
                accessibility_custom_action_17 = 2131230745;
                accessibility_custom_action_18 = 2131230746;
                accessibility_custom_action_19 = 2131230747;
                accessibility_custom_action_2 = 2131230748;
                accessibility_custom_action_20 = 2131230749;
                accessibility_custom_action_21 = 2131230750;
                accessibility_custom_action_22 = 2131230751;
                accessibility_custom_action_23 = 2131230752;
                accessibility_custom_action_24 = 2131230753;
                accessibility_custom_action_25 = 2131230754;
                accessibility_custom_action_26 = 2131230755;
                accessibility_custom_action_27 = 2131230756;
                accessibility_custom_action_28 = 2131230757;
                accessibility_custom_action_29 = 2131230758;
                accessibility_custom_action_3 = 2131230759;
                accessibility_custom_action_30 = 2131230760;
                accessibility_custom_action_31 = 2131230761;
                accessibility_custom_action_4 = 2131230762;
                accessibility_custom_action_5 = 2131230763;
                accessibility_custom_action_6 = 2131230764;
                accessibility_custom_action_7 = 2131230765;
                accessibility_custom_action_8 = 2131230766;
                accessibility_custom_action_9 = 2131230767;
                action0 = 2131230768;
                actionDown = 2131230769;
                actionDownUp = 2131230770;
                actions = 2131230789;
                actionUp = 2131230771;
                action_bar = 2131230772;
                action_bar_activity_content = 2131230773;
                action_bar_container = 2131230774;
                action_bar_root = 2131230775;
                action_bar_spinner = 2131230776;
                action_bar_subtitle = 2131230777;
                action_bar_title = 2131230778;
                action_container = 2131230779;
                action_context_bar = 2131230780;
                action_divider = 2131230781;
                action_image = 2131230782;
                action_menu_divider = 2131230783;
                action_menu_presenter = 2131230784;
                action_mode_bar = 2131230785;
                action_mode_bar_stub = 2131230786;
                action_mode_close_button = 2131230787;
                action_text = 2131230788;
                activity_chooser_view_content = 2131230790;
                @add = 2131230791;
                adjust_height = 2131230792;
                adjust_width = 2131230793;
                alertTitle = 2131230794;
                aligned = 2131230795;
                all = 2131230796;
                allStates = 2131230797;
                ALT = 2131230720;
                always = 2131230798;
                animateToEnd = 2131230799;
                animateToStart = 2131230800;
                anticipate = 2131230802;
                antiClockwise = 2131230801;
                arc = 2131230803;
                asConfigured = 2131230804;
                ask_location = 2131230805;
                @async = 2131230806;
                auto = 2131230807;
                autoComplete = 2131230808;
                autoCompleteToEnd = 2131230809;
                autoCompleteToStart = 2131230810;
                automatic = 2131230811;
                banner_close_btn = 2131230812;
                banner_webview = 2131230813;
                barrier = 2131230814;
                baseline = 2131230815;
                beginning = 2131230817;
                beginOnFirstDraw = 2131230816;
                bestChoice = 2131230818;
                bigPicImage = 2131230819;
                blocking = 2131230820;
                bottom = 2131230821;
                bottomtab_navarea = 2131230822;
                bottomtab_tabbar = 2131230823;
                BOTTOM_END = 2131230721;
                BOTTOM_START = 2131230722;
                bounce = 2131230824;
                bounceBoth = 2131230825;
                bounceEnd = 2131230826;
                bounceStart = 2131230827;
                browser_actions_header_text = 2131230828;
                browser_actions_menu_item_icon = 2131230829;
                browser_actions_menu_item_text = 2131230830;
                browser_actions_menu_items = 2131230831;
                browser_actions_menu_view = 2131230832;
                buttonPanel = 2131230833;
                cache_measures = 2131230834;
                cameratexture = 2131230835;
                cancel_action = 2131230836;
                cancel_button = 2131230837;
                carouselLeft = 2131230838;
                carouselRight = 2131230839;
                carryVelocity = 2131230840;
                center = 2131230841;
                center_horizontal = 2131230842;
                center_vertical = 2131230843;
                chain = 2131230844;
                chains = 2131230845;
                checkbox = 2131230846;
                @checked = 2131230847;
                chip = 2131230848;
                chip1 = 2131230849;
                chip2 = 2131230850;
                chip3 = 2131230851;
                chip_group = 2131230852;
                chronometer = 2131230853;
                circle_center = 2131230854;
                clear_text = 2131230855;
                clip_horizontal = 2131230856;
                clip_vertical = 2131230857;
                clockwise = 2131230858;
                closest = 2131230859;
                collapseActionView = 2131230860;
                confirm_button = 2131230861;
                constraint = 2131230862;
                container = 2131230863;
                content = 2131230864;
                contentPanel = 2131230865;
                contiguous = 2131230866;
                continuousVelocity = 2131230867;
                coordinator = 2131230868;
                cos = 2131230869;
                counterclockwise = 2131230870;
                CTRL = 2131230723;
                currentState = 2131230871;
                custom = 2131230872;
                customPanel = 2131230873;
                cut = 2131230874;
                dark = 2131230875;
                date_picker_actions = 2131230876;
                decelerate = 2131230877;
                decelerateAndComplete = 2131230878;
                decor_content_parent = 2131230879;
                default_activity_button = 2131230880;
                deltaRelative = 2131230881;
                dependency_ordering = 2131230882;
                design_bottom_sheet = 2131230883;
                design_menu_item_action_area = 2131230884;
                design_menu_item_action_area_stub = 2131230885;
                design_menu_item_text = 2131230886;
                design_navigation_view = 2131230887;
                dialog_button = 2131230888;
                dimensions = 2131230889;
                direct = 2131230890;
                disableHome = 2131230891;
                disableIntraAutoTransition = 2131230892;
                disablePostScroll = 2131230893;
                disableScroll = 2131230894;
                disjoint = 2131230895;
                display_message_desc = 2131230896;
                dragAnticlockwise = 2131230897;
                dragClockwise = 2131230898;
                dragDown = 2131230899;
                dragEnd = 2131230900;
                dragLeft = 2131230901;
                dragRight = 2131230902;
                dragStart = 2131230903;
                dragUp = 2131230904;
                dropdown_menu = 2131230905;
                easeIn = 2131230906;
                easeInOut = 2131230907;
                easeOut = 2131230908;
                east = 2131230909;
                edit_query = 2131230910;
                elastic = 2131230911;
                end = 2131230912;
                endToStart = 2131230913;
                end_padder = 2131230914;
                enterAlways = 2131230915;
                enterAlwaysCollapsed = 2131230916;
                exitUntilCollapsed = 2131230917;
                exo_ad_overlay = 2131230918;
                exo_artwork = 2131230919;
                exo_buffering = 2131230920;
                exo_content_frame = 2131230921;
                exo_controller = 2131230922;
                exo_controller_placeholder = 2131230923;
                exo_duration = 2131230924;
                exo_error_message = 2131230925;
                exo_ffwd = 2131230926;
                exo_next = 2131230927;
                exo_overlay = 2131230928;
                exo_pause = 2131230929;
                exo_play = 2131230930;
                exo_position = 2131230931;
                exo_prev = 2131230932;
                exo_progress = 2131230933;
                exo_progress_placeholder = 2131230934;
                exo_repeat_toggle = 2131230935;
                exo_rew = 2131230936;
                exo_shuffle = 2131230937;
                exo_shutter = 2131230938;
                exo_subtitles = 2131230939;
                exo_track_selection_view = 2131230940;
                exo_vr = 2131230941;
                expanded_menu = 2131230943;
                expand_activities_button = 2131230942;
                fade = 2131230944;
                fill = 2131230945;
                filled = 2131230948;
                fill_horizontal = 2131230946;
                fill_vertical = 2131230947;
                fit = 2131230949;
                fitToContents = 2131230950;
                @fixed = 2131230951;
                fixed_height = 2131230952;
                fixed_width = 2131230953;
                flip = 2131230954;
                floating = 2131230955;
                flyoutcontent_appbar = 2131230956;
                forever = 2131230957;
                fragment_container_view_tag = 2131230958;
                frost = 2131230959;
                FUNCTION = 2131230724;
                ghost_view = 2131230960;
                ghost_view_holder = 2131230961;
                gone = 2131230962;
                graph = 2131230963;
                graph_wrap = 2131230964;
                grouping = 2131230966;
                groups = 2131230967;
                group_divider = 2131230965;
                guideline = 2131230968;
                hardware = 2131230969;
                header_title = 2131230970;
                hideable = 2131230971;
                home = 2131230972;
                homeAsUp = 2131230973;
                honorRequest = 2131230974;
                horizontal_only = 2131230975;
                icon = 2131230976;
                iconview = 2131230980;
                icon_frame = 2131230977;
                icon_group = 2131230978;
                icon_only = 2131230979;
                ifRoom = 2131230981;
                ignore = 2131230982;
                ignoreRequest = 2131230983;
                image = 2131230984;
                immediateStop = 2131230985;
                inbox_webview = 2131230986;
                included = 2131230987;
                info = 2131230988;
                invisible = 2131230989;
                inward = 2131230990;
                italic = 2131230991;
                item1 = 2131230992;
                item2 = 2131230993;
                item3 = 2131230994;
                item4 = 2131230995;
                item_touch_helper_previous_elevation = 2131230996;
                jumpToEnd = 2131230997;
                jumpToStart = 2131230998;
                labeled = 2131230999;
                layout = 2131231000;
                left = 2131231001;
                leftToRight = 2131231002;
                legacy = 2131231003;
                light = 2131231004;
                line1 = 2131231005;
                line3 = 2131231006;
                linear = 2131231007;
                listMode = 2131231008;
                list_item = 2131231009;
                location_dialog_message = 2131231010;
                lottie_layer_name = 2131231011;
                main_appbar = 2131231012;
                main_tablayout = 2131231013;
                main_toolbar = 2131231014;
                main_viewpager = 2131231015;
                masked = 2131231016;
                match_constraint = 2131231017;
                match_parent = 2131231018;
                material_clock_display = 2131231019;
                material_clock_face = 2131231020;
                material_clock_hand = 2131231021;
                material_clock_period_am_button = 2131231022;
                material_clock_period_pm_button = 2131231023;
                material_clock_period_toggle = 2131231024;
                material_hour_text_input = 2131231025;
                material_hour_tv = 2131231026;
                material_label = 2131231027;
                material_minute_text_input = 2131231028;
                material_minute_tv = 2131231029;
                material_textinput_timepicker = 2131231030;
                material_timepicker_cancel_button = 2131231031;
                material_timepicker_container = 2131231032;
                material_timepicker_edit_text = 2131231033;
                material_timepicker_mode_button = 2131231034;
                material_timepicker_ok_button = 2131231035;
                material_timepicker_view = 2131231036;
                material_value_index = 2131231037;
                media_actions = 2131231038;
                media_controller_compat_view_tag = 2131231039;
                message = 2131231040;
                META = 2131230725;
                middle = 2131231041;
                mini = 2131231042;
                month_grid = 2131231043;
                month_navigation_bar = 2131231044;
                month_navigation_fragment_toggle = 2131231045;
                month_navigation_next = 2131231046;
                month_navigation_previous = 2131231047;
                month_title = 2131231048;
                motion_base = 2131231049;
                mtrl_anchor_parent = 2131231050;
                mtrl_calendar_days_of_week = 2131231052;
                mtrl_calendar_day_selector_frame = 2131231051;
                mtrl_calendar_frame = 2131231053;
                mtrl_calendar_main_pane = 2131231054;
                mtrl_calendar_months = 2131231055;
                mtrl_calendar_selection_frame = 2131231056;
                mtrl_calendar_text_input_frame = 2131231057;
                mtrl_calendar_year_selector_frame = 2131231058;
                mtrl_card_checked_layer_id = 2131231059;
                mtrl_child_content_container = 2131231060;
                mtrl_internal_children_alpha_tag = 2131231061;
                mtrl_motion_snapshot_view = 2131231062;
                mtrl_picker_fullscreen = 2131231063;
                mtrl_picker_header = 2131231064;
                mtrl_picker_header_selection_text = 2131231065;
                mtrl_picker_header_title_and_selection = 2131231066;
                mtrl_picker_header_toggle = 2131231067;
                mtrl_picker_text_input_date = 2131231068;
                mtrl_picker_text_input_range_end = 2131231069;
                mtrl_picker_text_input_range_start = 2131231070;
                mtrl_picker_title_text = 2131231071;
                mtrl_view_tag_bottom_padding = 2131231072;
                multiply = 2131231073;
                navigation_bar_item_icon_view = 2131231075;
                navigation_bar_item_labels_group = 2131231076;
                navigation_bar_item_large_label_view = 2131231077;
                navigation_bar_item_small_label_view = 2131231078;
                navigation_header_container = 2131231079;
                nav_controller_view_tag = 2131231074;
                never = 2131231080;
                neverCompleteToEnd = 2131231081;
                neverCompleteToStart = 2131231082;
                none = 2131231085;
                normal = 2131231086;
                north = 2131231087;
                noScroll = 2131231083;
                noState = 2131231084;
                notificationText = 2131231088;
                notificationTitle = 2131231089;
                notification_background = 2131231090;
                notification_main_column = 2131231091;
                notification_main_column_container = 2131231092;
                notification_main_layout = 2131231093;
                NO_DEBUG = 2131230726;
                off = 2131231094;
                on = 2131231095;
                one = 2131231096;
                outline = 2131231097;
                outward = 2131231098;
                overshoot = 2131231099;
                packed = 2131231100;
                parallax = 2131231101;
                parent = 2131231102;
                parentPanel = 2131231103;
                parentRelative = 2131231104;
                parent_matrix = 2131231105;
                password_toggle = 2131231106;
                path = 2131231107;
                pathRelative = 2131231108;
                peekHeight = 2131231109;
                percent = 2131231110;
                pin = 2131231111;
                position = 2131231112;
                postLayout = 2131231113;
                progress_circular = 2131231114;
                progress_horizontal = 2131231115;
                radio = 2131231116;
                ratio = 2131231117;
                rectangles = 2131231118;
                recycler_view = 2131231119;
                restart = 2131231120;
                reverse = 2131231121;
                reverseSawtooth = 2131231122;
                right = 2131231123;
                rightToLeft = 2131231124;
                right_icon = 2131231125;
                right_side = 2131231126;
                rounded = 2131231127;
                row_index_key = 2131231128;
                save_non_transition_alpha = 2131231129;
                save_overlay_view = 2131231130;
                sawtooth = 2131231131;
                scale = 2131231132;
                screen = 2131231133;
                scroll = 2131231134;
                scrollable = 2131231138;
                scrollIndicatorDown = 2131231135;
                scrollIndicatorUp = 2131231136;
                scrollView = 2131231137;
                search_badge = 2131231139;
                search_bar = 2131231140;
                search_button = 2131231141;
                search_close_btn = 2131231142;
                search_edit_frame = 2131231143;
                search_go_btn = 2131231144;
                search_mag_icon = 2131231145;
                search_plate = 2131231146;
                search_src_text = 2131231147;
                search_voice_btn = 2131231148;
                seekbar = 2131231149;
                seekbar_value = 2131231150;
                selected = 2131231152;
                selection_type = 2131231153;
                select_dialog_listview = 2131231151;
                sharedValueSet = 2131231154;
                sharedValueUnset = 2131231155;
                shellcontent_appbar = 2131231156;
                shellcontent_toolbar = 2131231157;
                SHIFT = 2131230727;
                shortcut = 2131231158;
                showCustom = 2131231159;
                showHome = 2131231160;
                showTitle = 2131231161;
                SHOW_ALL = 2131230728;
                SHOW_PATH = 2131230729;
                SHOW_PROGRESS = 2131230730;
                sin = 2131231162;
                skipCollapsed = 2131231163;
                skipped = 2131231164;
                slide = 2131231165;
                sliding_tabs = 2131231166;
                snackbar_action = 2131231167;
                snackbar_text = 2131231168;
                snap = 2131231169;
                snapMargins = 2131231170;
                software = 2131231171;
                south = 2131231172;
                spacer = 2131231173;
                spherical_gl_surface_view = 2131231174;
                spinner = 2131231175;
                spline = 2131231176;
                split_action_bar = 2131231177;
                spread = 2131231178;
                spread_inside = 2131231179;
                spring = 2131231180;
                square = 2131231181;
                src_atop = 2131231182;
                src_in = 2131231183;
                src_over = 2131231184;
                standard = 2131231185;
                start = 2131231186;
                startHorizontal = 2131231187;
                startNotification = 2131231188;
                startToEnd = 2131231189;
                startVertical = 2131231190;
                staticLayout = 2131231191;
                staticPostLayout = 2131231192;
                status_bar_latest_event_content = 2131231193;
                stop = 2131231194;
                stretch = 2131231195;
                submenuarrow = 2131231196;
                submit_area = 2131231197;
                supportScrollUp = 2131231198;
                surface_view = 2131231199;
                switchWidget = 2131231200;
                SYM = 2131230731;
                tabMode = 2131231201;
                tag_accessibility_actions = 2131231202;
                tag_accessibility_clickable_spans = 2131231203;
                tag_accessibility_heading = 2131231204;
                tag_accessibility_pane_title = 2131231205;
                tag_on_apply_window_listener = 2131231206;
                tag_on_receive_content_listener = 2131231207;
                tag_on_receive_content_mime_types = 2131231208;
                tag_screen_reader_focusable = 2131231209;
                tag_state_description = 2131231210;
                tag_transition_group = 2131231211;
                tag_unhandled_key_event_manager = 2131231212;
                tag_unhandled_key_listeners = 2131231213;
                tag_window_insets_animation_callback = 2131231214;
                test_checkbox_android_button_tint = 2131231215;
                test_checkbox_app_button_tint = 2131231216;
                test_radiobutton_android_button_tint = 2131231217;
                test_radiobutton_app_button_tint = 2131231218;
                text = 2131231219;
                text2 = 2131231220;
                textEnd = 2131231221;
                textinput_counter = 2131231229;
                textinput_error = 2131231230;
                textinput_helper_text = 2131231231;
                textinput_placeholder = 2131231232;
                textinput_prefix_text = 2131231233;
                textinput_suffix_text = 2131231234;
                textSpacerNoButtons = 2131231222;
                textSpacerNoTitle = 2131231223;
                textStart = 2131231224;
                textTop = 2131231225;
                texture_view = 2131231235;
                text_input_end_icon = 2131231226;
                text_input_error_icon = 2131231227;
                text_input_start_icon = 2131231228;
                time = 2131231236;
                title = 2131231237;
                titleDividerNoCustom = 2131231238;
                title_template = 2131231239;
                toggle = 2131231240;
                toolbar = 2131231241;
                top = 2131231242;
                topPanel = 2131231243;
                TOP_END = 2131230732;
                TOP_START = 2131230733;
                touch_outside = 2131231244;
                transitionToEnd = 2131231245;
                transitionToStart = 2131231246;
                transition_current_scene = 2131231247;
                transition_layout_save = 2131231248;
                transition_position = 2131231249;
                transition_scene_layoutid_cache = 2131231250;
                transition_transform = 2131231251;
                triangle = 2131231252;
                @unchecked = 2131231253;
                uniform = 2131231254;
                unlabeled = 2131231255;
                up = 2131231256;
                useLogo = 2131231257;
                vertical_only = 2131231258;
                video_decoder_gl_surface_view = 2131231259;
                view_offset_helper = 2131231260;
                view_transition = 2131231261;
                view_tree_lifecycle_owner = 2131231262;
                view_tree_saved_state_registry_owner = 2131231263;
                view_tree_view_model_store_owner = 2131231264;
                visible = 2131231265;
                visible_removing_fragment_view_tag = 2131231266;
                webview_close = 2131231267;
                webview_share = 2131231268;
                webview_top_bar = 2131231269;
                webview_view_in_browser = 2131231270;
                webview_webview = 2131231271;
                west = 2131231272;
                when_playing = 2131231273;
                wide = 2131231274;
                withinBounds = 2131231276;
                withText = 2131231275;
                wrap = 2131231277;
                wrap_content = 2131231278;
                wrap_content_constrained = 2131231279;
                xp_inbox_badge = 2131231282;
                xp_inbox_button = 2131231283;
                xp_inbox_menu_items = 2131231284;
                x_left = 2131231280;
                x_right = 2131231281;
                zero_corner_chip = 2131231285;
                zoom = 2131231286;
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public partial class Integer {
            
            // aapt resource value: 2131296256
            public static int abc_config_activityDefaultDur = 2131296256;
            
            // aapt resource value: 2131296257
            public static int abc_config_activityShortDur = 2131296257;
            
            // aapt resource value: 2131296258
            public static int app_bar_elevation_anim_duration = 2131296258;
            
            // aapt resource value: 2131296259
            public static int bottom_sheet_slide_duration = 2131296259;
            
            // aapt resource value: 2131296260
            public static int cancel_button_image_alpha = 2131296260;
            
            // aapt resource value: 2131296261
            public static int config_navAnimTime = 2131296261;
            
            // aapt resource value: 2131296262
            public static int config_tooltipAnimTime = 2131296262;
            
            // aapt resource value: 2131296263
            public static int design_snackbar_text_max_lines = 2131296263;
            
            // aapt resource value: 2131296264
            public static int design_tab_indicator_anim_duration_ms = 2131296264;
            
            // aapt resource value: 2131296265
            public static int exo_media_button_opacity_percentage_disabled = 2131296265;
            
            // aapt resource value: 2131296266
            public static int exo_media_button_opacity_percentage_enabled = 2131296266;
            
            // aapt resource value: 2131296267
            public static int google_play_services_version = 2131296267;
            
            // aapt resource value: 2131296268
            public static int hide_password_duration = 2131296268;
            
            // aapt resource value: 2131296269
            public static int material_motion_duration_long_1 = 2131296269;
            
            // aapt resource value: 2131296270
            public static int material_motion_duration_long_2 = 2131296270;
            
            // aapt resource value: 2131296271
            public static int material_motion_duration_medium_1 = 2131296271;
            
            // aapt resource value: 2131296272
            public static int material_motion_duration_medium_2 = 2131296272;
            
            // aapt resource value: 2131296273
            public static int material_motion_duration_short_1 = 2131296273;
            
            // aapt resource value: 2131296274
            public static int material_motion_duration_short_2 = 2131296274;
            
            // aapt resource value: 2131296275
            public static int material_motion_path = 2131296275;
            
            // aapt resource value: 2131296276
            public static int mtrl_badge_max_character_count = 2131296276;
            
            // aapt resource value: 2131296277
            public static int mtrl_btn_anim_delay_ms = 2131296277;
            
            // aapt resource value: 2131296278
            public static int mtrl_btn_anim_duration_ms = 2131296278;
            
            // aapt resource value: 2131296279
            public static int mtrl_calendar_header_orientation = 2131296279;
            
            // aapt resource value: 2131296280
            public static int mtrl_calendar_selection_text_lines = 2131296280;
            
            // aapt resource value: 2131296281
            public static int mtrl_calendar_year_selector_span = 2131296281;
            
            // aapt resource value: 2131296282
            public static int mtrl_card_anim_delay_ms = 2131296282;
            
            // aapt resource value: 2131296283
            public static int mtrl_card_anim_duration_ms = 2131296283;
            
            // aapt resource value: 2131296284
            public static int mtrl_chip_anim_duration = 2131296284;
            
            // aapt resource value: 2131296285
            public static int mtrl_tab_indicator_anim_duration_ms = 2131296285;
            
            // aapt resource value: 2131296286
            public static int show_password_duration = 2131296286;
            
            // aapt resource value: 2131296287
            public static int status_bar_notification_info_maxnum = 2131296287;
            static Integer() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Integer() {
            }
        }
        
        public partial class Interpolator {
            
            // aapt resource value: 2131361792
            public static int btn_checkbox_checked_mtrl_animation_interpolator_0 = 2131361792;
            
            // aapt resource value: 2131361793
            public static int btn_checkbox_checked_mtrl_animation_interpolator_1 = 2131361793;
            
            // aapt resource value: 2131361794
            public static int btn_checkbox_unchecked_mtrl_animation_interpolator_0 = 2131361794;
            
            // aapt resource value: 2131361795
            public static int btn_checkbox_unchecked_mtrl_animation_interpolator_1 = 2131361795;
            
            // aapt resource value: 2131361796
            public static int btn_radio_to_off_mtrl_animation_interpolator_0 = 2131361796;
            
            // aapt resource value: 2131361797
            public static int btn_radio_to_on_mtrl_animation_interpolator_0 = 2131361797;
            
            // aapt resource value: 2131361798
            public static int fast_out_slow_in = 2131361798;
            
            // aapt resource value: 2131361799
            public static int mtrl_fast_out_linear_in = 2131361799;
            
            // aapt resource value: 2131361800
            public static int mtrl_fast_out_slow_in = 2131361800;
            
            // aapt resource value: 2131361801
            public static int mtrl_linear = 2131361801;
            
            // aapt resource value: 2131361802
            public static int mtrl_linear_out_slow_in = 2131361802;
            static Interpolator() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Interpolator() {
            }
        }
    }
}
#pragma warning restore 1591
