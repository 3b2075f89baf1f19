using melriMex.Views.UnionBudget;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace melriMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new NavigationPage(new UnionBudgetMainScreen());
        }
    }
}
