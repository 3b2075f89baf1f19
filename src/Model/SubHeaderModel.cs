/*
 * One sub header under a document, linked to it through Document_ID. It has both its own flag
 * strings and a bool for the PDF icon.
 */
namespace melriMex.Model
{
    public class SubHeaderModel
    {
        public string SubHeader_ID { get; set; }
        public string Document_ID { get; set; }
        public string SubHeader_Name { get; set; }
        public string Language { get; set; }
        /// <summary>
        /// SubHeaderName_flag and SubDocument_flag are strings, so they are checked as text.
        /// </summary>
        public string SubHeaderName_flag { get; set; }
        public string SubDocument_flag { get; set; }
        public string SubHeader_Location { get; set; }
        /// <summary>
        /// The only bool field here; every other field is a string.
        /// </summary>
        public bool isPdfIconVisible { get; set; }
        public string Active { get; set; }
        public string Icon { get; set; }
        public string is_chapter { get; set; }
        public string is_sector { get; set; }
    }
}
