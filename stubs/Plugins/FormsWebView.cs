// Stands in for Xam.Plugin.WebView's FormsWebView: renders nothing, keeps the page history and the page's JavaScript bridges.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xam.Plugin.WebView.Abstractions.Enumerations
{
    public enum WebViewContentType
    {
        Internet
    }
}

namespace Xam.Plugin.WebView.Abstractions
{
    public class FormsWebView : View
    {
        readonly List<string> history = new List<string>();
        readonly Dictionary<string, Action<string>> callbacks = new Dictionary<string, Action<string>>();

        public event EventHandler OnNavigationStarted;
        public event EventHandler OnNavigationCompleted;
        public event EventHandler OnNavigationError;

        public string Source { get; set; }
        public Enumerations.WebViewContentType ContentType { get; set; }

        // L'ultima pagina aperta
        public string CurrentSource => history.Count > 0 ? history[history.Count - 1] : null;
        public bool CanGoBack => history.Count > 1;

        /// <summary>
        /// Unlike the plugin, opening loads nothing: it only records the address and raises
        /// OnNavigationStarted, so Loaded or Failed must be called to finish the navigation.
        /// </summary>
        public void Open(string url)
        {
            history.Add(url);
            OnNavigationStarted?.Invoke(this, EventArgs.Empty);
        }

        public void Loaded() => OnNavigationCompleted?.Invoke(this, EventArgs.Empty);

        public void Failed() => OnNavigationError?.Invoke(this, EventArgs.Empty);

        public void GoBack()
        {
            history.RemoveAt(history.Count - 1);
            OnNavigationStarted?.Invoke(this, EventArgs.Empty);
        }

        public void Refresh() => OnNavigationStarted?.Invoke(this, EventArgs.Empty);

        public Task ClearHistoryAsync()
        {
            history.RemoveRange(0, history.Count - 1);
            return Task.CompletedTask;
        }

        public void AddLocalCallback(string name, Action<string> action) => callbacks[name] = action;

        // La pagina chiama un bridge; un nome sconosciuto non fa nulla
        public void Call(string name, string data)
        {
            if (callbacks.TryGetValue(name, out var action))
            {
                action(data);
            }
        }

        public Task<string> InjectJavascriptAsync(string js)
        {
            // The script is only printed, never run, so the result is always null here.
            Console.WriteLine("page runs: " + js);
            return Task.FromResult<string>(null);
        }
    }
}
