/*
 * Reply wrapper for FeedbackApi, which carries one response string.
 */
namespace melriMex.API.ResponseModel
{
    public class FeedbackResponseModel
    {
        public string response { get; set; }
    }
}
