// Stands in for the phone's share sheet and its push-notification service: each prints what it is handed.
using System;
using System.IO;

namespace drabera
{
    public class ShareSheet : ISharingService
    {
        public void Execute(string content, string type, string title)
        {
            if (type == "png")
            {
                // L'immagine in base64, anche dietro "data:image/png;base64,", diventa un file da condividere
                var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
                File.WriteAllBytes(file, Convert.FromBase64String(content.Substring(content.IndexOf(',') + 1)));
                content = file;
            }
            Console.WriteLine($"share sheet: {title} {content}");
        }
    }

    public class PushNotifications : IOneSignalNotificationService
    {
        readonly string appId;

        public PushNotifications(string appId)
        {
            this.appId = appId;
        }

        public void SetOneSignalExternalId(string externalId) => Console.WriteLine($"push {appId}: external id {externalId}");
    }
}
