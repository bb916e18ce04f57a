/*
 * Wraps Xamarin.Forms navigation on the app's root page. Every method except NavigateClearTo needs
 * that root to be a NavigationPage; otherwise the cast yields null and the call throws
 * NullReferenceException.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SysaDex.Portable.Helpers
{
    public static class NavHelper
    {
        public static void NavigateTo(Page ViewPage)
        {
            var nav = Application.Current.MainPage as NavigationPage;
            // Each pushed page is wrapped in its own NavigationPage with the bar hidden, so the
            // stack holds these wrappers.
            var finalPage = new NavigationPage(ViewPage);
            NavigationPage.SetHasNavigationBar(finalPage, false);
            // Not awaited, so this returns before the push finishes; NavigateToAsync waits for it.
            nav.PushAsync(finalPage);
        }

        public async static Task NavigateToAsync(Page ViewPage)
        {
            var nav = Application.Current.MainPage as NavigationPage;
            var finalPage = new NavigationPage(ViewPage);
            NavigationPage.SetHasNavigationBar(finalPage, false);
            await nav.PushAsync(finalPage);
        }

        public static void NavigateClearTo(Page ViewPage)
        {
            // Replaces the root page and discards the whole back stack.
            Application.Current.MainPage = new NavigationPage(ViewPage);
        }

        public static void Back()
        {
            var nav = Application.Current.MainPage as NavigationPage;
            nav.PopAsync();
        }

        public static bool ExistBack()
        {
            var nav = Application.Current.MainPage as NavigationPage;
            // True once anything sits above the root, for example a count of 2 after one push.
            return nav.Navigation.NavigationStack.Count > 1;
        }

        public async static Task BackAsync()
        {
            var nav = Application.Current.MainPage as NavigationPage;
            await nav.PopAsync();
        }
    }
}
