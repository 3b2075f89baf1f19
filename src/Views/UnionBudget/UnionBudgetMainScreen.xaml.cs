/*
 * Runs the main budget screen: it checks with the server whether the app is launched, then loads
 * banners and financial years, and then the document list for the chosen year. The year's full
 * data is cached in fullDataModel, so changing the language re-filters it locally without another
 * request. ManageOfflineData turns that data into budgetList, and every list view and search reads
 * from budgetList through GetFilterData. The loaders run as async void methods that are not
 * awaited, so banners and years load side by side. A response for a year that is no longer
 * selected is dropped. stckLoder is shown while a request runs and hidden on each reply or error.
 */
using Plugin.XF.Controls;
using Refit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using melriMex.Global;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static melriMex.Global.ConstantClass;

namespace melriMex.Views.UnionBudget
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnionBudgetMainScreen : ContentPage
    {
        /// <summary>
        /// Document rows for the current year and language, rebuilt by ManageOfflineData; search
        /// and feedback both read this collection.
        /// </summary>
        ObservableCollection<melriMex.Model.MainDocumentModel> budgetList;
        ObservableCollection<melriMex.Model.MainDocumentModel> urlBudgetList;
        public ObservableCollection<Model.BannerModel> banner;
        /// <summary>
        /// Years from the server in the order returned, so the YearPicker index maps straight onto
        /// this list.
        /// </summary>
        List<Model.FinancialYearModel> financialYearList;
        string selectedYear;
        /// <summary>
        /// Id of the year being shown; getFullData checks it to drop replies that arrive after the
        /// user picked another year.
        /// </summary>
        string selectedYrId;
        string title;
        /// <summary>
        /// Last full-data reply, kept so language changes and sub-header screens can reuse it
        /// without a new request.
        /// </summary>
        melriMex.Model.FullDataModel fullDataModel;
        /// <summary>
        /// Carousel index updated by BannerView_CurrentItemChanged and read when a banner is
        /// tapped.
        /// </summary>
        int bannerPosition;

        public UnionBudgetMainScreen()
        {
            InitializeComponent();
            budgetList = new ObservableCollection<Model.MainDocumentModel>();
            urlBudgetList = new ObservableCollection<melriMex.Model.MainDocumentModel>();
            financialYearList = new List<Model.FinancialYearModel>();
            btnSelectLang.Text = "English";
            // The launch check only runs when there is internet access; otherwise a snackbar is
            // shown and nothing loads until refresh is tapped.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                CheckAppLaunch();
                
            }
            else
            {
                Global.CustomSnackBar.ShowBar(melriMex.Global.ConstantClass.NoInternetConnectionText, Global.CustomSnackBarType.Error, null, "");
            }
           
        }

        /// <summary>
        /// Runs the launch check again from the start, so banners, years and data all reload.
        /// </summary>
        private void refresh_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                CheckAppLaunch();
                
            }
            else
            {
                Global.CustomSnackBar.ShowBar(melriMex.Global.ConstantClass.NoInternetConnectionText, Global.CustomSnackBarType.Error, null, "");
            }
        }

        void btnSelectLang_Clicked(System.Object sender, System.EventArgs e)
        {
            LanguagePicker.Focus();
        }

        private void btnSelectYear_Clicked(object sender, EventArgs e)
        {
            // The year picker opens only after at least one year has loaded, so a selection can
            // always be matched to a list entry.
            if (financialYearList.Count > 0)
            {
                YearPicker.Focus();
            }
        }

        private void LanguagePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSelectLang.Text = LanguagePicker.SelectedItem.ToString();
            // Any picker item other than "English" sets the language code to "H";
            // ManageOfflineData keeps only documents whose Language equals this code.
            if(btnSelectLang.Text == "English")
            {
                ConstantClass.CurrentLanguage = "E";
            }
            else
            {
                ConstantClass.CurrentLanguage = "H";
            }
            LanguagePicker.Unfocus();
            // Re-filters the cached data for the new language without calling the server; before
            // the first data arrives only the code changes.
            if (fullDataModel != null)
                ManageOfflineData(fullDataModel);
        }

        private void YearPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            // SelectedIndex is -1 when the picker has nothing selected, which would fail the list
            // lookup below.
            if (YearPicker.SelectedIndex > -1)
            {
                var financialItem = financialYearList[YearPicker.SelectedIndex];
                selectedYear = financialItem.FinancialYear;
                selectedYrId = financialItem.FinYear_ID;
                btnSelectYear.Text = financialItem.FinancialYear;
                YearPicker.Unfocus();
                // Sets selectedYrId before the request starts, so replies from any earlier year
                // request will fail the check in getFullData.
                getFullData(selectedYrId);
            }
        }

        async void budgetHeadingCollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = e.CurrentSelection.FirstOrDefault() as melriMex.Model.MainDocumentModel;
            if (item != null)
            {
                var acc = Connectivity.NetworkAccess;
                
                // Rows flagged "N" have no sub-headers and open their document directly; all other
                // rows, including the blank padding row, go to the sub-header path.
                if (item.Sub_header_flag == "N")
                {
                    
                    if (acc == NetworkAccess.Internet)
                    {
                        // On Android the dependency service gets the full URL built from docUrl
                        // plus the location; other platforms push a web view with the raw
                        // location.
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            DependencyService.Get<IDependencyPDF>().OpenPDF(ConstantClass.docUrl + item.Document_Location);
                        }
                        else
                        {
                            await Navigation.PushAsync(new WebviewScreen(item.Document_name, item.Document_Location, lblTitle.Text));
                        }
                    }
                    else
                    {
                        Global.CustomSnackBar.ShowBar(melriMex.Global.ConstantClass.NoInternetConnectionText, Global.CustomSnackBarType.Error, null, "");
                    }
                    
                }
                else
                {
                    // The blank padding row from ManageOfflineData has no name, so this check
                    // stops it from opening a sub-header screen.
                    if(!string.IsNullOrEmpty(item.Document_name))
                        await Navigation.PushAsync(new SubHeaderScreen(item.Document_ID, item.Document_name, lblTitle.Text, item.Document_Location, selectedYrId, fullDataModel));
                }
            }

            ((CollectionView)sender).SelectedItem = null;
        }

        private void etSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Filters on every keystroke; an empty box shows the full list again.
            budgetHeadingCollectionView.ItemsSource = GetFilterData(e.NewTextValue);
        }
        IEnumerable<melriMex.Model.MainDocumentModel> GetFilterData(string searchText = null)
        {
            // With no search text the live budgetList is returned; otherwise the match ignores
            // case because both sides are lowercased, and rows with no name are left out. For
            // example, "tax" matches "Income Tax".
            if (string.IsNullOrEmpty(searchText))
                return budgetList;
            else
                return budgetList.Where(p => p.Document_name != null && p.Document_name.ToLower().Contains(searchText.ToLower()));
        }

        /// <summary>
        /// Asks the server whether the app is live; only is_launch == 1 goes on to load content,
        /// and otherwise the overlay shows a video or an alert message.
        /// </summary>
        private async void CheckAppLaunch()
        {
            stckLoder.IsVisible = true;
            try
            {
                var request = new API.RequestModel.BaseRequestModel();
                request.view = ConstantClass.isAppLaunchController;
                var api = RestService.For<API.IMakeUpApi>(new HttpClient { BaseAddress = new Uri(ConstantClass.baseUrl) });

                API.ResponseModel.AppLaunchResponseModel datas = await api.GetIsAppLaunch(request);
                // A null reply shows a generic error, while an empty Data list only hides the
                // loader and shows nothing else.
                if (datas != null)
                {
                    stckLoder.IsVisible = false;
                    if (datas.Data!=null&&datas.Data.Count>0)
                    {
                        if (datas.Data[0].is_launch==1)
                        {
                            stckAppLaunch.IsVisible = false;

                            // Neither call is awaited, so banners and years load at the same time,
                            // each showing and hiding the shared loader.
                            GetBanner();
                            getFinancialYearList();
                            
                        }
                        else if(datas.Data[0].is_video == 1)
                        {
                            // When is_video is 1 the video is shown and the alert label is hidden;
                            // this case is checked before the plain alert case.
                            stckAppLaunch.IsVisible = true;
                            webviewVideo.IsVisible = true;
                            lblAlertMsg.IsVisible = false;
                            webviewVideo.Source = datas.Data[0].vide_link;
                        }
                        else
                        {
                            stckAppLaunch.IsVisible = true;
                            lblAlertMsg.Text = datas.Data[0].alert_msg;
                        }
                    }
                    
                }
                else
                {
                    stckLoder.IsVisible = false;
                    Global.CustomSnackBar.ShowBar(melriMex.Global.ConstantClass.SomethingWentWorng, Global.CustomSnackBarType.Error, null, "");
                }
            }
            catch (Exception ex)
            {
                stckLoder.IsVisible = false;
                Global.CustomSnackBar.ShowBar(ex.Message ?? "", Global.CustomSnackBarType.Error, null, "");              
            }
        }

        /// <summary>
        /// Reloads the year list and selects the first year returned, which starts the data load
        /// for that year.
        /// </summary>
        private async void getFinancialYearList()
        {
            stckLoder.IsVisible = true;
            // The list is cleared before the request, so a failed reload leaves the picker with no
            // years and the year button does nothing.
            financialYearList.Clear();
            try
            {
                var request = new API.RequestModel.BaseRequestModel();
                request.view = ConstantClass.financialYearController;
                var api = RestService.For<API.IMakeUpApi>(new HttpClient { BaseAddress = new Uri(ConstantClass.baseUrl) });

                API.ResponseModel.FinancialYearResponseModel datas = await api.GetFinancialYear(request);
                if (datas != null)
                {
                    stckLoder.IsVisible = false;
                    if (datas.finYear != null && datas.finYear.Count > 0)
                    {
                        financialYearList.AddRange(datas.finYear);
                        // The first year in the reply becomes the default; for example, if the
                        // reply lists two years, the first one's name goes on the button and its
                        // id is used for getFullData.
                        selectedYear = financialYearList[0].FinancialYear;
                        btnSelectYear.Text = selectedYear;
                        selectedYrId = financialYearList[0].FinYear_ID;
                        getFullData(selectedYrId);
                    }
                    else
                    {
                        btnSelectYear.Text = "Select Year";
                    }
                    // Assigned even when empty, so the picker always reflects the latest reply.
                    YearPicker.ItemsSource = financialYearList;
                }
                else
                {
                    stckLoder.IsVisible = false;
                    Global.CustomSnackBar.ShowBar(melriMex.Global.ConstantClass.SomethingWentWorng, Global.CustomSnackBarType.Warning, null, "");
                }
            }
            catch (Exception ex)
            {
                stckLoder.IsVisible = false;
                Global.CustomSnackBar.ShowBar(ex.Message ?? "", Global.CustomSnackBarType.Error, null, "");
            }
        }

        /// <summary>
        /// Fetches all documents for one year, caches them and builds the list, or shows the
        /// no-data label on any failure.
        /// </summary>
        private async void getFullData(String YearId)
        {
            stckLoder.IsVisible = true;
            lblNoData.IsVisible = false;
            try
            {
                var request = new API.RequestModel.BaseRequestModel();
                request.view = ConstantClass.AllDataController;
                request.FinYear_ID = YearId;
                var api = RestService.For<API.IMakeUpApi>(new HttpClient { BaseAddress = new Uri(ConstantClass.baseUrl) });

                API.ResponseModel.FullDataResponseModel datas = await api.GetFullData(request);
                // Drops this reply if the user picked another year while it was loading; only the
                // reply for the current selection updates the screen.
                if (YearId != selectedYrId)
                    return;
                if (datas != null)
                {
                    stckLoder.IsVisible = false;
                    if (datas.Data != null)
                    {
                        fullDataModel = datas.Data;
                        ManageOfflineData(datas.Data);
                    }
                    else
                    {
                        lblNoData.IsVisible = true;
                        // Keeps the previous budgetList on screen under the no-data label, since
                        // nothing here clears it.
                        budgetHeadingCollectionView.ItemsSource = GetFilterData();
                    }
                }
                else
                {
                    stckLoder.IsVisible = false;
                    lblNoData.IsVisible = true;
                    budgetHeadingCollectionView.ItemsSource = GetFilterData();
                    Global.CustomSnackBar.ShowBar(melriMex.Global.ConstantClass.SomethingWentWorng, Global.CustomSnackBarType.Error, null, "");
                }
            }catch(Exception)
            {
                stckLoder.IsVisible = false;
                lblNoData.IsVisible = true;
                budgetHeadingCollectionView.ItemsSource = GetFilterData();
            }
        }

        private async void btnFeedback_Clicked(object sender, EventArgs e)
        {
            // Without a saved email the user goes to the OTP screen first; with one the feedback
            // screen opens directly. Both get a copy of the current rows.
            if (String.IsNullOrEmpty(Preferences.Get("email", "")))
            {
                await Navigation.PushAsync(new Feedback.OTPScreen(budgetList.ToList()));
            }
            else
            {
                await Navigation.PushAsync(new Feedback.FeedbackScreen(budgetList.ToList(), Preferences.Get("email", "")));
            }
               
        }

        /// <summary>
        /// Rebuilds the banner collection on each call, putting docUrl before each image path so
        /// the carousel gets full URLs.
        /// </summary>
        private async void GetBanner()
        {
            // A new collection is created before the request, so a failed load leaves an empty
            // banner list rather than the old one.
            banner = new ObservableCollection<melriMex.Model.BannerModel>();
            stckLoder.IsVisible = true;
            try
            {
                var request = new API.RequestModel.BaseRequestModel();
                request.view = ConstantClass.AppBannerController;
                var api = RestService.For<API.IMakeUpApi>(new HttpClient { BaseAddress = new Uri(ConstantClass.baseUrl) });

                API.ResponseModel.BannerResponseModel datas = await api.GetBanner(request);
                if (datas != null)
                {
                    stckLoder.IsVisible = false;
                    if (datas.banner != null && datas.banner.Count > 0)
                    {
                        foreach (var item in datas.banner)
                        {
                            Model.BannerModel bannerModel = new Model.BannerModel();
                            bannerModel.url = item.url;
                            bannerModel.bannerimage = ConstantClass.docUrl + item.bannerimage;
                            banner.Add(bannerModel);
                        }
                        BannerView.ItemsSource = banner;
                    }
                }
                else
                {
                    stckLoder.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                stckLoder.IsVisible = false;
                Global.CustomSnackBar.ShowBar(ex.Message ?? "", Global.CustomSnackBarType.Error, null, "");
            }
        }

        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // The index comes from the carousel position, which follows the banner list order.
            var item = banner[bannerPosition];
            // Banners with no link do nothing when tapped.
            if(!string.IsNullOrEmpty(item.url))
                await Launcher.OpenAsync(new Uri(item.url));
        }

        void BannerView_CurrentItemChanged(System.Object sender, Xamarin.Forms.CurrentItemChangedEventArgs e)
        {
            bannerPosition = BannerView.Position;
        }

        /// <summary>
        /// Builds budgetList from cached full data for the current language without any network
        /// call, so it also runs on language changes.
        /// </summary>
        void ManageOfflineData(Model.FullDataModel fullData)
        {
            lblNoData.IsVisible = false;
            // Cleared in place because the collection views and search results read this same
            // instance.
            budgetList.Clear();

            var filteredList = new List<Model.MainDocumentModel>();
            foreach(var data in fullData.documents)
            {
                if(data.Language == ConstantClass.CurrentLanguage)
                {
                    filteredList.Add(data);
                }
                
            }

            if(filteredList.Count == 0)
            {
                lblNoData.IsVisible = true;
            }

            // Each matching document is copied into a new model rather than added as it is, with
            // the icon path turned into a full URL and the row made visible.
            foreach (var item in filteredList)
            {
                Model.MainDocumentModel document = new Model.MainDocumentModel();
                document.Document_ID = item.Document_ID;
                document.Document_Location = item.Document_Location;
                document.Document_name = item.Document_name;
                document.Sub_header_flag = item.Sub_header_flag;
                document.FinYear_ID = item.FinYear_ID;
                document.SubDocument_flag = item.SubDocument_flag;
                document.Language = item.Language;
                document.HeadingIcon = ConstantClass.docUrl + item.icon_link;
                document.IsVisible = true;
                document.is_url = item.is_url;
                document.url = item.url;
                document.ItemBgColor = item.color;
                // Only rows that are not links and that have sub-headers get the arrow icon; for
                // example, is_url "N" with Sub_header_flag "Y" gets "arrow_right".
                if (item.is_url == "Y")
                {
                    document.Icon = "";
                }
                else
                {
                    if (item.Sub_header_flag == "N")
                    {
                        document.Icon = "";
                    }
                    else
                    {
                        document.Icon = "arrow_right";
                    }
                }

                budgetList.Add(document);
            }
            // An even count gets one blank row added, so the list always has an odd number of
            // rows; for example, 4 documents give 5 rows and 3 stay 3. With no documents at all,
            // the list holds just the blank row.
            if(filteredList.Count % 2 == 0)
            {
                budgetList.Add(new Model.MainDocumentModel());
            }

            if (urlBudgetList.Count > 0)
            {
                budgetUrlCollectionView.IsVisible = true;
            }
           

            // Resets the heading list to the unfiltered rows, so any search text no longer filters
            // until it changes again.
            budgetHeadingCollectionView.ItemsSource = GetFilterData();
            budgetUrlCollectionView.ItemsSource = urlBudgetList;
        }
    }
}
