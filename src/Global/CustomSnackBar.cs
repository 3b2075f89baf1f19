/*
 * Shows a snackbar through DialogService, with a fixed text colour and a background colour chosen
 * by the message kind.
 */
using System;
using Plugin.XF.Controls.Services;
using Xamarin.Forms;

namespace melriMex.Global
{
    public class CustomSnackBar
    {
        /// <summary>
        /// Success is green, Error red, Info blue and Warning yellow; the text and action colours
        /// are always white. The other arguments are fixed and the same in every case. action and
        /// actionText are passed through unchanged.
        /// </summary>
        public static void ShowBar(string text, CustomSnackBarType snackBarType, Action action = null, string actionText = "")
        {
            switch (snackBarType)
            {
                case CustomSnackBarType.Success:
                    DialogService.ShowSnackbar(text, 3, Color.White, Color.Green, 0.75f, actionText, Color.White, action);
                    break;
                case CustomSnackBarType.Error:
                    DialogService.ShowSnackbar(text, 3, Color.White, Color.Red, 0.75f, actionText, Color.White, action);
                    break;
                case CustomSnackBarType.Info:
                    DialogService.ShowSnackbar(text, 3, Color.White, Color.Blue, 0.75f, actionText, Color.White, action);
                    break;
                case CustomSnackBarType.Warning:
                    DialogService.ShowSnackbar(text, 3, Color.White, Color.Yellow, 0.75f, actionText, Color.White, action);
                    break;
                // Reached only by an integer cast to the enum that names none of its members; in
                // that case nothing is shown.
                default:
                    break;
            }
        }
    }

}
