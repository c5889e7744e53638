/*
 * Plain data holders with no logic: the outer class wraps one nested object of user, meter and
 * paywall values.
 */
namespace SelraRa.Models.Analytics.Permutive
{
    public class PermutiveExternalData
    {
        public PermutiveExternalDataNaviga Naviga { get; set; }
    }

    public class PermutiveExternalDataNaviga
    {
        public string UserState { get; set; }

        public string UserId { get; set; }

        /// <summary>
        /// Typed as object, so it accepts a number, string or null as given, and readers must check
        /// the runtime type.
        /// </summary>
        public object ArticlesLeft { get; set; }
    
        public int MeterLevel { get; set; }
    
        public bool PaywallHit { get; set; }
    }
}
