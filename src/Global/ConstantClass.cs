/*
 * App-wide settings and UI strings held in static fields, plus an editor subclass and the snackbar
 * kinds. The service address comes from the environment when it is set, and the document address
 * is built from it. CurrentLanguage is the only field that is not readonly, so it can change at
 * run time.
 */
using System;
using Xamarin.Forms;

namespace melriMex.Global
{
    public class ConstantClass
    {
        public ConstantClass()
        {
        }
        /// <summary>
        /// Read once, when the type is first used. If BASE_URL is unset, the built-in default is
        /// used, and that default ends with a slash.
        /// </summary>
        public static readonly string baseUrl = Environment.GetEnvironmentVariable("BASE_URL") ?? "https://www.indiabudget.gov.in/";

        public static readonly string isAppLaunchController = "IsAppLaunch";
        public static readonly string financialYearController = "FinancialYear";
        public static readonly string AllDataController = "AllData";
        public static readonly string AppBannerController = "AppBanner";
        public static readonly string GetOTPController = "GetOTP";
        public static readonly string EmailValidateController = "EmailValidate";
        public static readonly string FeedbackController = "Feedback";
        public static readonly string EcoSectorController = "EcoSector";
        public static readonly string EcoChapterController = "EcoChapter";
        public static readonly string EcoChapterHeadController = "EcoChapterHead";

        /// <summary>
        /// Static initializers run in textual order, so baseUrl must stay above this line. Moved
        /// below, it would still be null here and docUrl would hold only the suffix. The suffix is
        /// appended with no separator, so a BASE_URL without a trailing slash runs straight into
        /// it.
        /// </summary>
        public static readonly string docUrl = $"{baseUrl}delhistatebudgetapiDycm/";

        public static readonly string NoInternetConnectionText = "No Internet Connection Available";
        public static readonly string SomethingWentWorng = "Oops! Something went wrong.";
        public static readonly string NoRecordFoundMessage = "No data found";

        //Input Validation
        public static readonly string ValidEmail = "Please Enter Valid Email Address !!!";
        public static readonly string AlertTitle = "Alert";
        public static readonly string Ok = "Ok";

        //Plist Fields
        public static readonly string Language = "LANGUAGE";

        //CurrentLanguageValue
        public static string CurrentLanguage = "E";

    }

    /// <summary>
    /// Adds no members, so it behaves exactly like Editor.
    /// </summary>
    public class CustomEditor : Editor
    {
        public CustomEditor()
        {
        }
    }
    /// <summary>
    /// CustomSnackBar.ShowBar gives each of these values its own background colour.
    /// </summary>
    public enum CustomSnackBarType
    {
        Success,
        Error,
        Warning,
        Info
    }
}
