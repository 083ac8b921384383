using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xam.Plugin.WebView.Abstractions;
using Xamarin.Forms;
using Xunit;

namespace drabera
{
    // Ogni lavoro dell'app, sul telefono di prova come lo avvia Program.Start
    public class MainPageTests
    {
        /// <summary>
        /// An address other than the start page, so opening it adds a second history entry and
        /// makes going back possible.
        /// </summary>
        const string Menu = "https://webapp.locali-app.example/Locale/menu";

        static FormsWebView WebView(MainPage page) => Program.Find<FormsWebView>(page).First();

        static FormsWebView StartWebView() => WebView(Program.Start("Android"));

        // Quello che i sostituti stampano mentre gira l'azione
        static string Output(Action action)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restored in finally so that a failing action doesn't leave later output
                // captured.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void Start_ApreLaHomeDelLocaleNelLayoutDellaPiattaforma()
        {
            // Set before Start because the start address is built when the page is created; "42"
            // shows up as localeid=42 in both addresses.
            Variables.LocaleId = "42";

            // The platform name picks both the tipodispositivo value, in lower case, and the root
            // layout: AbsoluteLayout for Android, Grid for iOS.
            var android = Program.Start("Android");
            Assert.Equal("https://webapp.locali-app.example/SceltaLocale?localeid=42&tipodispositivo=android", WebView(android).CurrentSource);
            Assert.IsType<AbsoluteLayout>(android.Content);

            var ios = Program.Start("iOS");
            Assert.Equal("https://webapp.locali-app.example/SceltaLocale?localeid=42&tipodispositivo=ios", WebView(ios).CurrentSource);
            Assert.IsType<Grid>(ios.Content);
        }

        [Fact]
        public void Navigazione_LoaderEPulsanteRicarica()
        {
            var page = Program.Start("Android");
            var webView = WebView(page);
            var loader = Program.Find<ActivityIndicator>(page).First();
            var reloadButton = Program.Find<Button>(page).First();

            // Starting a navigation shows the loader; a failure hides it and shows the reload
            // button.
            webView.Open(Menu);
            Assert.True(loader.IsVisible);
            webView.Failed();
            Assert.False(loader.IsVisible);
            Assert.True(reloadButton.IsVisible);

            // Reloading hides the button and shows the loader again on the same page, with no new
            // history entry, since CurrentSource is still Menu.
            reloadButton.SendClicked();
            Assert.False(reloadButton.IsVisible);
            Assert.True(loader.IsVisible);
            Assert.Equal(Menu, webView.CurrentSource);
            webView.Loaded();
            Assert.False(loader.IsVisible);
        }

        [Fact]
        public void ConnessioneLenta_IlLoaderSiNascondeDopoCinqueSecondi()
        {
            var loader = Program.Find<ActivityIndicator>(Program.Start("Android")).First();

            // Neither Loaded nor Failed is sent, so only a timer can hide the loader; SpinUntil
            // waits up to 7000 ms and returns false if it is still shown.
            Assert.True(loader.IsVisible);
            Assert.True(SpinWait.SpinUntil(() => !loader.IsVisible, 7000));
        }

        [Fact]
        public void TastoIndietro()
        {
            var page = Program.Start("Android");
            var webView = WebView(page);
            var home = webView.CurrentSource;

            webView.Open(Menu);
            // With two entries the page handles the back press and returns to the start page.
            Assert.True(page.SendBackButtonPressed());
            Assert.Equal(home, webView.CurrentSource);

            webView.Open("https://webapp.locali-app.example/Locale/Serate");
            // On Serate and on Home the page does not handle the back press and returns false,
            // which Program.Main treats as the app closing, even though earlier pages are still in
            // history.
            Assert.False(page.SendBackButtonPressed());
            webView.Open("https://webapp.locali-app.example/Home");
            Assert.False(page.SendBackButtonPressed());

            webView.Open(Menu);
            // Clearing the stack leaves only the current page in history, so there is nothing to
            // go back to and the page stays on Menu.
            webView.Call("Bridge_ClearNavigationStack", "");
            Assert.False(page.SendBackButtonPressed());
            Assert.Equal(Menu, webView.CurrentSource);
        }

        [Fact]
        public void Condivisione_LinkTestoEImmagine()
        {
            var webView = StartWebView();
            var png = new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 };

            var output = Output(() =>
            {
                // A JSON object shares its Url under its Title, while plain text is shared with an
                // empty title, hence the two spaces after "share sheet:".
                webView.Call("Bridge_ShareString", "{\"Title\":\"Sabato\",\"Url\":\"https://x.example/s/1\"}");
                webView.Call("Bridge_ShareString", "ciao a tutti");
                webView.Call("Bridge_ShareCode", "data:image/png;base64," + Convert.ToBase64String(png));
            });

            Assert.Contains("share sheet: Sabato https://x.example/s/1", output);
            Assert.Contains("share sheet:  ciao a tutti", output);
            // The shared image is written to a temporary .png file whose path is printed, so the
            // file is read back and its bytes are compared with the ones sent.
            Assert.Equal(png, File.ReadAllBytes(Regex.Match(output, @"share sheet:  (\S+\.png)").Groups[1].Value));
        }

        [Fact]
        public void NotifichePush_ExternalId()
        {
            var webView = StartWebView();

            // The id reaches the push service unchanged, which prints it next to
            // Variables.OneSignalAppId.
            var output = Output(() => webView.Call("Bridge_OneSignalExternalId", "utente-17"));

            Assert.Contains($"push {Variables.OneSignalAppId}: external id utente-17", output);
        }

        [Fact]
        public void PermessoVideo_ChiedeCameraEMicrofonoPoiAvvisaLaPagina()
        {
            var webView = StartWebView();
            var permissions = Plugin.Permissions.PermissionsImplementation.Current;

            // When permission is denied, no script mentioning bridge_video_permission_granted
            // runs; once it is allowed, Camera and Microphone are asked for in that order and only
            // then is the page told through an injected script.
            permissions.PersonAllows = false;
            Assert.DoesNotContain("bridge_video_permission_granted", Output(() => webView.Call("Bridge_PermissionVideo", "")));
            permissions.PersonAllows = true;
            var output = Output(() => webView.Call("Bridge_PermissionVideo", ""));

            Assert.Matches(new Regex("permission dialog: Camera, Microphone.*page runs:.*bridge_video_permission_granted", RegexOptions.Singleline), output);
        }

        [Fact]
        public void ApriLink_NelBrowser()
        {
            var webView = StartWebView();

            var output = Output(() =>
            {
                // "dettagli" prints nothing at all, so the only output is the browser line for the
                // absolute address.
                webView.Call("Bridge_OpenLink", "dettagli");
                webView.Call("Bridge_OpenLink", "https://example.org/a");
            });

            Assert.Equal("browser opens: https://example.org/a", output.Trim());
        }
    }
}
