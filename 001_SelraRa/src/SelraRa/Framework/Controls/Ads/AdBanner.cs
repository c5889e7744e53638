/*
 * A view that only carries ad settings: six string bindable properties, all null by default, with
 * no layout or drawing logic of its own. Each CLR property reads and writes through GetValue and
 * SetValue, so values set in XAML, through a binding or in code all land in one store and raise
 * property-changed notifications. Nothing in this class acts on the values; whatever shows the ad
 * has to read them from these properties.
 */
using Xamarin.Forms;

namespace SelraRa.Framework.Controls.Ads
{
    public class AdBanner : View
    {
        /// <summary>
        /// The first argument of each Create call is the name raised in PropertyChanged when the
        /// value changes, so it is kept equal to the CLR property's name.
        /// </summary>
        public static readonly BindableProperty AdUnitPathProperty = BindableProperty.Create("AdUnitPath", typeof(string), typeof(AdBanner), null);
        /// <summary>
        /// The size is held as free text; nothing in this class parses or checks it.
        /// </summary>
        public static readonly BindableProperty AdSizeProperty = BindableProperty.Create("AdSize", typeof(string), typeof(AdBanner), null);
        public static readonly BindableProperty AdTargetingProperty = BindableProperty.Create("AdTargeting", typeof(string), typeof(AdBanner), null);
        /// <summary>
        /// Global, section and subsection targeting are stored as three separate strings and are
        /// never combined here.
        /// </summary>
        public static readonly BindableProperty AdTargetingGlobalProperty = BindableProperty.Create("AdTargetingGlobal", typeof(string), typeof(AdBanner), null);
        public static readonly BindableProperty AdTargetingSectionProperty = BindableProperty.Create("AdTargetingSection", typeof(string), typeof(AdBanner), null);
        public static readonly BindableProperty AdTargetingSubsectionProperty = BindableProperty.Create("AdTargetingSubsection", typeof(string), typeof(AdBanner), null);

        public string AdUnitPath
        {
            get { return (string)GetValue(AdUnitPathProperty); }
            set { SetValue(AdUnitPathProperty, value); }
        }

        public string AdSize
        {
            get { return (string)GetValue(AdSizeProperty); }
            set { SetValue(AdSizeProperty, value); }
        }

        public string AdTargeting
        {
            get { return (string)GetValue(AdTargetingProperty); }
            set { SetValue(AdTargetingProperty, value); }
        }

        public string AdTargetingGlobal
        {
            get { return (string)GetValue(AdTargetingGlobalProperty); }
            set { SetValue(AdTargetingGlobalProperty, value); }
        }

        public string AdTargetingSection
        {
            get { return (string)GetValue(AdTargetingSectionProperty); }
            set { SetValue(AdTargetingSectionProperty, value); }
        }

        public string AdTargetingSubsection
        {
            get { return (string)GetValue(AdTargetingSubsectionProperty); }
            set { SetValue(AdTargetingSubsectionProperty, value); }
        }
    }
}
