/*
 * Title and URL parsed from JSON by Bridge_ShareString before sharing.
 */
namespace drabera
{

    public class SharingUri
    {
        public string Title { get; set; }
        public string Url { get; set; }
    }
}
