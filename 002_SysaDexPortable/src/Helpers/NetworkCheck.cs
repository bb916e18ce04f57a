/*
 * Reports whether Xamarin.Essentials sees full internet access rather than only local network
 * access.
 */
using Xamarin.Essentials;

namespace SysaDex.Portable.Helpers
{
    public class NetworkCheck
    {
        public static bool IsInternet()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }
    }
}
