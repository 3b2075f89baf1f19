/*
 * Shows a searchable list of chapters for one id and financial year, and opens the chapter a user
 * taps. The constructor starts an unawaited load that picks one of two API calls from the
 * isChapterHeader flag, adds the results to the EcoChapter list and binds them to the list view.
 * Typing in the search box rebinds the view to a filtered view of that same list. Tapping an item
 * opens its Location as a PDF on Android, or in a web view page on other platforms.
 */
using melriMex.API;
using melriMex.API.RequestModel;
using melriMex.API.ResponseModel;
using melriMex.Global;
using melriMex.Model;
using Refit;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace melriMex.Views.UnionBudget
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EcoChapterScreen : ContentPage
    {
        /// <summary>
        /// Holds every loaded chapter; search results are always filtered from this list rather
        /// than from what is currently shown.
        /// </summary>
        List<EcoChapterModel> EcoChapter;
        /// <summary>
        /// Chooses the request view, the id field (ecohead or ecosec) and the API method used by
        /// GetEcoChapter.
        /// </summary>
        bool isChapterHeader;
        public EcoChapterScreen(string id, string heading, string finYRId, bool isChapterHeader)
        {
            InitializeComponent();
            this.isChapterHeader = isChapterHeader;
            lblHeading.Text = heading;
            this.EcoChapter = new List<EcoChapterModel>();
            // GetEcoChapter is async void, so the constructor returns before the data arrives and
            // the loader stays visible until the call finishes.
            GetEcoChapter(id, finYRId);
        }
        #region SearchText Value ChangeEvent
        private void etSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke filters the full list again, so deleting characters brings hidden
            // items back.
            EcoChapterListView.ItemsSource = GetFilterData(e.NewTextValue);
        }
        #endregion

        #region ItemSelect

        private async void EcoChapterListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var data = (EcoChapterModel)e.SelectedItem;
            if (data != null)
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // The full URL is the shared document base URL followed by the item's
                        // Location.
                        DependencyService.Get<IDependencyPDF>().OpenPDF(ConstantClass.docUrl + data.Location);
                    }
                    else
                    {
                        await Navigation.PushAsync(new WebviewScreen(data.chapter_name, data.Location, lblTitle.Text));
                    }
                }
                else
                {
                    CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error, null, "");
                }
            }
            ((ListView)sender).SelectedItem = null;
        }
        #endregion

        #region Filter Data
        private IEnumerable<EcoChapterModel> GetFilterData(string searchText = null)
        {
            if (String.IsNullOrEmpty(searchText))
            {
                // An empty or null search returns the list itself, so the view shows every
                // chapter.
                return this.EcoChapter;
            }
            // Lowercasing both sides makes the match case-insensitive, e.g. "bud" matches "Union
            // Budget".
            return this.EcoChapter.Where(p => p.chapter_name.ToLower().Contains(searchText.ToLower()));
        }
        #endregion

        #region Function

        private async void GetEcoChapter(String id, string finYRId)
        {
            stckLoder.IsVisible = true;
            try
            {
                BaseRequestModel objRequest = new BaseRequestModel();
                if (isChapterHeader)
                {
                    objRequest.view = ConstantClass.EcoChapterHeadController;
                    objRequest.ecohead = id;
                }
                else
                {
                    objRequest.view = ConstantClass.EcoChapterController;
                    objRequest.ecosec = id;
                }
                objRequest.Language = ConstantClass.CurrentLanguage;
                objRequest.FinYear_ID = finYRId;
                var api = RestService.For<IMakeUpApi>((new System.Net.Http.HttpClient()
                { BaseAddress = new Uri(ConstantClass.baseUrl) }));
                EcoChapterResponseModel response;
                if (isChapterHeader)
                {
                    response = await api.EcoChapterHeadApi(objRequest);
                }
                else
                {
                    response = await api.EcoChapterApi(objRequest);
                }
                if (response != null)
                {
                    stckLoder.IsVisible = false;
                    if (response.EcoChapter != null && response.EcoChapter.Count > 0)
                    {
                        // Adds to the list created in the constructor.
                        this.EcoChapter.AddRange(response.EcoChapter);
                    }
                    else
                    {
                        // Replaces the list when no chapters come back, so the view is bound to an
                        // empty list.
                        this.EcoChapter = new List<EcoChapterModel>();
                    }
                    EcoChapterListView.ItemsSource = GetFilterData(null);
                }
                else
                {
                    stckLoder.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                stckLoder.IsVisible = false;
                // Shows the exception message in an error snackbar, or an empty message if it is
                // null.
                CustomSnackBar.ShowBar(ex.Message ?? "", CustomSnackBarType.Error, null, "");
            }
        }
        #endregion
    }
}
