/*
 * Sets up the app at startup by starting version tracking, applying the session's culture and
 * raising the session's NroIngreso count before InitialV is shown inside a NavigationPage. It also
 * declares event arguments that report whether a file was saved.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Views;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            VersionTracking.Track();
            Varios.SetCulture(SessionMobile.Current.Culture);

            // The cap keeps the increment from overflowing: at int.MaxValue - 2 it becomes
            // int.MaxValue - 1, and then it stays there.
            if (SessionMobile.Current.NroIngreso < int.MaxValue - 1)
            {
                SessionMobile.Current.NroIngreso++;
            }
            MainPage = new NavigationPage(new InitialV());
        }

        protected override void OnStart()
        {
            // Handle when your app starts

        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
    public class DownloadEventArgs: EventArgs
    {
        public bool FileSaved;
        public DownloadEventArgs(bool fileSaved)
        {
            FileSaved = fileSaved;
        }
    }
}
