using System.Diagnostics;
using System.Text;
using SysaDex.WebApi;

namespace SysaDex.Tests
{
    /// <summary>
    /// The app as a user has it: the PhoneHost started as a process against a Web API stand-in of the
    /// test's own, driven by its commands; each command answers the screen it leads to.
    /// </summary>
    public sealed class Phone : IAsyncDisposable
    {
        static readonly TimeSpan Patience = TimeSpan.FromSeconds(90);
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();
        int read;
        bool ownsServer;

        public WebApiServer Server { get; }
        public string DataDir { get; }
        /// <summary>The screen the last command led to.</summary>
        public string Screen { get; private set; }

        Phone(WebApiServer server, string dataDir, string options)
        {
            Server = server;
            DataDir = dataDir;
            var info = new ProcessStartInfo("dotnet", $"\"{HostDll()}\" --api {server.BaseAddress} --data \"{dataDir}\" {options}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            process = Process.Start(info);
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            new Thread(ReadOutput) { IsBackground = true }.Start();
            Screen = NextScreen();
        }

        /// <summary>Starts the phone, with a fresh Web API and an empty phone unless given.</summary>
        public static async Task<Phone> StartAsync(WebApiServer server = null, string dataDir = null, string options = "")
        {
            var own = server == null;
            server ??= await WebApiHost.StartAsync();
            dataDir ??= Directory.CreateTempSubdirectory("phone").FullName;
            return new Phone(server, dataDir, options) { ownsServer = own };
        }

        /// <summary>A second start of the same phone: same data folder and Web API.</summary>
        public Task<Phone> RestartAsync() => StartAsync(Server, DataDir);

        public string Do(string command)
        {
            process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
            return Screen = NextScreen();
        }

        /// <summary>Runs the commands one after another and answers the last screen.</summary>
        public string Do(params string[] commands)
        {
            foreach (var command in commands)
                Do(command);
            return Screen;
        }

        /// <summary>Logs in from the start page.</summary>
        public string Login(string nick, string password = "Campus2024")
        {
            return Do("tap Ingresar", $"type \"usuario\" {nick}", $"type \"contraseña\" {password}", "tap 4");
        }

        void ReadOutput()
        {
            var buffer = new char[4096];
            int count;
            while ((count = process.StandardOutput.Read(buffer, 0, buffer.Length)) > 0)
                lock (output)
                {
                    output.Append(buffer, 0, count);
                    Monitor.PulseAll(output);
                }
        }

        /// <summary>What the phone printed up to its next prompt ("> " at the start of a line).</summary>
        string NextScreen()
        {
            var deadline = DateTime.UtcNow + Patience;
            lock (output)
            {
                while (true)
                {
                    var text = output.ToString();
                    var prompt = text.IndexOf("> ", read, StringComparison.Ordinal);
                    while (prompt > read && text[prompt - 1] != '\n')
                        prompt = text.IndexOf("> ", prompt + 1, StringComparison.Ordinal);
                    if (prompt >= 0)
                    {
                        var screen = text.Substring(read, prompt - read);
                        read = prompt + 2;
                        return screen;
                    }
                    if (process.HasExited || DateTime.UtcNow > deadline)
                        throw new TimeoutException("The phone did not answer:\n" + text.Substring(read));
                    Monitor.Wait(output, 500);
                }
            }
        }

        static string HostDll()
        {
            // tests/SysaDex.Tests/bin/<Configuration>/net10.0 -> stubs/PhoneHost/bin/<Configuration>/net10.0
            var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = bin.Parent.Parent.Parent.Parent.Parent.FullName;
            return Path.Combine(root, "stubs", "PhoneHost", "bin", bin.Parent.Name, bin.Name, "PhoneHost.dll");
        }

        public async ValueTask DisposeAsync()
        {
            if (!process.HasExited)
            {
                process.StandardInput.WriteLine("quit");
                if (!process.WaitForExit(10000))
                    process.Kill(true);
            }
            process.Dispose();
            if (ownsServer)
                await Server.DisposeAsync();
        }
    }
}
