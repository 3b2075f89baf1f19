// Stand-in for the Plugin.XF.Controls snackbar package, which NuGet does not serve.
// It holds the one method the app calls and shows the bar as a line on standard output.
using System;
using Xamarin.Forms;

namespace Plugin.XF.Controls.Services
{
    public static class DialogService
    {
        public static void ShowSnackbar(string text, int seconds, Color textColor, Color backgroundColor, float opacity, string actionText, Color actionColor, Action action)
        {
            string kind = backgroundColor == Color.Green ? "green" : backgroundColor == Color.Red ? "red" : backgroundColor == Color.Yellow ? "yellow" : backgroundColor.ToHex();
            Console.WriteLine($"[snackbar {kind}] {text}");
        }
    }
}
