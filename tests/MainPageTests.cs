using System;
using System.IO;
using System.Linq;
using Xam.Plugin.WebView.Abstractions;
using Xamarin.Forms;
using Xunit;

namespace drabera
{
    // Ogni lavoro dell'app, sul telefono di prova come lo avvia Program.Start
    public class MainPageTests
    {
        static FormsWebView WebView(MainPage page) => Program.Find<FormsWebView>(page).First();

        [Fact]
        public void Start_ApreLaHomeDelLocaleNelLayoutDellaPiattaforma()
        {
            Variables.LocaleId = "42";

            var android = Program.Start("Android");
            Assert.Equal("https://webapp.locali-app.example/SceltaLocale?localeid=42&tipodispositivo=android", WebView(android).CurrentSource);
            Assert.IsType<AbsoluteLayout>(android.Content);

            var ios = Program.Start("iOS");
            Assert.Equal("https://webapp.locali-app.example/SceltaLocale?localeid=42&tipodispositivo=ios", WebView(ios).CurrentSource);
            Assert.IsType<Grid>(ios.Content);
        }
    }
}
