/*
 * Picks the row template for a news list from the Type string on each NewsRowViewModel. Every
 * supported type maps to exactly one template property, which is set by whoever builds the
 * selector. Phone and tablet variants are told apart only by the type string, so the row builder
 * decides the layout for the device. An unknown type, or a template property left unset, yields
 * null.
 */
using SelraRa.ViewModels.News.Items;
using Xamarin.Forms;

namespace SelraRa.ViewModels.News
{
    public class NewsSectionStoryDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Paired phone and tablet templates; which one is used depends only on the row's Type, not
        /// on Device.Idiom.
        /// </summary>
        public DataTemplate TitlePhoneTemplate { get; set; }
        public DataTemplate TitleTabletTemplate { get; set; }
        public DataTemplate NewsNormalPhoneTemplate { get; set; }
        public DataTemplate NewsBigPhoneTemplate { get; set; }
        public DataTemplate NewsTripleTabletTemplate { get; set; }
        public DataTemplate NewsDashboardTabletTemplate { get; set; }
        public DataTemplate NewsBigTabletTemplate { get; set; }
        public DataTemplate PodcastPhoneTemplate { get; set; }
        public DataTemplate PodcastFullPhoneTemplate { get; set; }
        public DataTemplate PodcastTabletTemplate { get; set; }
        public DataTemplate PodcastFullTabletTemplate { get; set; }
        public DataTemplate ColumnistsHorizontalPhoneTemplate { get; set; }
        public DataTemplate ColumnistsHorizontalTabletTemplate { get; set; }
        public DataTemplate SponsoredNewsPhoneTemplate { get; set; }
        public DataTemplate SponsoredNewsTabletTemplate { get; set; }
        /// <summary>
        /// The two phone superdashboard layouts and the five numbered tablet layouts are chosen by
        /// their own type strings, such as "superdash_3_tablet".
        /// </summary>
        public DataTemplate SuperdashBigPhoneTemplate { get; set; }
        public DataTemplate SuperdashNormalPhoneTemplate { get; set; }
        public DataTemplate Superdash1TabletTemplate { get; set; }
        public DataTemplate Superdash2TabletTemplate { get; set; }
        public DataTemplate Superdash3TabletTemplate { get; set; }
        public DataTemplate Superdash4TabletTemplate { get; set; }
        public DataTemplate Superdash5TabletTemplate { get; set; }
        public DataTemplate PuzzlesPhoneTemplate { get; set; }
        public DataTemplate PuzzlesTabletTemplate { get; set; }
        /// <summary>
        /// Static rows share NewsItemViewStaticItemModel; buttons and banners differ only in the
        /// template chosen here.
        /// </summary>
        public DataTemplate StaticItemButtonsOpenUrlTemplate { get; set; }
        public DataTemplate StaticItemBannersOpenUrlTemplate { get; set; }
        /// <summary>
        /// Used for rows whose type is "ads_googleadmanager_banner"; the row's AdItem holds the ad
        /// fields to bind.
        /// </summary>
        public DataTemplate AdsGoogleAdManagerBanner { get; set; }
        /// <summary>
        /// Used for "notifications_subscribe_category" rows, whose NotificationItem holds the
        /// subscribe switch.
        /// </summary>
        public DataTemplate NotificationsCategorySubscribeTemplate { get; set; }
        public DataTemplate NewsNotificationPhoneTemplate { get; set; }
        public DataTemplate NewsNotificationTabletTemplate { get; set; }

        /// <summary>
        /// Matching is exact and case-sensitive, so "Title_Phone" falls to the default case and
        /// returns null.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Any item that is not a NewsRowViewModel makes this cast throw InvalidCastException.
            var rowModel = ((NewsRowViewModel)item);

            switch (rowModel.Type)
            {
                case "title_phone":
                    return TitlePhoneTemplate;
                case "title_tablet":
                    return TitleTabletTemplate;
                case "news_normal_phone":
                    return NewsNormalPhoneTemplate;
                case "news_big_phone":
                    return NewsBigPhoneTemplate;
                case "news_triple_tablet":
                    return NewsTripleTabletTemplate;
                case "news_dashboard_tablet":
                    return NewsDashboardTabletTemplate;
                case "news_big_tablet":
                    return NewsBigTabletTemplate;
                case "podcasts_phone":
                    return PodcastPhoneTemplate;
                case "podcasts_full_phone":
                    return PodcastFullPhoneTemplate;
                case "podcasts_tablet":
                    return PodcastTabletTemplate;
                case "podcasts_full_tablet":
                    return PodcastFullTabletTemplate;
                case "columnists_horizontal_phone":
                    return ColumnistsHorizontalPhoneTemplate;
                case "columnists_horizontal_tablet":
                    return ColumnistsHorizontalTabletTemplate;
                case "sponsored_news_phone":
                    return SponsoredNewsPhoneTemplate;
                case "sponsored_news_tablet":
                    return SponsoredNewsTabletTemplate;
                case "superdash_big_phone":
                    return SuperdashBigPhoneTemplate;
                case "superdash_normal_phone":
                    return SuperdashNormalPhoneTemplate;
                case "superdash_1_tablet":
                    return Superdash1TabletTemplate;
                case "superdash_2_tablet":
                    return Superdash2TabletTemplate;
                case "superdash_3_tablet":
                    return Superdash3TabletTemplate;
                case "superdash_4_tablet":
                    return Superdash4TabletTemplate;
                case "superdash_5_tablet":
                    return Superdash5TabletTemplate;
                case "puzzles_phone":
                    return PuzzlesPhoneTemplate;
                case "puzzles_tablet":
                    return PuzzlesTabletTemplate;
                case "static_buttons_openurl":
                    return StaticItemButtonsOpenUrlTemplate;
                case "static_banners_openurl":
                    return StaticItemBannersOpenUrlTemplate;
                case "ads_googleadmanager_banner":
                    return AdsGoogleAdManagerBanner;
                case "notifications_subscribe_category":
                    return NotificationsCategorySubscribeTemplate;
                case "news_notification_phone":
                    return NewsNotificationPhoneTemplate;
                case "news_notification_tablet":
                    return NewsNotificationTabletTemplate;
                // Unknown or null types return null, so no template is supplied for that row.
                default:
                    return null;
            }
        }
    }
}
