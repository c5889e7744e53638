/*
 * Holds the display data for one row of the sections list, and the template selector branches on
 * its Type. Only ImageSource raises a change notification, so bound views see later changes to it
 * alone; every other property must be set before binding.
 */
using Xamarin.Forms;
using MvvmHelpers;

namespace SelraRa.ViewModels.Sections
{
    public class SectionsCellViewModel : BaseViewModel
    {
        string imageSource;

        public string Type { get; set; }
        public string OpenType { get; set; }
        public string Name { get; set; }
        public string SectionTitle { get; set; }
        public string ParentSectionName { get; set; }
        public string ParentSectionTitle { get; set; }
        public string Url { get; set; }

        public string ImageSource
        {
            get { return imageSource; }
            set { SetProperty(ref imageSource, value); }
        }

        public bool IsExpanded { get; set; }
        public Color Color { get; set; }
        public bool IsPremium { get; set; }
        public bool IsPremiumBadge { get; set; }
    }
}
