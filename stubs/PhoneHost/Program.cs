// Stand-in for the Android head: starts the phone (and the WebApi stand-in unless --api is given), then reads
// one command a line from stdin.
using SysaDex.Portable;
using SysaDex.WebApi;
using Xamarin.Forms;

namespace SysaDex.PhoneHost
{
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            string api = null;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--api" && i + 1 < args.Length)
                    api = args[++i];
                else if (args[i] == "--data" && i + 1 < args.Length)
                    Environment.SetEnvironmentVariable("SYSADEX_PHONE_DATA", Path.GetFullPath(args[++i]));
                else if (args[i] == "--offline")
                    Environment.SetEnvironmentVariable("SYSADEX_OFFLINE", "1");
            }
            // ASP.NET's console log goes to stderr: stdout is the screen.
            Environment.SetEnvironmentVariable("Logging__Console__LogToStandardErrorThreshold", "Trace");
            WebApiServer server = null;
            if (api == null)
            {
                server = await WebApiHost.StartAsync();
                server.LogLine += line => Phone.Out("server: " + Screen.Clean(line));
                api = server.BaseAddress;
            }
            // Read once by the app's Constants: set before any app type is used.
            Environment.SetEnvironmentVariable("SYSADEX_BASE_ADDRESS", api);

            var phone = new Phone();
            phone.Start(() =>
            {
                DependencyService.RegisterSingleton<IDownloader>(new Downloader(phone.Ui));
                return new App();
            });
            phone.Show();
            string line;
            while ((line = Console.In.ReadLine()) != null && phone.Run(line))
            {
            }
            if (server != null)
                await server.StopAsync();
            return 0;
        }
    }
}
