/*
 * Turns the Xamarin.Forms named label sizes into fixed font sizes, once, in the static
 * constructor, so every size is set the first time the class is used. A line width is derived from
 * a screen density that is set from outside. ScreenDensity has to be set before Hairline is read,
 * because Hairline divides by it each time.
 */
using Xamarin.Forms;

namespace SelraRa.Styles
{
    public class StyleKitHelper
    {
        public static double ScreenDensity { get; set; }

        /// <summary>
        /// Computed on every read: a density of 2 gives 0.5. A density still at its default of 0
        /// gives positive infinity, because double division by zero does not throw.
        /// </summary>
        public static double Hairline => 1 / ScreenDensity;

        public static double FontSizeBody { get; private set; }
        public static double FontSizeCaption { get; private set; }
        public static double FontSizeDefault { get; private set; }
        public static double FontSizeHeader { get; private set; }
        public static double FontSizeLarge { get; private set; }
        public static double FontSizeMedium { get; private set; }
        public static double FontSizeMicro { get; private set; }
        public static double FontSizeSmall { get; private set; }
        public static double FontSizeSubtitle { get; private set; }
        public static double FontSizeTitle { get; private set; }

        public static double FontSizeAndroidSmallIosMedium { get; private set; }


        static StyleKitHelper()
        {
            // Only the Android desktop idiom is scaled up: a named size of 14 becomes 16.8 there
            // and stays 14 on every other target.
            var fontMultiplier = Device.RuntimePlatform == Device.Android && Device.Idiom == TargetIdiom.Desktop ? 1.2 : 1;

            FontSizeBody = Device.GetNamedSize(NamedSize.Body, typeof(Label)) * fontMultiplier;
            FontSizeCaption = Device.GetNamedSize(NamedSize.Caption, typeof(Label)) * fontMultiplier;
            FontSizeDefault = Device.GetNamedSize(NamedSize.Default, typeof(Label)) * fontMultiplier;
            FontSizeHeader = Device.GetNamedSize(NamedSize.Header, typeof(Label)) * fontMultiplier;
            FontSizeLarge = Device.GetNamedSize(NamedSize.Large, typeof(Label)) * fontMultiplier;
            FontSizeMedium = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) * fontMultiplier;
            FontSizeMicro = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) * fontMultiplier;
            FontSizeSmall = Device.GetNamedSize(NamedSize.Small, typeof(Label)) * fontMultiplier;
            FontSizeSubtitle = Device.GetNamedSize(NamedSize.Subtitle, typeof(Label)) * fontMultiplier;
            FontSizeTitle = Device.GetNamedSize(NamedSize.Title, typeof(Label)) * fontMultiplier;

            // Picks the Medium named size on iOS and Small on every other platform, both scaled by
            // the same multiplier as the rest.
            FontSizeAndroidSmallIosMedium = Device.RuntimePlatform == Device.iOS ? Device.GetNamedSize(NamedSize.Medium, typeof(Label)) * fontMultiplier : Device.GetNamedSize(NamedSize.Small, typeof(Label)) * fontMultiplier;

        }
    }
}
