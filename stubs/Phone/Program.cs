// Stands in for a phone's head project: it starts the app on the stand-in platform and plays the page and the person, a line of input at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using Xam.Plugin.WebView.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace drabera
{
    public static class Program
    {
        public static MainPage Start(string runtimePlatform)
        {
            var platform = new PlatformServices(runtimePlatform);
            // Setting the platform services by hand here replaces the platform setup that
            // Xamarin.Forms performs on a phone before the app is created.
            Device.PlatformServices = platform;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
            Services.Sharing = new ShareSheet();
            Services.OneSignalNotificationService = new PushNotifications(Variables.OneSignalAppId);

            var page = (MainPage)new App().MainPage;
            // Come il renderer del telefono, la web view apre la sua Source
            var webView = Find<FormsWebView>(page).First();
            webView.Open(webView.Source);
            return page;
        }

        public static IEnumerable<T> Find<T>(Element element)
        {
            return ((IElementController)element).Descendants().OfType<T>();
        }

        public static void Main(string[] args)
        {
            var page = Start(args.Length > 0 ? args[0] : Device.Android);
            var webView = Find<FormsWebView>(page).First();
            var loader = Find<ActivityIndicator>(page).First();
            var reloadButton = Find<Button>(page).First();

            var line = "";
            do
            {
                var words = line.Split(new[] { ' ' }, 2);
                var data = words.Length > 1 ? words[1] : "";
                switch (words[0])
                {
                    case "":
                        break;
                    case "open":
                        webView.Open(data);
                        break;
                    case "loaded":
                        webView.Loaded();
                        break;
                    case "failed":
                        webView.Failed();
                        break;
                    case "tap":
                        Find<Button>(page).FirstOrDefault(b => b.IsVisible && b.Text == data)?.SendClicked();
                        break;
                    case "deny":
                        Plugin.Permissions.PermissionsImplementation.Current.PersonAllows = false;
                        break;
                    case "back":
                        // A false result means the page did not handle the back button, and the
                        // loop then ends, as on Android, where such a press closes the app.
                        if (!page.SendBackButtonPressed())
                        {
                            Console.WriteLine("the app closes");
                            return;
                        }
                        break;
                    default:
                        webView.Call(words[0], data);
                        break;
                }
                Console.WriteLine($"[{webView.CurrentSource} | loader {(loader.IsVisible ? "on" : "off")} | Ricarica {(reloadButton.IsVisible ? "shown" : "hidden")}]");
            }
            while ((line = Console.ReadLine()) != null);
        }
    }
}
