using System.Net.Http;
using System.Threading.Tasks;
using melriMex.API.ResponseModel;
using Refit;

namespace melriMex.API
{
    /// <summary>
    /// Every method hits the same endpoint, so the request object's query parameters alone tell the
    /// calls apart.
    /// </summary>
    public interface IMakeUpApi
    {
        /// <summary>
        /// Refit sends o's public properties as query parameters, because GET has no body.
        /// </summary>
        [Get("/delhistatebudgetapi/apicontroller.php")]
        Task<AppLaunchResponseModel> GetIsAppLaunch(object o);

        /// <summary>
        /// Gets the financial year model to display all the Financial Year .
        /// </summary>
        /// <returns>The financial year model.</returns>
        [Get("/delhistatebudgetapi/apicontroller.php")]
        Task<FinancialYearResponseModel> GetFinancialYear(object o);

        /// <summary>
        /// Gets the full data.
        /// </summary>
        /// <returns>The full data.</returns>
        [Get("/delhistatebudgetapi/apicontroller.php")]
        Task<FullDataResponseModel> GetFullData(object o);

        [Get("/delhistatebudgetapi/apicontroller.php")]
        Task<BannerResponseModel> GetBanner(object o);

        [Get("/delhistatebudgetapi/apicontroller.php")]
        Task<FeedbackResponseModel> FeedbackApi(object o);

        [Get("/delhistatebudgetapi/apicontroller.php")]
        Task<EcoResponseModel> EcoApi(object o);

        [Get("/delhistatebudgetapi/apicontroller.php")]
        Task<EcoChapterResponseModel> EcoChapterApi(object o);
        /// <summary>
        /// Shares EcoChapterResponseModel with EcoChapterApi, so both read the EcoChapter key.
        /// </summary>
        [Get("/delhistatebudgetapi/apicontroller.php")]
        Task<EcoChapterResponseModel> EcoChapterHeadApi(object o);
    }
}
