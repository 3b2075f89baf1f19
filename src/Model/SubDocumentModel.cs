/*
 * One subdocument entry. Document_ID and SubHeader_ID hold ids under the same names used by the
 * document and header models.
 */
namespace melriMex.Model
{
    public class SubDocumentModel
    {
        /// <summary>
        /// demand_no and the ids are strings, so numeric order must not be assumed.
        /// </summary>
        public string demand_no { get; set; }
        public string SubDocument_ID { get; set; }
        public string SubDocument_Name { get; set; }
        public string SubDocument_Location { get; set; }
        public bool isPdfIconVisible { get; set; }
        public string Document_ID { get; set; }
        public string SubHeader_ID { get; set; }
        /// <summary>
        /// is_chapter and is_sector are strings, not bools.
        /// </summary>
        public string is_chapter { get; set; }
        public string is_sector { get; set; }
    }
}
