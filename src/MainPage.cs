/*
 * Hosts a web app in a full-screen FormsWebView and lets its pages reach native features through
 * named local callbacks. The constructor builds the web view and wires its navigation events to a
 * loading indicator, a five-second timer and the NavigationError flag. It then registers the
 * callbacks and stacks a background image, a label, the web view, the loader and a reload button
 * in one absolute layout. The reload button's visibility is bound to NavigationError: a failed
 * navigation shows the button, and a click refreshes the page and hides it. Each callback takes
 * the string sent by the page and passes it to the static Services, Xamarin.Essentials or the
 * permissions plugin. The video permission callback is the one that answers, by dispatching a DOM
 * event back into the page.
 */
using System;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;
using Xam.Plugin.WebView.Abstractions;
using Xamarin.Forms;
using Newtonsoft.Json;
using Xamarin.Essentials;
using System.Timers;

namespace drabera
{

    public class MainPage : ContentPage
    {
        Xam.Plugin.WebView.Abstractions.FormsWebView webView;
        System.Timers.Timer timerLoading;
        ActivityIndicator loader;


        /// <summary>
        /// Hardware back moves back in web history only when history exists and the lowercased
        /// current address contains neither "/serate" nor "/home". On those pages, or with no
        /// history, the base page handles the press. Returning true tells the platform that the
        /// press was consumed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {

            if (webView.CanGoBack && !webView.CurrentSource.ToLower().Contains("/serate") && !webView.CurrentSource.ToLower().Contains("/home"))
            {
                webView.GoBack();
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }


        bool navigationError;
        /// <summary>
        /// The setter raises PropertyChanged, which is how the reload button's IsVisible binding
        /// learns about every change.
        /// </summary>
        public bool NavigationError
        {
            get => navigationError;
            set
            {
                navigationError = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Rebuilt on each read from Variables.LocaleId and the runtime platform, so it uses
        /// whatever LocaleId holds when the constructor assigns Source. Every platform other than
        /// Android is sent as "ios".
        /// </summary>
        private string HomeUrl { get => $"https://webapp.locali-app.example/SceltaLocale?localeid={Variables.LocaleId}&tipodispositivo={(Device.RuntimePlatform == Device.Android ? "android" : "ios")}"; }

        Image backgroundImage = new Image();

        public MainPage()
        {
            // Started when a navigation begins and stopped when it completes or fails. If five
            // seconds pass first, Elapsed hides the loader while the page keeps loading. AutoReset
            // keeps its default, so the timer fires every five seconds until it is stopped.
            timerLoading = new Timer(5000);
            timerLoading.Elapsed += TimerLoading_Elapsed;

            BackgroundColor = Variables.BackgroundColor;

            var reloadButton = new Button()
            {
                BackgroundColor = Color.Black,
                TextColor = Color.White,
                Text = "Ricarica",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BindingContext = this
            };

            reloadButton.Clicked += NavigationReload_Clicked;
            // BindingContext is this page, so the button is visible only while NavigationError is
            // true.
            reloadButton.SetBinding(VisualElement.IsVisibleProperty, nameof(this.NavigationError));

            loader = new ActivityIndicator() { IsRunning = true, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };

            


            webView = new Xam.Plugin.WebView.Abstractions.FormsWebView()
            {
                BackgroundColor = Color.Transparent,
                ContentType = Xam.Plugin.WebView.Abstractions.Enumerations.WebViewContentType.Internet,
                Source = HomeUrl,
            };

            // Each handler applies its UI changes through BeginInvokeOnMainThread, so they run on
            // the main thread whatever thread raises the event.
            webView.OnNavigationStarted += (c, e) => Device.BeginInvokeOnMainThread(() => { loader.IsVisible = true; timerLoading.Start(); });
            webView.OnNavigationCompleted += (c, e) => Device.BeginInvokeOnMainThread(() => { loader.IsVisible = false; timerLoading.Stop(); });
            // An error also sets NavigationError, which reveals the reload button. Only a click on
            // that button clears the flag again.
            webView.OnNavigationError += (c, e) => Device.BeginInvokeOnMainThread(() => { loader.IsVisible = false; timerLoading.Stop(); NavigationError = true; });


            #region Local_Callback

            //Permesso Audio Video per iOS

            webView.AddLocalCallback("Bridge_PermissionVideo", async (str) =>
            {
                

                Console.WriteLine("richiesto permission video");

                // Both statuses are checked first. If either is not granted, both are requested
                // together and the statuses are replaced with the request results, so the check
                // below sees the user's answer.
                var cameraStatus = await Plugin.Permissions.PermissionsImplementation.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Camera);
                var microphoneStatus = await Plugin.Permissions.PermissionsImplementation.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Microphone);
                if (cameraStatus != PermissionStatus.Granted || microphoneStatus != PermissionStatus.Granted)
                {
                    var results = await Plugin.Permissions.PermissionsImplementation.Current.RequestPermissionsAsync(new Permission[] { Plugin.Permissions.Abstractions.Permission.Camera, Plugin.Permissions.Abstractions.Permission.Microphone });
                    cameraStatus = results[Plugin.Permissions.Abstractions.Permission.Camera];
                    microphoneStatus = results[Plugin.Permissions.Abstractions.Permission.Microphone];
                }
                else if (cameraStatus != PermissionStatus.Granted)
                {
                    await Plugin.Permissions.PermissionsImplementation.Current.RequestPermissionsAsync(new Permission[] { Plugin.Permissions.Abstractions.Permission.Camera });
                }
                else if (microphoneStatus != PermissionStatus.Granted)
                {
                    await Plugin.Permissions.PermissionsImplementation.Current.RequestPermissionsAsync(new Permission[] { Plugin.Permissions.Abstractions.Permission.Microphone });
                }
                
                
                // A 'bridge_video_permission_granted' event is dispatched on the first body
                // element only when both permissions are granted. On refusal the page gets no
                // reply.
                if (cameraStatus == PermissionStatus.Granted && microphoneStatus == PermissionStatus.Granted)
                    await webView.InjectJavascriptAsync(@"
                    var event = new Event('bridge_video_permission_granted'); 
                    var elem = document.getElementsByTagName('body')[0];
                    elem.dispatchEvent(event);
");
            });

            //Sharing di una stringa
            webView.AddLocalCallback("Bridge_ShareString", (str) =>
            {
                Console.WriteLine("richiesto share string: " + str);
                SharingUri sharingUri = null;
                try
                {
                    // The string is first parsed as JSON with Title and Url. A parse failure is
                    // swallowed and sharingUri stays null, so the raw string is shared with an
                    // empty title instead.
                    sharingUri = JsonConvert.DeserializeObject<SharingUri>(str);
                }
                catch
                {

                }

                if (sharingUri != null)
                {
                    Services.Sharing.Execute(sharingUri.Url, "", sharingUri.Title);
                }
                else
                    Services.Sharing.Execute(str, "", "");
            });

            //Sharing di un immagine
            webView.AddLocalCallback("Bridge_ShareCode", (str) =>
            {
                Console.WriteLine("richiesto share immagine");
                // Unlike Bridge_ShareString, this passes "png" as the second argument and no
                // title.
                Services.Sharing.Execute(str, "png", "");
            });


            //Iscrizione ad external id
            webView.AddLocalCallback("Bridge_OneSignalExternalId", (str) =>
            {
                Console.WriteLine("richiesto Bridge_OneSignalExternalId");
                // The string is forwarded unchanged to the registered notification service.
                Services.OneSignalNotificationService.SetOneSignalExternalId(str);
            });

            // Accendi e spegni la torcia in base all'attivazione 
            webView.AddLocalCallback("Bridge_Flashlight", async (str) =>
            {
                try
                {
                    // Only the exact strings "on" and "off" act; any other value does nothing.
                    // Flashlight errors are written to the console and never reported back to the
                    // page.
                    if (str == "on")
                    {
                        await Flashlight.TurnOnAsync();
                    }
                    if (str == "off")
                    {
                        await Flashlight.TurnOffAsync();
                    }
                }
                catch (FeatureNotSupportedException)
                {
                    Console.WriteLine("error flashlight: not supported");
                }
                catch (PermissionException pEx)
                {
                    Console.WriteLine("error flashlight: permissions needed" + pEx);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error flashlight:" + ex);
                }
            });

            //Apertura di un collegamento sul browser di sistema 
            webView.AddLocalCallback("Bridge_OpenLink", (str) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Strings that don't parse as absolute URIs are ignored. Valid ones are opened
                    // by the system through Device.OpenUri, outside the web view.
                    if (Uri.TryCreate(str, UriKind.Absolute, out var uri))
                        Device.OpenUri(uri);
                });
            });

            //Pulizia della cronologia di navigazione
            webView.AddLocalCallback("Bridge_ClearNavigationStack", async (str) =>
            {
                try
                {
                    // A failure is only written to the console; the page is not told.
                    await webView.ClearHistoryAsync();
                }
                catch(Exception e)
                {
                    Console.WriteLine("error cleaning navigation history:" + e);
                }
            });

    #endregion

    // Layout principale con sfondo, avviso di connessione lenta, web view, loader e pulsante di ricarica
    var masterLayout = new AbsoluteLayout
            {
                BackgroundColor = Color.Transparent,
            };

            // The label is added before the web view, so it is drawn beneath it.
            var slowConnectionLabel = new Label(){Text = "connessione lenta...", HorizontalTextAlignment =  TextAlignment.Center};


            
            var backButton = new Button()
            {
                TextColor = Color.White,
                Text = "<-",
            };
            backButton.Clicked += (c, e) =>
            {
                webView.GoBack();
            };

            
            //Background con logo
            AbsoluteLayout.SetLayoutBounds(backgroundImage, new Rectangle(.5, .5, .5, .5));
            // With AbsoluteLayoutFlags.All the bounds are proportional, so (.5, .5, .5, .5)
            // centers the image at half the layout's width and height.
            AbsoluteLayout.SetLayoutFlags(backgroundImage, AbsoluteLayoutFlags.All);

            //pannello connessione lenta
            AbsoluteLayout.SetLayoutBounds(slowConnectionLabel, new Rectangle(.5, .1, .5, .5));
            AbsoluteLayout.SetLayoutFlags(slowConnectionLabel, AbsoluteLayoutFlags.All);

            //Posizione visualizzazione web View
            AbsoluteLayout.SetLayoutBounds(webView, new Rectangle(0, 0, 1, 1));
            // The web view, the loader and the reload button each take the whole layout, and the
            // ones added later are drawn on top.
            AbsoluteLayout.SetLayoutFlags(webView, AbsoluteLayoutFlags.All);

            //Posizione Loader
            AbsoluteLayout.SetLayoutBounds(loader, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loader, AbsoluteLayoutFlags.All);

            //Poszione Bottone Navigazione
            AbsoluteLayout.SetLayoutBounds(reloadButton, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(reloadButton, AbsoluteLayoutFlags.All);


            #region Background
            if (Device.RuntimePlatform == Device.iOS) backgroundImage.Source = ImageSource.FromFile("AppIconLauncher");
            else if (Device.RuntimePlatform == Device.Android) backgroundImage.Source  = ImageSource.FromFile("splashscreen");

            // Children are added in drawing order: background, label, web view, loader, reload
            // button. The reload button therefore sits above everything else.
            masterLayout.Children.Add(backgroundImage);

            #endregion
            #region masterLayout
            masterLayout.Children.Add(slowConnectionLabel);
            masterLayout.Children.Add(webView);
            masterLayout.Children.Add(loader);
            masterLayout.Children.Add(reloadButton);
            #endregion



            #region Pagina Principal

            // On iOS the layout goes into a grid below a transparent row 30 units high, which
            // moves the web content down. Other platforms use the layout directly.
            if (Device.RuntimePlatform == Device.iOS)
            {
                var grid = new Grid()
                {
                    RowDefinitions = {
                    new RowDefinition() { Height = GridLength.Auto },
                    new RowDefinition() { Height = GridLength.Star },
                    }
                };
                grid.Children.Add(new BoxView { HeightRequest = 30, BackgroundColor = Color.Transparent }, 0, 0);
                grid.Children.Add(masterLayout, 0, 1);

                Content = grid;
            }
            else
            Content = masterLayout;
            #endregion
        }

        /// <summary>
        /// Refresh reloads the current page, and clearing the flag hides the button. If the reload
        /// fails again, OnNavigationError sets the flag back.
        /// </summary>
        private void NavigationReload_Clicked(object sender, EventArgs e)
        {
            webView.Refresh();
            NavigationError = false;
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread, so the loader change is posted to the main
        /// thread. This handler only hides the loader; it does not stop the timer.
        /// </summary>
        private void TimerLoading_Elapsed(object sender, ElapsedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                loader.IsVisible = false;
            });
        }
    }
}
