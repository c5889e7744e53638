/*
 * Copies the ad unit path, size and targeting strings of a NewsItem into a flat object for an ad
 * row to bind to. It applies no defaults or checks.
 */
using SelraRa.Models.Database.News;

namespace SelraRa.ViewModels.News.Items
{
    public class NewsItemViewAdModel
    {
        public string AdUnitPath { get; set; }

        public string AdSize { get; set; }

        public string AdTargeting { get; set; }

        public string AdTargetingGlobal { get; set; }
        public string AdTargetingSection { get; set; }

        public string AdTargetingSubsection { get; set; }

        /// <summary>
        /// The item must not be null, or reading its first property throws a
        /// NullReferenceException.
        /// </summary>
        public NewsItemViewAdModel(NewsItem item)
        {
            AdUnitPath = item.AdUnitPath;
            AdSize = item.AdSize;
            AdTargeting = item.AdTargeting;
            AdTargetingGlobal = item.AdTargetingGlobal;
            AdTargetingSection = item.AdTargetingSection;
            AdTargetingSubsection = item.AdTargetingSubsection;
        }
    }
}
