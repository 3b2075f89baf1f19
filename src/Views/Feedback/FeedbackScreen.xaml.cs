/*
 * Lets the user choose one of a set of documents and send free-text feedback about it to a remote
 * API. The constructor builds a numbered copy of the named documents and binds it to the picker.
 * Picking an item stores its ID in docId, and the submit handler sends that ID with the email and
 * the editor text through an asynchronous Refit call. The loading panel shows during the request,
 * and every result is reported in a snack bar.
 */
using melriMex.API;
using melriMex.API.RequestModel;
using melriMex.Global;
using melriMex.API.ResponseModel;
using melriMex.Model;
using Refit;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace melriMex.Views.Feedback
{
    public partial class FeedbackScreen : ContentPage
    {
        List<MainDocumentModel> budgetList;
        private string docId;
        private string email;

        public FeedbackScreen(List<MainDocumentModel> budgetList, string email)
        {
            InitializeComponent();
            // The copy keeps only named documents, so picker positions match this list and not the
            // constructor argument.
            this.budgetList = new List<MainDocumentModel>();
            this.email = email;
            // i counts only kept documents, so skipped ones leave no gaps: names "A", "", "B"
            // become "1. A" and "2. B".
            int i = 1;
            foreach (var item in budgetList)
            {
                if (!string.IsNullOrEmpty(item.Document_name))
                {
                    MainDocumentModel document = new MainDocumentModel();
                    document.Document_ID = item.Document_ID;
                    document.Document_name = i + ". " + item.Document_name;
                    this.budgetList.Add(document);
                    i++;
                }
            }

            HeadingPicker.ItemsSource = this.budgetList;
            // Selecting index 0 raises SelectedIndexChanged, which sets the button text and docId
            // before any submit.
            HeadingPicker.SelectedIndex = 0;
        }

        private void btnHeading_Clicked(object sender, EventArgs e)
        {
            HeadingPicker.Focus();
        }

        private void HeadingPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index refers to the filtered copy, so it lines up with the picker items.
            MainDocumentModel md = budgetList[HeadingPicker.SelectedIndex];
            btnHeading.Text = md.Document_name;
            docId = md.Document_ID;
        }

        private void btnSubmit_Clicked(object sender, EventArgs e)
        {
            // Null or empty text returns without a message, but whitespace-only text is still
            // sent.
            if (string.IsNullOrEmpty(edFeedback.Text))
            { return; }
            // SubmitFeedbackApi is async void and not awaited, so this handler returns before the
            // request finishes.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                SubmitFeedbackApi(email, edFeedback.Text, docId);
            else
                CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error);
        }

        async void SubmitFeedbackApi(string email, string feedback,string docId)
        {
            stckLoder.IsVisible = true;
            try
            {
                var request = new BaseRequestModel()
                {
                    view = ConstantClass.FeedbackController,
                    email = email,
                    feed = feedback,
                    Document_ID= docId
                };

                HttpClient http = new HttpClient() { BaseAddress = new Uri(ConstantClass.baseUrl) };

                var api = RestService.For<IMakeUpApi>(http);
                var response = await api.FeedbackApi(request);

                if (response != null)
                {
                    stckLoder.IsVisible = false;
                    // Success depends only on the server text matching this sentence, ignoring
                    // case. Any other text is shown as an error, and the editor is cleared only on
                    // success.
                    if (response.response.ToLower() == "your feedback has been submitted successfully")
                    {
                        CustomSnackBar.ShowBar(response.response ?? "", CustomSnackBarType.Success);
                        edFeedback.Text = string.Empty;
                    }
                    else
                        CustomSnackBar.ShowBar(response.response ?? "", CustomSnackBarType.Error);
                }
                else
                {
                    stckLoder.IsVisible = false;
                    CustomSnackBar.ShowBar(ConstantClass.SomethingWentWorng, CustomSnackBarType.Error);
                }
            }
            catch (Exception e1)
            {
                // Any exception raised in the try block is caught here, and its message is shown.
                stckLoder.IsVisible = false;
                CustomSnackBar.ShowBar(e1.Message ?? "", CustomSnackBarType.Error);
            }
        }
    }
}
