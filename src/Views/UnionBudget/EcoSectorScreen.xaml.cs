/*
 * Shows a searchable list of sector entries for one financial year, fetched from a web API when
 * the page is constructed. The constructor starts the fetch, which fills the shared EcoSector list
 * and binds it to the list view. The search box then rebinds a case-insensitive filtered view of
 * that same list. With internet access, tapping an entry opens its document (a native PDF opener
 * on Android, a web view elsewhere) or, for chapter entries, pushes a chapter screen.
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
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace melriMex.Views.UnionBudget
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EcoSectorScreen : ContentPage
    {
        /// <summary>
        /// Backing list for both the list view and the filter. GetEcoSector fills it, or replaces
        /// it with an empty list when the response has no entries.
        /// </summary>
        List<EcoSectorModel> EcoSector;

        string finYRId;

        public EcoSectorScreen(string heading, string finYRId)
        {
            InitializeComponent();
            this.finYRId = finYRId;
            lblHeading.Text = heading;
            EcoSector = new List<EcoSectorModel>();
            // GetEcoSector is async void, so the constructor returns before data arrives; the
            // loader stays visible until the call finishes or throws.
            GetEcoSector(finYRId);
        }

        async void EcoSectorListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as EcoSectorModel;

            if (item != null)
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // "N" marks a document entry; any other value, including null, is treated as a
                    // chapter and opens EcoChapterScreen with this screen's year.
                    if (item.is_chapter == "N")
                    {
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            DependencyService.Get<IDependencyPDF>().OpenPDF(ConstantClass.docUrl + item.Location);
                        }
                        else
                        {
                            await Navigation.PushAsync(new WebviewScreen(item.sector, item.Location, lblTitle.Text));
                        }
                    }
                    else
                    {
                        await Navigation.PushAsync(new EcoChapterScreen(item.id + "", item.sector, finYRId, false));
                    }
                }
                else
                {
                    CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error);
                }
            }
            ((ListView)sender).SelectedItem = null;
        }

        void etSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            EcoSectorListView.ItemsSource = GetFilterData(e.NewTextValue);
        }

        /// <summary>
        /// Null or empty text returns the full list itself. Other text gives a lazy,
        /// case-insensitive substring match on sector, so "agri" matches "Agriculture".
        /// </summary>
        IEnumerable<EcoSectorModel> GetFilterData(string searchText = null)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                return EcoSector;
            }

            return EcoSector.Where(p =>
                p.sector.ToLower().Contains(searchText.ToLower())
            );
        }

        private async void GetEcoSector(string finYRId)
        {
            stckLoder.IsVisible = true;
            try
            {

                var requestModel = new BaseRequestModel
                {
                    view = ConstantClass.EcoSectorController,
                    Language = ConstantClass.CurrentLanguage,
                    FinYear_ID = finYRId
                };

                // A new HttpClient is built for each call, using the base address from
                // ConstantClass.
                HttpClient _httpClient = new HttpClient { BaseAddress = new Uri(ConstantClass.baseUrl) };
                var Api = RestService.For<IMakeUpApi>(_httpClient);
                var ApiResponse = await Api.EcoApi(requestModel);
                if (ApiResponse != null)
                {
                    stckLoder.IsVisible = false;
                    if (ApiResponse.EcoSector != null && ApiResponse.EcoSector.Count > 0)
                    {
                        foreach (var item in ApiResponse.EcoSector)
                        {
                            // Rows are appended to the list created in the constructor. Icon is
                            // "pdf" only for document entries, so chapter rows get no icon.
                            EcoSector.Add(
                                new EcoSectorModel()
                                {
                                    id = item.id,
                                    language = item.language,
                                    sector = item.sector,
                                    Location = item.Location,
                                    is_chapter = item.is_chapter,
                                    Icon = item.is_chapter == "N" ? "pdf" : null
                                });
                        }
                    }
                    else
                    {
                        EcoSector = new List<EcoSectorModel>();
                    }

                    EcoSectorListView.ItemsSource = GetFilterData();
                }
                else
                {
                    stckLoder.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                stckLoder.IsVisible = false;
                // Any exception from the request hides the loader and shows its message; the list
                // view keeps whatever source it already had.
                CustomSnackBar.ShowBar(ex.Message ?? "", CustomSnackBarType.Error);
            }
        }
    }
}
