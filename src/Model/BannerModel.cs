/*
 * One banner entry: an image reference and a url, both strings.
 */
namespace melriMex.Model
{
    public class BannerModel
    {
        public string bannerimage { get; set; }
        public string url { get; set; }
    }
}
