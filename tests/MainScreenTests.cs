/*
 * Tests the main screen as built from the shared data file: the launch check with its alert and
 * video, banners, year and language pickers, search, and opening a document. AppSession.EditData
 * changes that data between steps, and `tap refresh` reruns the launch check and reloads the
 * lists. Started holds the screen text captured when the session opened.
 */
using System.Text.Json.Nodes;
using System.Threading;
using melriMex.Global;
using melriMex.Views.UnionBudget;
using Xamarin.Forms;
using Xunit;

namespace melriMex.Tests
{
    public class MainScreenTests
    {
        [Fact]
        public void LaunchCheckRunsAtStartAndOnRefresh()
        {
            // On start, the screen shows the banner image, the newest year and that year's
            // documents.
            var session = new AppSession();
            Assert.Contains($"{ConstantClass.docUrl}banners/city.png", session.Started);
            Assert.Contains("btnSelectYear: [2025-2026]", session.Started);
            Assert.Contains("Budget Speech", session.Started);

            // is_launch 0 shows the update alert in the stckAppLaunch overlay. Adding is_video 1
            // plays the launch video in place of the alert message. Setting is_launch back to 1
            // hides the overlay and lists the added document.
            AppSession.EditData(data => { data["launch"]["is_launch"] = 0; });
            var alert = session.Do("tap refresh");
            Assert.Contains("lblAlertMsg: The budget documents are being updated.", alert);
            Assert.True(session.Find<StackLayout>("stckAppLaunch").IsVisible);

            AppSession.EditData(data => { data["launch"]["is_video"] = 1; });
            var video = session.Do("tap refresh");
            Assert.Contains($"webviewVideo: {ConstantClass.docUrl}video/launch.mp4 -> 200", video);
            Assert.DoesNotContain("lblAlertMsg", video);

            AppSession.EditData(data =>
            {
                data["launch"]["is_launch"] = 1;
                data["documents"].AsArray().Add(new JsonObject { ["Document_ID"] = "9", ["FinYear_ID"] = "2", ["Document_name"] = "Outcome Budget", ["Language"] = "E", ["Sub_header_flag"] = "N" });
            });
            var reloaded = session.Do("tap refresh");
            Assert.False(session.Find<StackLayout>("stckAppLaunch").IsVisible);
            Assert.Contains("Outcome Budget", reloaded);
        }

        [Fact]
        public void TappingABannerOpensItsUrlOnlyWhenItHasOne()
        {
            var session = new AppSession();

            // Each banner is selected before it is tapped. Banner 1 has no URL, so tapping it
            // opens no browser, while banner 0 opens its link.
            session.Do("select BannerView 1");
            Assert.DoesNotContain("[browser]", session.Do("tap BannerView 1"));
            session.Do("select BannerView 0");
            Assert.Contains("[browser] https://example.org/budget-day", session.Do("tap BannerView 0"));
        }

        [Fact]
        public void PickingAYearLoadsItsDocumentsOrTheNoDataImage()
        {
            var session = new AppSession();

            // Year index 1 has no documents, so the no-data image replaces the list. Index 0
            // brings the documents back.
            var older = session.Do("pick YearPicker 1");
            Assert.Contains("btnSelectYear: [2024-2025]", older);
            Assert.Contains("lblNoData: image no_record_found", older);
            Assert.DoesNotContain("Budget Speech", older);

            var newer = session.Do("pick YearPicker 0");
            Assert.Contains("Budget Speech", newer);
            Assert.DoesNotContain("lblNoData", newer);

            // HoldResponses takes a filter for requests about year id 2 and a callback. The
            // callback queues the switch to the older year on the UI thread, then spins for at
            // most 5000 ms until the no-data image shows. The checks in the using block show the
            // older year staying on screen with none of the newer year's documents.
            var noData = session.Find<Image>("lblNoData");
            using (AppSession.HoldResponses("FinYear_ID=2", () =>
            {
                Device.BeginInvokeOnMainThread(() => session.Find<Picker>("YearPicker").SelectedIndex = 1);
                SpinWait.SpinUntil(() => noData.IsVisible, 5000);
            }))
            {
                var pickedWhileLoading = session.Do("tap refresh");
                Assert.Contains("btnSelectYear: [2024-2025]", pickedWhileLoading);
                Assert.Contains("lblNoData: image no_record_found", pickedWhileLoading);
                Assert.DoesNotContain("Budget Speech", pickedWhileLoading);
            }
        }

        [Fact]
        public void PickingALanguageListsItsDocumentsFromTheLoadedYear()
        {
            var session = new AppSession();
            // The file's documents are emptied first. Hindi names still appear, which shows that
            // switching language uses the year already loaded rather than rereading the file.
            AppSession.EditData(data => data["documents"].AsArray().Clear());

            var hindi = session.Do("pick LanguagePicker 1");
            Assert.Contains("btnSelectLang: [हिन्दी]", hindi);
            Assert.Contains("बजट भाषण", hindi);
            Assert.DoesNotContain("Budget Speech", hindi);

            var english = session.Do("pick LanguagePicker 0");
            Assert.Contains("Budget Speech", english);
            Assert.DoesNotContain("बजट भाषण", english);
        }

        [Fact]
        public void SearchFiltersDocumentsByNameIgnoringCase()
        {
            var session = new AppSession();

            // Search ignores case, and an empty search lists every document again.
            var found = session.Do("type etSearch GLANCE");
            Assert.Contains("Budget at a Glance", found);
            Assert.DoesNotContain("Budget Speech", found);
            Assert.Contains("Budget Speech", session.Do("type etSearch"));
        }

        [Fact]
        public void ChoosingADocumentOpensItsPdfOrItsSubHeaders()
        {
            var session = new AppSession();

            // Document 0 opens the PDF webview with its name as heading, while document 1 opens
            // its sub-header list.
            var pdf = session.Do("select budgetHeadingCollectionView 0");
            Assert.IsType<WebviewScreen>(session.Page);
            Assert.Contains("lblHeading: Budget Speech", pdf);
            Assert.Contains($"webView: {ConstantClass.docUrl}2025-26/en/budget_speech.pdf -> 200", pdf);

            session.Do("back");
            var headers = session.Do("select budgetHeadingCollectionView 1");
            Assert.IsType<SubHeaderScreen>(session.Page);
            Assert.Contains("lblHeading: Budget at a Glance", headers);
        }

        [Fact]
        public void OfflineRefreshAndPdfSayNoInternetAndOpenNothing()
        {
            var session = new AppSession();
            // Offline, refresh shows the no-internet snackbar and skips the launch check, so
            // is_launch 0 raises no overlay. Choosing a document leaves the main screen in place.
            session.Do("offline");
            AppSession.EditData(data => { data["launch"]["is_launch"] = 0; });

            Assert.Contains("[snackbar red] No Internet Connection Available", session.Do("tap refresh"));
            Assert.False(session.Find<StackLayout>("stckAppLaunch").IsVisible);
            Assert.Contains("[snackbar red] No Internet Connection Available", session.Do("select budgetHeadingCollectionView 0"));
            Assert.IsType<UnionBudgetMainScreen>(session.Page);
        }
    }
}
