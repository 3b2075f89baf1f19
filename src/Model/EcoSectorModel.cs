/*
 * One sector entry from EcoApi; is_chapter is a string, not a bool.
 */
namespace melriMex.Model
{
    public class EcoSectorModel
    {
        public int id  { get; set; }
        public string sector  { get; set; }
        public string language  { get; set; }
        public string is_chapter { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// Starts as "arrow_right" and keeps that value unless the data or code sets it.
        /// </summary>
        public string Icon { get; set; } = "arrow_right";
    }
}
