/*
 * Query fields shared by the API calls. Refit turns an object passed to a GET method into query
 * parameters, so these property names are the keys sent.
 */
namespace melriMex.API.RequestModel
{
    public class BaseRequestModel
    {
        public string view { get; set; }
        public string FinYear_ID { get; set; }
        public string Language { get; set; }
        public string email { get; set; }
        public string otp { get; set; }
        public string Document_ID { get; set; }
        public string feed { get; set; }
        public string ecosec { get; set; }
        public string ecohead { get; set; }
    }
}
