/*
 * Tests the drill-down from the main screen's second document into its sub-header list, then into
 * sector and chapter screens and the PDF webview. Every step runs through AppSession text
 * commands, and the assertions search the text each command returns. `select <list> <index>` picks
 * a row by its position in the list as currently filtered by the search box, and `back` pops one
 * screen. Edits made with AppSession.EditData are picked up by returning to the main screen and
 * tapping refresh.
 */
using System.Text.Json.Nodes;
using melriMex.Global;
using melriMex.Views.UnionBudget;
using Xamarin.Forms;
using Xunit;

namespace melriMex.Tests
{
    public class DrillDownTests
    {
        /// <summary>
        /// Gives a fresh session that has chosen the main screen's second document, which opens its
        /// sub-header list; most tests below start from there.
        /// </summary>
        static AppSession OpenSubHeaders()
        {
            var session = new AppSession();
            session.Do("select budgetHeadingCollectionView 1");
            return session;
        }

        [Fact]
        public void SubHeadersListSearchAndOpenPdfsSectorsAndChapters()
        {
            var session = OpenSubHeaders();
            // An empty search shows the full list. Rows are numbered by position, and `| pdf`
            // marks a row that opens a document rather than another list.
            var list = session.Do("type etSearch");
            Assert.Contains("0. Receipts | pdf", list);
            Assert.Contains("1. Demand No. 1 - Education | pdf", list);
            Assert.Contains("2. Demand No. 2 - Health | pdf", list);
            Assert.DoesNotContain("Demands for Grants", list);

            // Search ignores case and renumbers the matches from 0, so index 0 below is Demand No.
            // 2 rather than Receipts.
            var found = session.Do("type etSearch HEALTH");
            Assert.Contains("0. Demand No. 2 - Health", found);
            Assert.DoesNotContain("Receipts", found);
            Assert.Contains($"webView: {ConstantClass.docUrl}2025-26/en/demand_02.pdf -> 200", session.Do("select SubHeaderListView 0"));
            session.Do("back");
            // Going back keeps the filter, so an empty search is typed to restore the list before
            // index 0 can mean Receipts again.
            session.Do("type etSearch");
            Assert.Contains($"webView: {ConstantClass.docUrl}2025-26/en/receipts.pdf -> 200", session.Do("select SubHeaderListView 0"));
            session.Do("back");

            // Indexes 3 and 4 open the sector and chapter screens instead of a PDF. The chapter
            // list holds only this sub-header's own chapters, so School Education, a chapter under
            // the Education sector, is absent.
            var sectors = session.Do("select SubHeaderListView 3");
            Assert.IsType<EcoSectorScreen>(session.Page);
            Assert.Contains("lblHeading: Sector-wise Outlay", sectors);
            session.Do("back");
            var chapters = session.Do("select SubHeaderListView 4");
            Assert.IsType<EcoChapterScreen>(session.Page);
            Assert.Contains("State of the Economy", chapters);
            Assert.DoesNotContain("School Education", chapters);

            // Adds a chapter-type sub-document and a chapter, both under sub-header 2 for
            // financial year 2, so that the reloaded list shows the new chapter.
            AppSession.EditData(data =>
            {
                data["subdocuments"].AsArray().Add(new JsonObject { ["SubDocument_Name"] = "Demand Chapters", ["SubHeader_ID"] = "2", ["is_chapter"] = "Y", ["is_sector"] = "N" });
                data["chapters"].AsArray().Add(new JsonObject { ["FinYear_ID"] = "2", ["SubHeader_ID"] = "2", ["chapter_name"] = "Grants in Detail", ["language"] = "E" });
            });
            // The two backs leave the chapter screen and the sub-header list, and refresh on the
            // main screen reloads the edited data before the document is chosen again.
            session.Do("back");
            session.Do("back");
            session.Do("tap refresh");
            session.Do("select budgetHeadingCollectionView 1");
            Assert.Contains("Grants in Detail", session.Do("select SubHeaderListView 3"));
        }

        [Fact]
        public void SectorsListInTheLanguageSearchAndOpenPdfOrChapters()
        {
            var session = OpenSubHeaders();
            // Sectors are listed only in the session's language, so the other-language name is
            // absent. Education has no `| pdf` tag because it opens its chapters, while Health
            // opens a PDF.
            var sectors = session.Do("select SubHeaderListView 3");
            Assert.Contains("0. Education", sectors);
            Assert.Contains("1. Health | pdf", sectors);
            Assert.DoesNotContain("शिक्षा", sectors);

            // The lowercase partial search leaves Health alone at index 0 of EcoSectorListView.
            Assert.DoesNotContain("Education", session.Do("type etSearch heal"));
            Assert.Contains($"webView: {ConstantClass.docUrl}2025-26/en/sector_health.pdf -> 200", session.Do("select EcoSectorListView 0"));
            session.Do("back");
            // The empty search puts Education back at index 0, and its chapter screen lists that
            // sector's chapters, not the sub-header's.
            session.Do("type etSearch");
            var chapters = session.Do("select EcoSectorListView 0");
            Assert.IsType<EcoChapterScreen>(session.Page);
            Assert.Contains("lblHeading: Education", chapters);
            Assert.Contains("School Education", chapters);
            Assert.DoesNotContain("State of the Economy", chapters);
        }

        [Fact]
        public void ChaptersSearchByNameAndOpenTheirPdf()
        {
            var session = OpenSubHeaders();
            session.Do("select SubHeaderListView 4");

            // Chapter search matches part of the name in any case. Choosing a chapter opens the
            // webview with the chapter name as its heading.
            var found = session.Do("type etSearch public");
            Assert.Contains("0. Public Finance", found);
            Assert.DoesNotContain("State of the Economy", found);
            var pdf = session.Do("select EcoChapterListView 0");
            Assert.Contains("lblHeading: Public Finance", pdf);
            Assert.Contains($"webView: {ConstantClass.docUrl}2025-26/en/public_finance.pdf -> 200", pdf);
        }

        [Fact]
        public void WebviewShowsTheOverlayWhileThePageLoads()
        {
            // When a page is pushed, its webview's Navigating handler records whether the
            // stckLoder overlay is visible at that moment. overlayWhileLoading stays null if no
            // navigation happens, and Assert.True on a null bool? fails.
            var session = new AppSession();
            bool? overlayWhileLoading = null;
            ((NavigationPage)session.Phone.App.MainPage).Pushed += (sender, e) =>
                e.Page.FindByName<WebView>("webView").Navigating += (s, n) => overlayWhileLoading = e.Page.FindByName<StackLayout>("stckLoder").IsVisible;

            // Index 0 opens a PDF directly. After loading finishes, the overlay name no longer
            // appears in the screen text.
            var screen = session.Do("select budgetHeadingCollectionView 0");
            Assert.True(overlayWhileLoading);
            Assert.DoesNotContain("stckLoder", screen);
        }

        [Fact]
        public void OfflineChoosingAnItemInEachListOpensNothing()
        {
            // Each list is tried offline in turn: sectors, then chapters, then sub-headers. The
            // session goes online only to enter Education's chapters, and each refused choice
            // leaves the current page in place.
            var session = OpenSubHeaders();
            session.Do("select SubHeaderListView 3");
            session.Do("offline");
            Assert.Contains("No Internet Connection Available", session.Do("select EcoSectorListView 1"));
            Assert.IsType<EcoSectorScreen>(session.Page);
            session.Do("online");
            session.Do("select EcoSectorListView 0");
            session.Do("offline");
            Assert.Contains("No Internet Connection Available", session.Do("select EcoChapterListView 0"));
            Assert.IsType<EcoChapterScreen>(session.Page);
            session.Do("back");
            session.Do("back");
            Assert.Contains("No Internet Connection Available", session.Do("select SubHeaderListView 0"));
            Assert.IsType<SubHeaderScreen>(session.Page);
        }
    }
}
