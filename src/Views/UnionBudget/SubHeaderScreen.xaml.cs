/*
 * Builds and shows the sub-header rows of one document from the data model passed in, then opens
 * whatever row the user picks. The constructor keeps only the headers whose Document_ID matches
 * the given id. A header whose SubHeaderName_flag is "N" is replaced by one row for each of its
 * sub-documents, and every other header is copied as a single row. Selecting a row requires
 * internet access and, depending on its sector and chapter flags, opens a sector screen, a chapter
 * screen or the document file. The search box filters the same built list by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using melriMex.Model;
using melriMex.Global;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace melriMex.Views.UnionBudget
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubHeaderScreen : ContentPage
	{
        /// <summary>
        /// Holds every built row and is the list that searches filter, so rows must be added here
        /// during construction for search to find them.
        /// </summary>
        List<SubHeaderModel> subHeaderList;
        List<SubDocumentModel> subDocumentList;
        string DocumentLocation;
        string FinYear_ID;
        bool hasBankValue;
        FullDataModel fullDataModel;
        /// <summary>
        /// The list is created and fullDataModel is stored before ManageOfflineHeaderData runs,
        /// because that method appends to subHeaderList and, through ManageOfflineDocumentData,
        /// reads the fullDataModel field instead of its parameter.
        /// </summary>
        public SubHeaderScreen (string docId ,string heading, string pTitle, string DocumentLocation, string FinYear_ID,FullDataModel fullDataModel)
		{
			InitializeComponent ();
            subHeaderList = new List<SubHeaderModel>();

            lblHeading.Text = heading;
            this.FinYear_ID = FinYear_ID;
            this.DocumentLocation = DocumentLocation;
            this.fullDataModel = fullDataModel;
            ManageOfflineHeaderData(fullDataModel, docId);
		}
        
        /// <summary>
        /// is_sector is tested before is_chapter, so a row with both flags set to "Y" opens the
        /// sector screen. A row with neither flag set to "Y" opens as a document: on Android the
        /// platform PDF service gets the location prefixed with docUrl, and on other platforms a
        /// web view page gets the bare location.
        /// </summary>
        async void BudgetHeadingList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = (SubHeaderModel)e.SelectedItem;

            if (item != null)
            {
                var current = Connectivity.NetworkAccess;
                if (current == NetworkAccess.Internet)
                {
                    if (item.is_sector == "Y")
                    {
                        if (current == NetworkAccess.Internet)
                        {
                            await Navigation.PushAsync(new EcoSectorScreen(item.SubHeader_Name, FinYear_ID));
                        }
                        else
                        {
                            CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error);
                        }
                    }
                    else if (item.is_chapter == "Y")
                    {
                        if (current == NetworkAccess.Internet)
                        {
                            await Navigation.PushAsync(new EcoChapterScreen(item.SubHeader_ID, item.SubHeader_Name, FinYear_ID, true));
                        }
                        else
                        {
                            CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error);
                        }
                    }
                    else
                    {
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            var dependency = DependencyService.Get<IDependencyPDF>();
                            dependency.OpenPDF(ConstantClass.docUrl + item.SubHeader_Location);
                        }
                        else
                        {
                            await Navigation.PushAsync(new WebviewScreen(item.SubHeader_Name, item.SubHeader_Location, lblTitle.Text));
                        }
                    }
                }
                else
                {
                    CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error);
                }
            }

            ((ListView)sender).SelectedItem = null;
        }

        private void etSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each text change replaces the list source with a fresh filtered view of the full row
            // list, so deleting characters brings rows back.
            SubHeaderListView.ItemsSource = GetFilterData(e.NewTextValue);
        }

        private void ManageOfflineHeaderData(FullDataModel fullDataModel, string DocId)
        {
            List<SubHeaderModel> filterHeader = new List<SubHeaderModel>();

            // Matching headers keep the order they have in fullDataModel.headers, and that order
            // becomes the display order.
            foreach (SubHeaderModel headerData in fullDataModel.headers)
            {
                if (headerData.Document_ID == DocId)
                {
                    filterHeader.Add(headerData);
                }
            }
            foreach (SubHeaderModel model in filterHeader)
            {
                // For example, a flagged header with two sub-documents produces two rows and no
                // row of its own. Those rows keep only the ID, name, location and flags, with no
                // Document_ID or Language.
                if (model.SubHeaderName_flag == "N")
                {
                    hasBankValue = true;
                    List<SubDocumentModel> documentData = ManageOfflineDocumentData(model.SubHeader_ID);
                    if (documentData != null)
                    {
                        foreach (SubDocumentModel doc in documentData)
                        {
                            SubHeaderModel header = new SubHeaderModel();
                            header.SubHeader_ID = doc.SubHeader_ID;
                            header.SubHeader_Name = doc.SubDocument_Name;
                            header.SubHeader_Location = doc.SubDocument_Location;
                            header.SubDocument_flag = "N";
                            header.isPdfIconVisible = true;
                            header.is_sector = doc.is_sector;
                            header.is_chapter = doc.is_chapter;
                            if (doc.is_chapter == "N" && doc.is_sector == "N")
                            {
                                header.Icon = "pdf";
                            }
                            else
                            {
                                header.Icon = "arrow_right";
                            }
                            subHeaderList.Add(header);
                        }
                    }
                }
                else
                {
                    SubHeaderModel header = new SubHeaderModel();
                    header.Document_ID = model.Document_ID;
                    header.SubHeader_ID = model.SubHeader_ID;
                    header.SubHeader_Name = model.SubHeader_Name;
                    header.Language = model.Language;
                    header.SubDocument_flag = model.SubDocument_flag;
                    header.SubHeader_Location = model.SubHeader_Location;
                    // In this branch the flag is never "N", so this always gives false.
                    header.isPdfIconVisible = model.SubHeaderName_flag == "N" ? true : false;
                    // The "pdf" icon needs both flags to be exactly "N". Any other value,
                    // including null, gives the arrow icon.
                    if (model.is_chapter == "N" && model.is_sector == "N")
                    {
                        header.Icon = "pdf";
                    }
                    else
                    {
                        header.Icon = "arrow_right";
                    }
                    header.is_chapter = model.is_chapter;
                    header.is_sector = model.is_sector;
                    subHeaderList.Add(header);
                }
            }

            // The list object itself is bound, not a copy, and an empty search later binds it
            // again.
            SubHeaderListView.ItemsSource = subHeaderList;
        }
        private List<SubDocumentModel> ManageOfflineDocumentData(string SubHeaderId)
        {
            // The field is replaced on each call, so afterwards it holds only the sub-documents of
            // the last header that was expanded.
            subDocumentList = new List<SubDocumentModel>();
            foreach (SubDocumentModel subDocument in fullDataModel.subdocuments)
            {
                if (subDocument.SubHeader_ID == SubHeaderId)
                {
                    subDocumentList.Add(subDocument);
                }

            }
            return subDocumentList;
        }
        /// <summary>
        /// A null or empty search returns every row. Otherwise both texts are lower-cased for a
        /// substring match, so "rev" matches "Revenue Receipts". ToLower is called on every row
        /// name, so each row needs a non-null name. The result is evaluated lazily by whatever
        /// enumerates it.
        /// </summary>
        IEnumerable<SubHeaderModel> GetFilterData(string searchText = null)
        {
            if (String.IsNullOrEmpty(searchText))
            {
                return subHeaderList;
            }
            else
            {
                return subHeaderList.Where(p => p.SubHeader_Name.ToLower().Contains(
                    searchText.ToLower())
                );
            }
        }
    }
}
