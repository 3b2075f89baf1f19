/*
 * One top-level budget document. Most fields are strings, including the flags, so code must
 * compare them as text and not as bools.
 */
namespace melriMex.Model
{
    public class MainDocumentModel
    {
        public string Document_ID { get; set; }
        public string FinYear_ID { get; set; }
        public string Document_name { get; set; }
        public string Language { get; set; }
        /// <summary>
        /// Sub_header_flag and SubDocument_flag are strings, like is_url and Active below.
        /// </summary>
        public string Sub_header_flag { get; set; }
        public string SubDocument_flag { get; set; }
        public string Document_Location { get; set; }
        public string Active { get; set; }

        /// <summary>
        /// Bools, unlike the string flags above; nothing in this class sets them.
        /// </summary>
        public bool isPdfIconVisible { get; set; }
        public bool IsVisible { get; set; }

        public string Icon { get; set; }
        public string icon_link { get; set; }
        public string is_url { get; set; }
        public string url { get; set; }
        /// <summary>
        /// Holds "#f1a535" until the data or code overwrites it; HeadingIcon and color below start
        /// as null.
        /// </summary>
        public string ItemBgColor { get; set; } = "#f1a535";
        public string HeadingIcon { get; set; }
        public string color { get; set; }
    }
}
