/*
 * One financial year entry. Its FinYear_ID, Active and the name fields are all strings.
 */
namespace melriMex.Model
{
    public class FinancialYearModel
    {
        public string FinYear_ID { get; set; }
        public string FinancialYear { get; set; }
        public string FinName { get; set; }
        public string Active { get; set; }
    }
}
