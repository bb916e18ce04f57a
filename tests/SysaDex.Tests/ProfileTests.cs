/*
 * Drives a simulated phone through sign-up, password recovery and the Mi perfil pages, and checks
 * both the text each step returns and the rows left in the server's store. Each test starts its
 * own phone with Phone.StartAsync and disposes it at the end. Where a second start has to see what
 * the first one kept, the test uses RestartAsync. The static helpers pull the verification code
 * out of the server's mail log, fetch a user row by idusuario, and chain the taps that reach a
 * profile page, so every test navigates and verifies the same way. Store rows are JObjects, so
 * their fields are cast straight from JSON tokens.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SysaDex.Tests
{
    /// <summary>Sign-up, forgotten password and the profile's updates (Opciones, Mi perfil).</summary>
    public class ProfileTests
    {
        /// <summary>
        /// Takes the six digits that follow "Code: " in the newest logged mail. If that mail holds
        /// no such code, the match fails and the group's value is empty instead of an exception
        /// being thrown.
        /// </summary>
        static string LastCode(Phone phone) => Regex.Match(LastMail(phone), @"Code: (\d{6})").Groups[1].Value;

        /// <summary>
        /// Returns the newest entry of the server's mail log. On an empty log, LastOrDefault gives
        /// null, which is turned into "" so that StartsWith and Contains assertions fail with a
        /// message instead of a null argument.
        /// </summary>
        static string LastMail(Phone phone)
        {
            // Locks the log object itself, so the read cannot overlap any writer that locks the
            // same object.
            lock (phone.Server.Log)
                return phone.Server.Log.LastOrDefault() ?? "";
        }

        /// <summary>
        /// Looks up a single user row by the idusuario column of the usuarios table.
        /// </summary>
        static JObject User(Phone phone, int id) => phone.Server.Store.Find("usuarios", "idusuario", id);

        /// <summary>
        /// Opens the side menu, then Mi perfil, then the named entry, and returns the text of that
        /// page.
        /// </summary>
        static string OpenProfile(Phone phone, string item) => phone.Do("tap Opciones", "tap \"Mi perfil\"", $"tap \"{item}\"");

        /// <summary>Types the sign-up's personal data (step 2); the terms stay unaccepted.</summary>
        static string PersonalData(Phone phone, string documento)
        {
            // Only the document number varies, so a caller can supply a taken one or a free one.
            // The terms checkbox is left to the caller, which is what lets the missing-acceptance
            // refusal be tested.
            return phone.Do("type Nombre Nicolás", "type Apellido Nuevo", "type Domicilio \"Calle 1\"", "type Localidad Rosario",
                "type \"Código postal\" 2000", $"type \"Número de documento\" {documento}", "type Teléfono 341-555");
        }

        [Fact]
        public async Task SignUpCreatesActivatesAndLogsInTheNewStudent()
        {
            await using var phone = await Phone.StartAsync();
            // A fresh e-mail address gets past step 1, and the page that follows must mention
            // Argentina.
            Assert.Contains("Argentina", phone.Do("tap \"Cree una cuenta aquí\"", "type E-mail nuevo.alumno@campus.com", "tap Siguiente"));
            // At this point the newest mail must already carry the code, addressed to the typed
            // address.
            Assert.StartsWith("MAIL to=nuevo.alumno@campus.com subject=CVA body=Code: ", LastMail(phone));
            PersonalData(phone, "40123456");
            // Once the terms are accepted, the next step proposes a user name. The expected value,
            // NicoNuev, is the first four letters of the typed Nombre followed by the first four
            // letters of the typed Apellido.
            Assert.Contains("Usuario: \"NicoNuev\"", phone.Do("tap \"Acepto las Condiciones de uso\"", "tap Siguiente"));
            phone.Do("type Usuario nicoNuevo1", "type Contraseña Secreto2024", "type \"Repetir contraseña\" Secreto2024", "tap Siguiente");
            // The account row exists as soon as nick and password are submitted, but it is not yet
            // activated.
            var nuevo = phone.Server.Store.Rows("usuarios").Single(u => (string)u["nick"] == "nicoNuevo1");
            Assert.False((bool)nuevo["activado"]);

            phone.Do("tap \"Tomar selfie\"", "tap Siguiente");
            // The selfie is stored as an archivos row. Its Url, lower-cased, is the key under
            // which the store keeps the file's bytes.
            var foto = phone.Server.Store.Find("archivos", "IdArchivo", (int)nuevo["idarchivo_foto"]);
            Assert.True(phone.Server.Store.Files.ContainsKey(((string)foto["Url"]).ToLowerInvariant()));

            // A wrong code leaves activado false. The right code, read back from the mail log,
            // sets it to true.
            Assert.Contains("El código de verificación introducido es incorrecto", phone.Do("type \"Ingrese el código\" 000000", "tap Siguiente"));
            Assert.False((bool)nuevo["activado"]);
            Assert.Contains("¡Felicitaciones", phone.Do($"type \"Ingrese el código\" {LastCode(phone)}", "tap Siguiente"));
            Assert.True((bool)nuevo["activado"]);
            Assert.Contains("(LoginView)", phone.Do("tap Siguiente"));
            // The new student has no classroom yet, so logging in lands on pre-enrolment instead
            // of the dashboard.
            Assert.Contains("(PreinscriptionV)", phone.Do("type usuario nicoNuevo1", "type contraseña Secreto2024", "tap 4"));

            // A second sign-up on this phone finds the e-mail taken.
            await using var again = await phone.RestartAsync();
            Assert.Contains("Ya te encuentras registrado", again.Do("tap \"Cree una cuenta aquí\"", "type E-mail nuevo.alumno@campus.com", "tap Siguiente"));
        }

        [Fact]
        public async Task SignUpRefusesBadEmailMissingTermsTakenDocumentOrNickAndBadPasswords()
        {
            await using var phone = await Phone.StartAsync();
            // Without internet the sign-up goes back to the start page, which opens it again once online.
            var sinRed = phone.Do("offline on", "tap \"Cree una cuenta aquí\"");
            Assert.Contains("(InitialV)", sinRed);
            Assert.DoesNotContain("Exception", sinRed);
            Assert.DoesNotContain("Exception", phone.Do("offline off", "tap \"Cree una cuenta aquí\""));
            // An address with no dot after the @ is refused. Compare
            // EmailChangeNeedsTheMailedCode, where a subdomain and a four-letter top-level domain
            // are accepted.
            Assert.Contains("Dirección de correo incorrecta", phone.Do("type E-mail nuevo@campus", "tap Siguiente"));
            phone.Do("type E-mail nuevo.alumno@campus.com", "tap Siguiente");
            // 30111222 is the document number user 1 already holds (see
            // PersonalDataRefusesATakenDocumentThenSaves). The missing terms are reported first,
            // and the taken document is reported only once the terms are accepted.
            PersonalData(phone, "30111222");
            Assert.Contains("Debe leer y aceptar las Condiciones de uso", phone.Do("tap Siguiente"));
            Assert.Contains("Número de documento incorrecto (Ya te encuentras registrado", phone.Do("tap Cerrar", "tap \"Acepto las Condiciones de uso\"", "tap Siguiente"));
            // A free document number lets the flow reach the nick and password step.
            phone.Do("tap Cerrar", "type \"Número de documento\" 40123456", "tap Siguiente");

            // The checks below fire one at a time because each step fixes only the previous fault.
            // First the 7-character password corta77 is too short, then the repeat no longer
            // matches, then the nick belongs to another user, and finally the 5-character nick
            // corto is below 8.
            phone.Do("type Usuario anagarcia", "type Contraseña corta77", "type \"Repetir contraseña\" corta77");
            Assert.Contains("El número de caracteres de Contraseña debe ser de al menos 8", phone.Do("tap Siguiente"));
            Assert.Contains("Las contraseñas no son iguales", phone.Do("type Contraseña Secreto2024", "tap Siguiente"));
            Assert.Contains("Nick Ya te encuentras registrado", phone.Do("type \"Repetir contraseña\" Secreto2024", "tap Siguiente"));
            Assert.Contains("El número de caracteres de Nick debe ser de al menos 8", phone.Do("type Usuario corto", "tap Siguiente"));
            // None of the refused attempts created an account with the last document number typed.
            Assert.DoesNotContain(phone.Server.Store.Rows("usuarios"), u => (string)u["numerodocumento"] == "40123456");
        }

        [Fact]
        public async Task ForgotPasswordMailsAKnownUserAndRefusesAnUnknownOne()
        {
            await using var phone = await Phone.StartAsync();
            var screen = phone.Do("tap Ingresar", "tap \"Me olvidé mí contraseña...\"", "type 1 nadie", "tap Enviar");
            Assert.Contains("El nick o email que ingresó es inexistente o inválido.", screen);
            // An unknown nick or address sends no mail at all, so the log stays empty.
            Assert.Empty(phone.Server.Log);

            Assert.Contains("Se ha enviado un mensaje de correo", phone.Do("type 1 ana.garcia@campus.example", "tap Enviar"));
            Assert.StartsWith("MAIL to=ana.garcia@campus.example", LastMail(phone));
            // The mail for a known address carries the account's nick and its current password in
            // its body.
            Assert.Contains("usuario anagarcia, contraseña Campus2024", LastMail(phone));
            Assert.Contains("(LoginView)", phone.Do("tap Siguiente"));
        }

        [Fact]
        public async Task PersonalDataRefusesATakenDocumentThenSaves()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("anagarcia");
            Assert.Contains("Domicilio: \"Av. Siempre Viva 101\"", OpenProfile(phone, "Datos personales"));
            phone.Do("type Domicilio \"Calle Nueva 202\"", "type \"Número de documento\" 30222333");
            // The refused save leaves user 1's stored document number unchanged.
            Assert.Contains("Número de documento incorrecto", phone.Do("tap Siguiente"));
            Assert.Equal("30111222", (string)User(phone, 1)["numerodocumento"]);

            // Once the error is closed, a free number saves the edited Domicilio and the number
            // together.
            Assert.Contains("Sus datos personales han sido actualizados.", phone.Do("tap Cerrar", "type \"Número de documento\" 30111223", "tap Siguiente"));
            Assert.Equal("Calle Nueva 202", (string)User(phone, 1)["domicilio"]);
            Assert.Equal("30111223", (string)User(phone, 1)["numerodocumento"]);
            // Reopening the page shows the saved address, so the page reads the updated record.
            Assert.Contains("Domicilio: \"Calle Nueva 202\"", phone.Do("tap Siguiente", "tap \"Datos personales\""));
        }

        [Fact]
        public async Task PersonalDataOpensARecordWithValuesOutsideTheListsAndAsksForTheMissingDocument()
        {
            await using var phone = await Phone.StartAsync();
            // The row is edited while holding Store.Lock, the same object the other tests lock
            // before touching store data.
            lock (phone.Server.Store.Lock)
            {
                var bruno = User(phone, 2);
                // Ids with no entry in the page's lists, a sex value the lists don't offer, and a
                // null document number. Opening the profile must not surface an exception, and
                // saving must ask only for the document.
                bruno["idprovincia"] = 99;
                bruno["idtipodocumento"] = 99;
                bruno["idpais_nacionalidad"] = 999;
                bruno["idpais_residencia"] = 999;
                bruno["sexo"] = "X";
                bruno["numerodocumento"] = null;
            }
            phone.Login("brunolopez");
            Assert.DoesNotContain("Exception", phone.Do("tap Opciones", "tap \"Mi perfil\""));
            var datos = phone.Do("tap \"Datos personales\"");
            Assert.Contains("Domicilio: \"Av. Siempre Viva 102\"", datos);
            var falta = phone.Do("tap Siguiente");
            Assert.DoesNotContain("Exception", falta);
            Assert.Contains("Hay problemas con algunos ítems: Número de documento", falta);
            Assert.Contains("Sus datos personales han sido actualizados.", phone.Do("tap Cerrar", "type \"Número de documento\" 30222334", "tap Siguiente"));
            Assert.Equal("30222334", (string)User(phone, 2)["numerodocumento"]);
            // The unlisted sex value survives the save unchanged.
            Assert.Equal("X", (string)User(phone, 2)["sexo"]);
        }

        [Fact]
        public async Task EmailChangeNeedsTheMailedCode()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("anagarcia");
            OpenProfile(phone, "Correo");
            // A subdomain and a top-level domain of four letters are a valid address.
            Assert.Contains("Verificación por correo electrónico", phone.Do("type E-mail ana.nueva@alumnos.campus.info", "tap Siguiente"));
            // The code is mailed to the new address, not to the stored one.
            Assert.StartsWith("MAIL to=ana.nueva@alumnos.campus.info", LastMail(phone));
            Assert.Contains("El código de verificación introducido es incorrecto", phone.Do("type \"Ingrese el código\" 000000", "tap Siguiente"));
            // Until the right code is entered, the stored e-mail stays the old one.
            Assert.Equal("ana.garcia@campus.example", (string)User(phone, 1)["email"]);

            Assert.Contains("Su dirección de correo electrónico ha sido modificada", phone.Do($"type \"Ingrese el código\" {LastCode(phone)}", "tap Siguiente"));
            Assert.Equal("ana.nueva@alumnos.campus.info", (string)User(phone, 1)["email"]);
        }

        [Fact]
        public async Task NickAndPasswordChangeRefusesATakenNickAndTheOldPasswordStopsWorking()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("anagarcia");
            OpenProfile(phone, "Cambio de contraseña");
            // The first nick typed belongs to another seeded user, so the save is refused.
            phone.Do("type Usuario brunolopez", "type Contraseña Nueva2025x", "type \"Repetir contraseña\" Nueva2025x");
            Assert.Contains("Nick Ya te encuentras registrado", phone.Do("tap Siguiente"));
            // Only Usuario is retyped. The password fields keep their values, so this tap saves
            // both the nick and the password.
            Assert.Contains("Se han actualizado su nickname personal y su contraseña.", phone.Do("type Usuario anagarcia1", "tap Siguiente"));

            phone.Do("tap Siguiente", "tap Opciones", "tap \"Cerrar sesión\"", "tap 3");
            // After logging out, Login with the new nick is refused, which shows the old password
            // no longer works. Typing the new password into the same form then reaches the
            // dashboard.
            Assert.Contains("Usuario y/o clave incorrectos.", phone.Login("anagarcia1"));
            Assert.Contains("(NewsV)", phone.Do("type contraseña Nueva2025x", "tap 4"));
        }

        [Fact]
        public async Task PhotoChangeUploadsTheNewPicture()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("anagarcia");
            OpenProfile(phone, "Cambiar mi fotografía");
            Assert.Contains("Se ha actualizado su imagen correctamente", phone.Do("tap \"Tomar selfie\"", "tap Siguiente"));
            var foto = phone.Server.Store.Find("archivos", "IdArchivo", (int)User(phone, 1)["idarchivo_foto"]);
            // The stored file name is a fixed prefix plus user 1's document number, 30111222, and
            // ends in .jpg.
            Assert.Equal("APPmifoto30111222.jpg", (string)foto["Nombre"]);
            // The bytes the phone saved under DataDir/my_images must equal the uploaded file byte
            // for byte.
            var taken = File.ReadAllBytes(Path.Combine(phone.DataDir, "my_images", "APPmifoto30111222.jpg"));
            Assert.Equal(taken, phone.Server.Store.Files[((string)foto["Url"]).ToLowerInvariant()].Content);
        }

        [Fact]
        public async Task LanguageChangeIsKeptClosesTheSessionAndTravelsWithLaterRequests()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("anagarcia");
            OpenProfile(phone, "Idioma");
            Assert.Contains("Se ha cambiado el idioma.", phone.Do("pick Idioma English", "tap Siguiente"));
            // Confirming returns to InitialV, and the newest sesiones row gets a non-null Fin, so
            // the change closed the session.
            Assert.Contains("(InitialV)", phone.Do("tap Siguiente"));
            Assert.NotEqual(JTokenType.Null, phone.Server.Store.Rows("sesiones").Last()["Fin"].Type);

            await using var again = await phone.RestartAsync();
            // After the restart, the info link uses the /en/ path. A fresh start uses /es/ (see
            // StartTests).
            Assert.Contains("browser: " + phone.Server.BaseAddress + "/en/mobile.html", again.Do("tap \"Quiero información\""));
            again.Login("anagarcia");
            // The session opened by the next login records IdIdioma 1.
            Assert.Equal(1, (int)phone.Server.Store.Rows("sesiones").Last()["IdIdioma"]);
        }
    }
}
