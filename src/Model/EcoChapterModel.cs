/*
 * One chapter entry; page_no is an int, and Location and language are strings.
 */
namespace melriMex.Model
{
    public class EcoChapterModel
    {
        public int id { get; set; }
        public string chapter_name { get; set; }
        public int page_no { get; set; }
        public string language { get; set; }
        public string Location { get; set; }
    }

}
