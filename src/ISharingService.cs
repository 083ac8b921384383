namespace drabera
{
    // Condivisione tramite il pannello del telefono: un collegamento, un testo o, con type "png", un'immagine in base64
    public interface ISharingService
    {
        void Execute(string content, string type, string title);
    }
}
