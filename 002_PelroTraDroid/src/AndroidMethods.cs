/*
 * Implements IAndroidMethods for DependencyService: short Android toasts with fixed messages, and
 * two ways to end the app by killing the current process. CloseAppWithToast is a double-press
 * exit. It keeps the time of the last call in _backPressedTime and kills the process only when the
 * previous call came under 2000 ms earlier.
 */
using Android.Content;
using Android.Widget;
using PelroTra.Classes;
using PelroTra.Droid;
using System;
using System.Diagnostics;
using Xamarin.Forms;

[assembly: Dependency(typeof(AndroidMethods))]
namespace PelroTra.Droid
{
    public class AndroidMethods : IAndroidMethods
    {
        private long _backPressedTime;

        public void CloseApp()
        {
            Process.GetCurrentProcess().Kill();
        }

        public void CloseAppWithToast()
        {
            // Example: a call at 10000 ms and then one at 11500 ms gives 12000 > 11500, so the
            // process ends. A first call compares against 0 and so shows the toast instead.
            if (_backPressedTime + 2000 > DateTimeOffset.Now.ToUnixTimeMilliseconds())
            {
                Process.GetCurrentProcess().Kill();
            }
            else
            {
                Toast.MakeText(Forms.Context, "Press back again to exit", ToastLength.Short).Show();
            }

            _backPressedTime = DateTimeOffset.Now.ToUnixTimeMilliseconds();
        }

        public void ShowToastAddFav()
        {
            Toast.MakeText(Forms.Context, "Added to favourites", ToastLength.Short).Show();
        }

        public void ShowToastRemoveFav()
        {
            Toast.MakeText(Forms.Context, "Remove from favourites", ToastLength.Short).Show();
        }

        public void ShowToastOnSuccesfulFeedback()
        {
            Toast.MakeText(Forms.Context, "Thanks for your Suggestion", ToastLength.Short).Show();
        }

        public void ShowToastOnSettingsSaved()
        {
            Toast.MakeText(Forms.Context, "Settings Saved", ToastLength.Short).Show();
        }

        public void ShowToastOnIfSelectedDataIsZero()
        {
            Toast.MakeText(Forms.Context, "Please select any other no", ToastLength.Short).Show();
        }

        public void ShowToastOnIfSpecialChar()
        {
            Toast.MakeText(Forms.Context, "Can't select special character", ToastLength.Short).Show();
        }
    }
}
