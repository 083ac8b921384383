/*
 * Static holders for the sharing and notification services that MainPage calls.
 */
namespace drabera
{
    public class Services
    {
        public static ISharingService Sharing;
        public static IOneSignalNotificationService OneSignalNotificationService;
    }
}
