/*
 * Checks logging in, remembering the account, the side menu, the dashboard, changing classroom and
 * logging out, each on a freshly started phone. When a test needs another device, it starts one on
 * the same Server object, so both devices work against one store. When it needs another start of
 * the same phone, it uses RestartAsync. Results are judged from the text Do and Login return, from
 * preferences.json in the phone's DataDir, and from the sesiones and correos rows.
 */
using Xunit;

namespace SysaDex.Tests
{
    /// <summary>Log in, the side menu, the news dashboard, classroom change and log out.</summary>
    public class SessionTests
    {
        [Fact]
        public async Task StudentLogsInToTheDashboard()
        {
            await using var phone = await Phone.StartAsync();
            var news = phone.Login("anagarcia");
            Assert.Contains("(NewsV)", news);
            Assert.Contains("Evaluación Módulo 1", news);
        }

        [Fact]
        public async Task LoginOutcomesFollowUserTypeActivationAndClassroom()
        {
            await using var phone = await Phone.StartAsync();
            // An empty form and a wrong password produce the same message.
            Assert.Contains("Usuario y/o clave incorrectos.", phone.Do("tap Ingresar", "tap 4"));
            Assert.Contains("Usuario y/o clave incorrectos.", phone.Do("type usuario anagarcia", "type contraseña mala", "tap 4"));
            // Each seeded account below reaches a different outcome: not activated, denied, and
            // without classroom, which leads to pre-enrolment. The password field keeps its value
            // between tries, so only usuario is retyped.
            Assert.Contains("Activación no completada", phone.Do("type usuario elenadiaz", "type contraseña Campus2024", "tap 4"));
            Assert.Contains("Ud. tiene denegado el acceso", phone.Do("type usuario carlaruiz", "tap 4"));
            // A denied login must not leave a logininfo JSON object in the phone's preferences.
            Assert.DoesNotContain("logininfo\": \"{", File.ReadAllText(Path.Combine(phone.DataDir, "preferences.json")));
            Assert.Contains("(PreinscriptionV)", phone.Do("type usuario diegososa", "tap 4"));

            // Both extra phones share the first phone's server. One account logs in by nick and
            // the other by e-mail, and both reach the dashboard.
            await using var teacher = await Phone.StartAsync(phone.Server);
            Assert.Contains("(NewsV)", teacher.Login("profemartin"));
            await using var academic = await Phone.StartAsync(phone.Server);
            Assert.Contains("(NewsV)", academic.Login("laura.gomez@campus.example"));
        }

        [Fact]
        public async Task RememberMeAndQuickEntryServeTheNextStart()
        {
            await using var phone = await Phone.StartAsync();
            phone.Do("tap Ingresar", "type usuario anagarcia", "type contraseña Campus2024", "tap Recordar cuenta", "tap 4");
            await using (var second = await phone.RestartAsync())
            {
                // On the next start, the login form comes back filled in with Recordar cuenta
                // ticked. Quick entry is then ticked on the logout screen before the logout is
                // confirmed.
                var login = second.Do("tap Ingresar");
                Assert.Contains("\"anagarcia\"", login);
                Assert.Contains("[x] Recordar cuenta", login);
                Assert.Contains("[x] Ingreso rápido", second.Do("tap 4", "tap Opciones", "tap Cerrar sesión", "tap Ingreso rápido"));
                second.Do("tap 3");
            }
            await using var third = await phone.RestartAsync();
            // With quick entry on, the third start greets the user by first name, and Ingresar
            // goes straight to the dashboard without the form.
            Assert.Contains("Bienvenido Ana", third.Screen);
            Assert.Contains("(NewsV)", third.Do("tap Ingresar"));
        }

        [Fact]
        public async Task SideMenuShowsTheMenuOfTheUserTypeAndOpensItsPages()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("profemartin");
            var menu = phone.Do("tap Opciones");
            // A teacher's menu offers Calificar but not the grade status change, alongside the
            // entries every user type shares.
            Assert.Contains("> Calificar", menu);
            Assert.DoesNotContain("Calificaciones - Cambio de estado", menu);
            Assert.Contains("> Mi perfil", menu);
            Assert.Contains("> Aulas", menu);
            Assert.Contains("(StudentStatsV)", phone.Do("tap Estadísticas de alumnos"));
            Assert.Contains("(UpdateUserV)", phone.Do("tap Opciones", "tap Mi perfil"));
        }

        [Fact]
        public async Task DashboardCountsFromTheStoreAndOpensARow()
        {
            await using var phone = await Phone.StartAsync();
            // Every message addressed to user 1 is marked read, under the store lock, before
            // logging in, so the unread counter must be 0. The regex allows any whitespace around
            // the number.
            lock (phone.Server.Store.Lock)
                foreach (var to in phone.Server.Store.Rows("correos").SelectMany(m => m["Destinatarios"]).Where(d => (int)d["IdUsuario"] == 1))
                    to["Leido"] = true;
            var news = phone.Login("anagarcia");
            Assert.Matches(@"Mensajes no leídos \]\s+0\s", news);
            Assert.Contains("(ConfirmEvaluationV)", phone.Do("tap Evaluación Módulo 1"));
            // Going back and opening the same row again must work a second time.
            Assert.Contains("(ConfirmEvaluationV)", phone.Do("back", "tap Evaluación Módulo 1"));
        }

        [Fact]
        public async Task ChangingClassroomReloadsMenuAndDashboard()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("anagarcia");
            Assert.Contains("Bases de Datos - Aula A (MainPage)", phone.Do("tap Opciones", "tap Aulas", "tap Bases de Datos"));
            // Back on the dashboard, only the newly chosen classroom's evaluation is listed.
            var news = phone.Do("back");
            Assert.Contains("Evaluación SQL básico", news);
            Assert.DoesNotContain("Evaluación Módulo 1", news);
        }

        [Fact]
        public async Task LogoutEndsTheSessionOnTheServer()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("anagarcia");
            Assert.Contains("(InitialV)", phone.Do("tap Opciones", "tap Cerrar sesión", "tap 3"));
            // Assert.All checks every sesiones row, so no session opened during the test may be
            // left without a Fin.
            Assert.All(phone.Server.Store.Rows("sesiones"), s => Assert.NotEqual(Newtonsoft.Json.Linq.JTokenType.Null, s["Fin"].Type));
        }
    }
}
