/*
 * Reads, writes, replies to and downloads mail on the phone, then checks the correos rows the
 * server stored. Correo takes the last row with a given subject, and Para sorts that row's
 * recipient ids so the asserts do not depend on the order in which recipients were added. A second
 * phone can share the first one's server, with its own new data folder, to read what the first one
 * sent.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace SysaDex.Tests
{
    public class MailTests
    {
        /// <summary>
        /// LastOrDefault gives the last matching row, or null when no mail with that subject
        /// exists.
        /// </summary>
        static JObject Correo(Phone phone, string asunto)
        {
            lock (phone.Server.Store.Lock)
                return phone.Server.Store.Rows("correos").LastOrDefault(m => (string)m["Asunto"] == asunto);
        }

        static int[] Para(JObject correo)
        {
            return correo["Destinatarios"].Select(d => (int)d["IdUsuario"]).OrderBy(i => i).ToArray();
        }

        [Fact]
        public async Task ReadMailMarksItReadAndMovesThroughTheList()
        {
            await using var phone = await Phone.StartAsync();
            // On a fresh server Ana's dashboard shows 2 unread mails.
            Assert.Contains("Mensajes no leídos ]\n2\n", phone.Login("anagarcia"));
            Assert.Contains("Bienvenidos al aula", phone.Do("tap Mensajes no leídos"));
            // Searching for calendario keeps only the calendar mail.
            var buscar = phone.Do("type Buscar calendario");
            Assert.Contains("Calendario de exámenes", buscar);
            Assert.DoesNotContain("Consulta sobre el TP1", buscar);

            // Buscar is cleared with an empty string before filter 2 of Correo is picked, which
            // shows the TP1 question but not the calendar mail.
            var noLeidos = phone.Do("type Buscar \"\"", "pick Correo 2");
            Assert.Contains("Consulta sobre el TP1", noLeidos);
            Assert.DoesNotContain("Calendario de exámenes", noLeidos);

            var uno = phone.Do("tap Consulta sobre el TP1");
            Assert.Contains("(MailOneV)", uno);
            Assert.Contains("Remitente\nBruno López\nPara:\nAna García\nConsulta sobre el TP1", uno);
            Assert.Contains("Hola Ana, ¿resolviste el ejercicio 3?", uno);
            // Opening the mail sets Leido on Ana's recipient entry in the store.
            Assert.True((bool)Correo(phone, "Consulta sobre el TP1")["Destinatarios"][0]["Leido"]);
            // Siguiente and Anterior step through the list from the mail that is open.
            Assert.Contains("Se publicó el calendario", phone.Do("tap Siguiente"));
            Assert.Contains("Hola Ana", phone.Do("tap Anterior"));

            // Back on the list, the mail just read is gone from it, and the dashboard count drops
            // from 2 to 1.
            Assert.DoesNotContain("Consulta sobre el TP1", phone.Do("back"));
            Assert.Contains("Mensajes no leídos ]\n1\n", phone.Do("tap Opciones", "tap Novedades"));
        }

        [Fact]
        public async Task TeacherWritesMailWithTaskAndAttachmentThatTheStudentReceives()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("profemartin");
            phone.Do("tap Opciones", "tap Crear mails");
            // Sending is refused first for having no recipient and then for having no subject.
            Assert.Contains("Debe tener por lo menos un destinatario", phone.Do("tap Enviar"));
            // The lowercase partial name finds Ana, and picking the first suggestion adds her as a
            // token.
            Assert.Contains("tokens: Ana García (Alumno)", phone.Do("type Para \"ana garc\"", "pick Para 1"));
            Assert.Contains("Hay problemas con algunos ítems: Asunto", phone.Do("tap Enviar"));

            var archivo = Path.Combine(Directory.CreateTempSubdirectory("mail").FullName, "nota.txt");
            File.WriteAllText(archivo, "mi nota");
            // Examinar opens the file picker, which the phone's file command then answers with the
            // temporary file.
            phone.Do("type Asunto \"Nota del TP1\"", "type Contenido \"Revisá la nota.\"", "pick \"En presentación de la tarea\" 1", "tap Examinar");
            Assert.Contains("nota.txt", phone.Do("file " + archivo));
            // After sending, the form is cleared.
            Assert.Contains("Asunto: \"\"", phone.Do("tap Enviar"));
            var correo = Correo(phone, "Nota del TP1");
            // The stored mail has Ana, id 1, as its only recipient, along with the attachment's
            // name and event 3, the task picked as option 1.
            Assert.Equal(new[] { 1 }, Para(correo));
            Assert.Equal("nota.txt", (string)correo["NombreArchivo"]);
            Assert.Equal(3, (int)correo["IdEvento"]);
            // Filter 3 lists the teacher's sent mail.
            Assert.Contains("Nota del TP1", phone.Do("tap Opciones", "tap Leer mails", "pick Correo 3"));

            // A second phone on the same server: Ana now has 3 unread mails, the earlier 2 plus
            // the new one.
            await using var ana = await Phone.StartAsync(phone.Server);
            Assert.Contains("Mensajes no leídos ]\n3\n", ana.Login("anagarcia"));
            var leido = ana.Do("tap Mensajes no leídos", "tap Nota del TP1");
            Assert.Contains("Remitente\nMartín Pérez", leido);
            // The attachment row shows the file name, its use and the task it belongs to.
            Assert.Contains("nota.txt | En presentación de la tarea | Trabajo práctico 1", leido);
        }

        [Fact]
        public async Task ReplyAndReplyToAllFillRecipientsAndSubject()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("anagarcia");
            phone.Do("tap Mensajes no leídos", "tap Calendario de exámenes");
            var responder = phone.Do("tap Responder");
            // Reply fills in only the sender and puts "Re: " before the subject.
            Assert.Contains("tokens: Laura Gómez (Depto. Académico)\n", responder);
            Assert.Contains("Asunto: \"Re: Calendario de exámenes\"", responder);

            // Everyone of the mail but herself and Carla, whose classroom is not hers.
            var todos = phone.Do("back", "tap Responder a todos");
            Assert.Contains("tokens: Laura Gómez (Depto. Académico), Bruno López (Alumno), Gabriela Ortiz (Alumno), Martín Pérez (Profesor)", todos);
            Assert.Contains("(MailOneV)", phone.Do("type Contenido Gracias", "tap Enviar"));
            // The four stored recipients match the four tokens shown.
            Assert.Equal(new[] { 2, 7, 8, 11 }, Para(Correo(phone, "Re: Calendario de exámenes")));
        }

        [Fact]
        public async Task DownloadSavesTheAttachmentInTheAppFolder()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("anagarcia");
            phone.Do("tap Mensajes no leídos", "tap Corrección del Parcial 1");
            // The attachment is saved in the CVAMobile folder under the phone's data folder.
            var path = Path.Combine(phone.DataDir, "CVAMobile", "correccion_parcial1.pdf");
            Assert.Contains("download: saved " + path, phone.Do("tap correccion_parcial1.pdf"));
            // The saved bytes must equal the file the server keeps at the mail's upload path.
            Assert.Equal(phone.Server.Store.Files["/cv/upload/correo/6/correccion_parcial1.pdf"].Content, File.ReadAllBytes(path));
        }

        [Fact]
        public async Task TeacherFiltersTaskDeliveriesOpensSentMailAndSeesErrors()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("profemartin");
            // Filter 4 lists task deliveries, here Gabriela's, and not the calendar mail.
            var tareas = phone.Do("tap Opciones", "tap Leer mails", "pick Correo 4");
            Assert.Contains("Gabriela Ortiz | ", tareas);
            Assert.DoesNotContain("Calendario de exámenes", tareas);
            Assert.Contains("tp1_gortiz.txt | En presentación de la tarea | Trabajo práctico 1", phone.Do("tap Gabriela Ortiz"));

            // A sent mail is read as sent: another filter, the teacher is the sender.
            var enviado = phone.Do("back", "pick Correo 3", "tap Corrección del Parcial 1");
            Assert.Contains("Remitente\nMartín Pérez\nPara:\nAna García", enviado);

            // With the phone set offline, Reply to all answers with the no-connection message.
            Assert.Contains("impide su conexión a internet", phone.Do("offline on", "tap Responder a todos"));
        }
    }
}
