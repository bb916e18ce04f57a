/*
 * Checks the first screen of a fresh phone and how start-up behaves when the internet or the web
 * API cannot be reached. The first test also empties dispositivos and restarts, to show that the
 * device is not registered a second time. The second test starts a WebApiHost and stops it before
 * handing it to the phone, so the phone's first requests hit a server that is no longer running.
 */
using Xunit;

namespace SysaDex.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task StartShowsWelcomeRegistersDeviceOnceAndChecksInternet()
        {
            await using var phone = await Phone.StartAsync();
            Assert.Contains("Bienvenido", phone.Screen);
            Assert.Contains("Version: 1.0.0.0", phone.Screen);
            Assert.Contains("[ Quiero información ]", phone.Screen);
            // Exactly one device row exists after the first start.
            Assert.Single(phone.Server.Store.Rows("dispositivos"));

            Assert.Contains("browser: " + phone.Server.BaseAddress + "/es/mobile.html", phone.Do("tap Quiero información"));

            // Offline, Ingresar shows a popup instead of navigating, and Cerrar removes it.
            var popup = phone.Do("offline on", "tap Ingresar");
            Assert.Contains("-- popup --", popup);
            Assert.Contains("impide su conexión a internet", popup);
            Assert.DoesNotContain("-- popup --", phone.Do("tap Cerrar"));
            Assert.Contains("(LoginView)", phone.Do("offline off", "tap Ingresar"));

            // The next start keeps its device id and does not ask for one again.
            lock (phone.Server.Store.Lock)
                phone.Server.Store.Table("dispositivos").Clear();
            // The table was emptied just before the restart, so an empty table afterwards shows no
            // new registration was requested.
            await using var again = await phone.RestartAsync();
            Assert.Contains("Bienvenido", again.Screen);
            Assert.Empty(phone.Server.Store.Rows("dispositivos"));
        }

        [Fact]
        public async Task UnreachableWebApiShowsTheConnectionError()
        {
            var server = await SysaDex.WebApi.WebApiHost.StartAsync();
            await server.StopAsync();
            // The stopped host still supplies the address the phone tries to reach, and start-up
            // must show the connection error popup.
            await using var phone = await Phone.StartAsync(server);
            Assert.Contains("-- popup --", phone.Screen);
            Assert.Contains("Falló la conexión con los servidores", phone.Screen);
        }
    }
}
