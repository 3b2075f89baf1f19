/*
 * Shows a web page built from a shared base address and a given path, with a loading indicator
 * visible while the web view navigates.
 */
using melriMex.Global;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace melriMex.Views.UnionBudget
{
    public partial class WebviewScreen : ContentPage
    {
        string heading, pdfUrl, ptitle;
        public WebviewScreen(string heading, string url, string ptitle)
        {
            InitializeComponent();
            lblHeading.Text = heading;
            // The path is appended with no separator, so the base or the path must supply any
            // slash.
            pdfUrl = ConstantClass.docUrl + url;
            webView.Source = pdfUrl;            
        }

        private void webView_Navigating(object sender, WebNavigatingEventArgs e)
        {            
            stckLoder.IsVisible = true;
        }

        private void webView_Navigated(object sender, WebNavigatedEventArgs e)
        {            
            // Hides the indicator that webView_Navigating shows once navigation finishes.
            stckLoder.IsVisible = false;
        }
    }
}
