/*
 * Launch record: is_launch and is_video are ints, while alert_msg and vide_link are strings.
 */
namespace melriMex.Model
{
    public class AppLaunchModel
    {
        public int is_launch { get; set; }
        public string alert_msg { get; set; }
        public int is_video { get; set; }
        public string vide_link { get; set; }
    }
}
