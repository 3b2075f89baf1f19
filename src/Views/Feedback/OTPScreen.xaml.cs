/*
 * Verifies an email address with a one-time code before opening the feedback screen. The email is
 * checked against a pattern and sent to the server through a Refit client with the OTP view name.
 * On success the email field locks and the code entry appears. Submitting sends the email and code
 * with the validate view name. On success the email is saved to preferences, the feedback screen
 * opens with the held document list, and this page leaves the stack; both calls show a loader and
 * report failures in a snack bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using melriMex.API;
using melriMex.API.RequestModel;
using melriMex.Global;
using melriMex.Model;
using Refit;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace melriMex.Views.Feedback
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OTPScreen : ContentPage
    {
        /// <summary>
        /// Not read on this page; it is handed unchanged to FeedbackScreen once the code is
        /// accepted.
        /// </summary>
        List<MainDocumentModel> budgetList;

        public OTPScreen(List<MainDocumentModel> budgetList)
        {
            InitializeComponent();
            this.budgetList = budgetList;
        }

        /// <summary>
        /// Resends the code for the current email. It checks only connectivity, not the empty and
        /// pattern checks that btnGetOtp_Clicked applies.
        /// </summary>
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                HitOTPApi(etEmail.Text);
            else
                CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error);
        }

        void btnGetOtp_Clicked(System.Object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(etEmail.Text))
                return;

            Regex regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
            if (regex.Match(etEmail.Text).Success)
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    HitOTPApi(etEmail.Text);
                else
                    CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error);
            }
            else
            {
                CustomSnackBar.ShowBar(ConstantClass.ValidEmail, CustomSnackBarType.Error);
            }
        }

        void btnSubmit_Clicked(System.Object sender, System.EventArgs e)
        {
            // Only the code is checked here, because the email field was disabled once a code was
            // sent.
            if (string.IsNullOrEmpty(etOtp.Text))
                return;

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                SubmitOTPApi(etEmail.Text, etOtp.Text);
            else
                CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error);
        }

        /// <summary>
        /// Being async void, the caller never awaits this, so every failure is caught here. The
        /// loader is hidden in each branch because there is no finally block.
        /// </summary>
        private async void HitOTPApi(string email)
        {
            stckLoder.IsVisible = true;
            try
            {
                BaseRequestModel obj = new BaseRequestModel()
                {
                    view = ConstantClass.GetOTPController,
                    email = email
                };

                // A new HttpClient is built per call, and Refit generates the IMakeUpApi
                // implementation over it.
                var httpClient = new HttpClient()
                {
                    BaseAddress = new Uri(ConstantClass.baseUrl)
                };

                var restApiService = RestService.For<IMakeUpApi>(httpClient);
                var response = await restApiService.FeedbackApi(obj);

                if (response != null)
                {
                    stckLoder.IsVisible = false;
                    // The match ignores case through ToLower, and any other server text is shown
                    // as the error message.
                    if (response.response.ToLower() == "success")
                    {
                        CustomSnackBar.ShowBar($"OTP sent successfully", CustomSnackBarType.Success);
                        // Hiding the button and disabling the email keeps the submitted code tied
                        // to the address it was sent to.
                        btnGetOtp.IsVisible = false;
                        stckOtp.IsVisible = true;
                        etEmail.IsEnabled = false;
                    }
                    else
                        CustomSnackBar.ShowBar($"{response.response}", CustomSnackBarType.Error);
                }
                else
                {
                    stckLoder.IsVisible = false;
                    CustomSnackBar.ShowBar($"{ConstantClass.SomethingWentWorng}", CustomSnackBarType.Error);
                }
            }
            catch (Exception exception)
            {
                stckLoder.IsVisible = false;
                CustomSnackBar.ShowBar($"{exception.Message}", CustomSnackBarType.Error);
            }
        }

        private async void SubmitOTPApi(string email, string otp)
        {
            stckLoder.IsVisible = true;
            try
            {
                BaseRequestModel obj = new BaseRequestModel()
                {
                    view = ConstantClass.EmailValidateController,
                    email = email,
                    otp = otp
                };

                var httpClient = new HttpClient()
                {
                    BaseAddress = new Uri(ConstantClass.baseUrl)
                };

                var restApiService = RestService.For<IMakeUpApi>(httpClient);
                var response = await restApiService.FeedbackApi(obj);

                if (response != null)
                {
                    stckLoder.IsVisible = false;
                    if (response.response.ToLower() == "success")
                    {
                        // Saves the verified address under the "email" key.
                        Preferences.Set("email", etEmail.Text);

                        // This is taken before the push, so it is the top page at that moment,
                        // normally this OTP screen. Removing it after the push makes back from
                        // FeedbackScreen skip the code step.
                        var previousPage = Navigation.NavigationStack.LastOrDefault();
                        await Navigation.PushAsync(new FeedbackScreen(budgetList, etEmail.Text));
                        Navigation.RemovePage(previousPage);
                    }
                    else
                        CustomSnackBar.ShowBar($"{response.response}", CustomSnackBarType.Error);
                }
                else
                {
                    stckLoder.IsVisible = false;
                    CustomSnackBar.ShowBar($"{ConstantClass.SomethingWentWorng}", CustomSnackBarType.Error);
                }
            }
            catch (Exception exception)
            {
                stckLoder.IsVisible = false;
                CustomSnackBar.ShowBar($"{exception.Message}", CustomSnackBarType.Error);
            }
        }
    }
}
