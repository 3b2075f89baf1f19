/*
 * Reply wrapper for GetFinancialYear, holding the finYear list of years.
 */
using System.Collections.Generic;
using melriMex.Model;

namespace melriMex.API.ResponseModel
{
    public class FinancialYearResponseModel
    {
        public List<FinancialYearModel> finYear { get; set; }
    }
}
