namespace drabera
{
    // Servizio delle notifiche push
    public interface IOneSignalNotificationService
    {
        void SetOneSignalExternalId(string externalId);
    }
}
