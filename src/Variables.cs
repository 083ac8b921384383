/*
 * Static settings read by MainPage; each JsonProperty attribute names the field's JSON key, and
 * LocaleId feeds the home address.
 */
using Newtonsoft.Json;
using Xamarin.Forms;

namespace drabera
{

    public class Variables
    {

        [JsonProperty("LocaleId")]
        public static string LocaleId = "";

        [JsonProperty("OneSignalAppId")]
        public static string OneSignalAppId = "YOUR_ONESIGNAL_APP_ID";

        [JsonProperty("CodiceAppAnaliticheDroid")]
        public static string CodiceAppAnaliticheDroid = "YOUR_APPCENTER_ANDROID_APP_SECRET";

        [JsonProperty("CodiceAppAnaliticheIos")]
        public static string CodiceAppAnaliticheIos = "YOUR_APPCENTER_IOS_APP_SECRET";


        [JsonProperty("BackgroundColor")]
        public static string _backgroundColor { get; set; }
        /// <summary>
        /// Parses _backgroundColor as a hex colour, or returns Transparent when it is null.
        /// </summary>
        public static Color BackgroundColor { get => _backgroundColor == null ? Color.Transparent : Color.FromHex(_backgroundColor); set => _backgroundColor = null; }

    }
}
