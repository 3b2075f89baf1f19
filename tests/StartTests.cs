/*
 * Starting the session offline still opens the main screen, and the start-up text carries the
 * no-internet snackbar.
 */
using Xunit;

namespace melriMex.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartedOfflineTheMainScreenOpensAndSaysSo()
        {
            var session = new AppSession(online: false);

            Assert.IsType<melriMex.Views.UnionBudget.UnionBudgetMainScreen>(session.Page);
            Assert.Contains("[snackbar red] No Internet Connection Available", session.Started);
        }
    }
}
