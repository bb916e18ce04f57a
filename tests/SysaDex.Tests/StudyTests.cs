/*
 * Walks a logged-in student through the study screens and checks the screen text, the files that
 * links point to, and, for the QR, the decrypted payload. StudentAsync starts a phone and logs in,
 * and Menu opens a side-menu entry. Line pulls a labelled address off the screen, which FetchAsync
 * then downloads from the test server. InOrder checks that texts appear in a given order. Store
 * rows are read only for the pre-enrolment records.
 */
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace SysaDex.Tests
{
    /// <summary>The student's study screens, reached from the side menu as anagarcia in classroom 1.</summary>
    public class StudyTests
    {
        /// <summary>
        /// The caller owns the returned phone and disposes it with await using.
        /// </summary>
        static async Task<Phone> StudentAsync(string nick = "anagarcia")
        {
            var phone = await Phone.StartAsync();
            phone.Login(nick);
            return phone;
        }

        static string Menu(Phone phone, string item)
        {
            return phone.Do("tap Opciones", "tap " + item);
        }

        /// <summary>The line of the screen that starts with the prefix, without it.</summary>
        static string Line(string screen, string prefix)
        {
            // Lines are trimmed so indentation cannot hide the prefix. First throws when no line
            // matches, which fails the test.
            var line = screen.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith(prefix));
            return line.Substring(prefix.Length);
        }

        /// <summary>The address answers with the file.</summary>
        static async Task<byte[]> FetchAsync(string url)
        {
            // GetByteArrayAsync throws on a non-success status, so a file that is not served fails
            // the test.
            using var http = new HttpClient();
            return await http.GetByteArrayAsync(url);
        }

        static void InOrder(string screen, params string[] texts)
        {
            // Compares each adjacent pair by first occurrence. For A, B, C it asserts that A comes
            // before B and that B comes before C.
            for (int i = 1; i < texts.Length; i++)
                Assert.True(screen.IndexOf(texts[i - 1]) < screen.IndexOf(texts[i]), texts[i - 1] + " before " + texts[i]);
        }

        [Fact]
        public async Task ContentsListModulesClassesAndOpenTheirFiles()
        {
            await using var phone = await StudentAsync();
            var screen = Menu(phone, "Contenidos");
            Assert.Contains("(ContentV)", screen);
            // Module 1 is shown in reverse order, and classes from module 2 are absent.
            InOrder(screen, "Trabajo práctico 1", "Clase 2: Variables", "Clase 1: Introducción");
            Assert.DoesNotContain("Clase 3: Arreglos", screen);

            screen = phone.Do("pick Módulos 2");
            InOrder(screen, "Clase 4: Listas", "Trabajo práctico 2", "Clase 3: Arreglos");
            Assert.DoesNotContain("Clase 1:", screen);

            screen = phone.Do("pick Módulos 1", "tap Clase 1");
            Assert.Contains("(ContentDetailV)", screen);
            // The detail renders the class text as web: and lists its attachments.
            Assert.Contains("web: Introducción Qué es un algoritmo", screen);
            Assert.Contains("Ejemplos.txt", screen);

            screen = phone.Do("tap Introduccion.pdf");
            Assert.Contains("(PdfV)", screen);
            var pdf = Line(screen, "pdf: ");
            // The URL is the server address, then the classroom's path, then the attachment name
            // lower-cased: Introduccion.pdf becomes introduccion.pdf.
            Assert.Equal(phone.Server.BaseAddress + "/CV/aulas/aula1/introduccion.pdf", pdf);
            // A body starting with %PDF shows a real PDF is served.
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(await FetchAsync(pdf)));

            Assert.Contains("(PdfV)", phone.Do("back", "tap Introduccion.pdf"));
            // A PDF reopens in the viewer after going back, while a .txt attachment goes to the
            // browser instead.
            var other = Line(phone.Do("back", "tap Ejemplos.txt"), "browser: ");
            Assert.Equal(phone.Server.BaseAddress + "/CV/aulas/aula1/ejemplos.txt", other);
            Assert.NotEmpty(await FetchAsync(other));
        }

        [Fact]
        public async Task MyQrEncryptsTheStudentWithTheAppKeyAndVerifies()
        {
            await using var phone = await StudentAsync();
            var screen = Menu(phone, "MI QR");
            var link = Line(screen, "barcode: ");
            const string verify = "https://www.elearning.example/CV/Tools/verifydegree?c=";
            Assert.StartsWith(verify, link);

            // AES-CBC with the SHA-256 of Constants.K_KEY_ENC; the IV leads the cipher text.
            var data = Convert.FromBase64String(Uri.UnescapeDataString(link.Substring(verify.Length)));
            using var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes("<ENCRYPTION_KEY>"));
            var text = Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
            // The plain text is the surname and first name joined by a comma, followed by two
            // pipe-separated fields.
            Assert.Equal("García,Ana|1|99999999", text);

            // Verificar opens that same link in the browser.
            Assert.Contains("browser: " + link, phone.Do("tap Verificar"));
        }

        [Fact]
        public async Task CourseDetailShowsTheActiveClassroomsCourse()
        {
            await using var phone = await StudentAsync();
            var screen = Menu(phone, "Detalle de la materia");
            Assert.Contains("(CurseDetailV)", screen);
            Assert.Contains("v Programación I", screen);
            // The course of the active classroom is listed, and its description is rendered as
            // web:.
            Assert.Contains("web: Programación I Algoritmos, variables", screen);
        }

        [Fact]
        public async Task CalendarShowsTheSelectedDaysAppointmentsWithinItsRange()
        {
            await using var phone = await StudentAsync();
            var screen = Menu(phone, "Calendario");
            // The calendar opens on today, shown in the current culture's short date format. Dates
            // are typed as yyyy-MM-dd.
            Assert.Contains("calendar: " + DateTime.Today.ToString("d"), screen);

            // Class 3 and its videoconference, three days ago at 19:00.
            screen = phone.Do("type calendar " + DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd"));
            Assert.Contains("Clase 3: Arreglos: Módulo 2 - Estructuras de datos", screen);
            Assert.Contains("Clase en vivo: arreglos: Ejercicios con arreglos", screen);

            // A class at midnight shows from 08:00; the range ends a week after the last event (day +4).
            var eight = DateTime.Today.AddHours(8).ToString("t");
            Assert.Contains($"- {eight}-{eight} Clase 4: Listas enlazadas", phone.Do("type calendar " + DateTime.Today.AddDays(4).ToString("yyyy-MM-dd")));
            // The last selectable day is today + 11, that is event day 4 plus 7. Asking for day 12
            // or for a long-past date leaves day 11 shown.
            var last = DateTime.Today.AddDays(11);
            Assert.Contains("calendar: " + last.ToString("d"), phone.Do("type calendar " + last.ToString("yyyy-MM-dd")));
            Assert.Contains("calendar: " + last.ToString("d"), phone.Do("type calendar " + last.AddDays(1).ToString("yyyy-MM-dd")));
            Assert.Contains("calendar: " + last.ToString("d"), phone.Do("type calendar 2000-01-01"));
        }

        [Fact]
        public async Task DocumentsOpenPdfsInTheViewerAndOthersInTheBrowser()
        {
            await using var phone = await StudentAsync();
            var screen = Menu(phone, "Documentos");
            Assert.Contains("Programa de la materia.pdf", screen);
            Assert.Contains("Reglamento.pdf", screen);
            // A document of the other classroom is not listed.
            Assert.DoesNotContain("Programa Bases de Datos.pdf", screen);

            // A PDF opens in the viewer and its file is served from the classroom's path.
            var pdf = Line(phone.Do("tap Reglamento"), "pdf: ");
            Assert.Equal(phone.Server.BaseAddress + "/CV/aulas/aula1/reglamento.pdf", pdf);
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(await FetchAsync(pdf)));

            // A .docx opens in the browser instead of the PDF viewer.
            var docx = Line(phone.Do("back", "tap Guía de ejercicios"), "browser: ");
            Assert.Equal(phone.Server.BaseAddress + "/CV/aulas/aula1/guia.docx", docx);
            Assert.NotEmpty(await FetchAsync(docx));
        }

        [Fact]
        public async Task GradesOfEveryClassroomBothFiltersAndAGradesAnswers()
        {
            await using var phone = await StudentAsync();
            var screen = Menu(phone, "Calificaciones");
            // Grades from every classroom are listed in this order, with the classroom name beside
            // each entry.
            InOrder(screen, "Práctica diaria | ", "Parcial 1 | ", "Trabajo práctico 0 | ", "Muy buen trabajo. | 8 A", "Evaluación Unidad 0 | ");
            Assert.Contains("7.5 A | Bases de Datos", screen);
            Assert.Contains("6.67 A", screen);

            // The second filter lists its own entries in order and drops those of the first
            // filter.
            screen = phone.Do("pick Calificaciones 2");
            InOrder(screen, "3.33 D", "0 D");
            Assert.DoesNotContain("Parcial 1", screen);
            Assert.DoesNotContain("6.67 A", screen);

            screen = phone.Do("pick Calificaciones 1", "tap Práctica diaria");
            Assert.Contains("(GradeOneV)", screen);
            Assert.Contains("Desaprobado", screen);
            Assert.Contains("¿Qué operador compara igualdad en C#? | ==", screen);
            Assert.Contains("¿Qué palabra declara una constante? | var", screen);
            // A question with no answer shows Sin contestar.
            Assert.Contains("¿Qué devuelve 5 / 2 con enteros? | Sin contestar", screen);
        }

        [Fact]
        public async Task BillboardListsPostsNewestFirstAndEachOpensItsDetail()
        {
            await using var phone = await StudentAsync();
            var screen = Menu(phone, "Cartelera");
            // Posts are listed newest first, and a post of the other classroom is absent.
            InOrder(screen, "Inscripciones abiertas", "Cambio de horario", "Dudas del TP1", "Grupo de estudio", "Bienvenida al aula");
            Assert.DoesNotContain("Material de SQL", screen);

            screen = phone.Do("tap Cambio de horario");
            Assert.Contains("(BillBoardDetailV)", screen);
            Assert.Contains("Martín Pérez", screen);
            Assert.Contains("web: Las consultas pasan a los jueves", screen);

            // Back on the list, it shows again and the next post opens.
            screen = phone.Do("tap Volver");
            // Returning must not leave the list in its busy state.
            Assert.DoesNotContain("(busy...)", screen);
            screen = phone.Do("tap Bienvenida");
            Assert.Contains("(BillBoardDetailV)", screen);
            Assert.Contains("web: ¡Bienvenidos a Programación I!", screen);
        }

        [Fact]
        public async Task ToolsOpenTheirAddressInTheBrowser()
        {
            await using var phone = await StudentAsync();
            var screen = Menu(phone, "Herramientas");
            Assert.Contains("Biblioteca digital | web: Libros y revistas en línea.", screen);
            Assert.Contains("Diccionario técnico", screen);
            // Each tool opens its own address in the browser.
            Assert.Contains("browser: https://compilador.campus.example", phone.Do("tap Compilador"));
        }

        [Fact]
        public async Task VideoconferencesOfAModuleOpenTheLinkOnlyWhileShown()
        {
            await using var phone = await StudentAsync();
            var screen = Menu(phone, "Videoconferencia");
            Assert.Contains("Consulta TP1 | Dudas del trabajo práctico 1 | ", screen);
            // Each conference carries a state: En curso, Próxima or Finalizada, shown next to the
            // campus date and time.
            Assert.Contains(" | En curso", screen);
            Assert.Contains(" | Próxima", screen);
            Assert.Contains(" | Finalizada", screen);
            Assert.Contains("Fecha y hora del campus: ", screen);

            // Not every entry opens its link: one opens nothing, while another opens its meeting
            // address.
            Assert.DoesNotContain("browser:", phone.Do("tap Repaso para el parcial"));
            Assert.Contains("browser: https://meet.campus.example/prog1-a", phone.Do("tap Consulta TP1"));

            // The module filter switches to module 2's conferences only.
            screen = phone.Do("pick Módulos 2");
            Assert.Contains("Clase en vivo: arreglos", screen);
            Assert.DoesNotContain("Consulta TP1", screen);
        }

        [Fact]
        public async Task PreEnrolmentAfterLoginRecordsOnceAndReturnsToTheDashboard()
        {
            // A student without classroom, not waiting for one, lands on the pre-enrolment.
            await using var phone = await StudentAsync("diegososa");
            var screen = phone.Screen;
            Assert.Contains("(PreinscriptionV)", screen);
            Assert.Contains("Redes de Computadoras", screen);
            // The default career lists only its own courses. Picking another career swaps the
            // list.
            Assert.DoesNotContain("Inglés Técnico", screen);

            screen = phone.Do("pick Carrera Idiomas");
            Assert.Contains("Inglés Conversacional", screen);
            Assert.DoesNotContain("Redes de Computadoras", screen);

            screen = phone.Do("tap Inglés Técnico");
            Assert.Contains("(PreinscriptionConfV)", screen);
            Assert.Contains("¡Felicitaciones!", phone.Do("tap Confirmar preinscripción"));
            // Assert.Single with the predicate requires exactly one row for user 4 and course 3.
            Assert.Single(phone.Server.Store.Rows("preinscripciones"), p => (int)p["IdUsuario"] == 4 && (int)p["IdCurso"] == 3);

            // The same course again: already pre-enrolled, nothing new recorded.
            screen = phone.Do("back", "tap Inglés Técnico", "tap Confirmar preinscripción");
            // Confirming the same course a second time is refused, and user 4 still has exactly
            // one row.
            Assert.Contains("Está inscripto para este curso", screen);
            Assert.DoesNotContain("¡Felicitaciones!", screen);
            Assert.Single(phone.Server.Store.Rows("preinscripciones"), p => (int)p["IdUsuario"] == 4);

            Assert.Contains("(NewsV)", phone.Do("tap Inicio"));
            // Logged in again, the student waits for a classroom.
            phone.Do("tap Opciones", "tap Cerrar sesión", "tap 3");
            // On the next login, the pending pre-enrolment makes the student wait for a classroom
            // instead of being offered pre-enrolment again.
            Assert.Contains("Esperando aula virtual", phone.Login("diegososa"));
        }

        [Fact]
        public async Task ChangingClassroomReloadsContentsAndTheOtherScreensFollow()
        {
            await using var phone = await StudentAsync();
            Menu(phone, "Contenidos");
            // Changing classroom while on Contenidos and going back reloads that screen. Screens
            // opened afterwards use the new classroom too.
            var screen = phone.Do("tap Opciones", "tap Aulas", "tap Bases de Datos", "back");
            Assert.Contains("(ContentV)", screen);
            Assert.Contains("Módulo 1 - Modelo relacional", screen);
            Assert.Contains("Tarea: Diagrama entidad-relación", screen);
            Assert.DoesNotContain("Clase 1: Introducción", screen);

            screen = Menu(phone, "Documentos");
            Assert.Contains("Motor de base de datos.txt", screen);
            Assert.DoesNotContain("Reglamento.pdf", screen);
            Assert.Contains("v Bases de Datos", Menu(phone, "Detalle de la materia"));
            screen = Menu(phone, "Cartelera");
            Assert.Contains("Material de SQL", screen);
            Assert.DoesNotContain("Bienvenida al aula", screen);
        }

        [Fact]
        public async Task StudyScreensShowTheConnectionErrorAndItCloses()
        {
            await using var phone = await StudentAsync();
            // Offline, each study screen shows the connection popup.
            var screen = phone.Do("offline on", "tap Opciones", "tap Contenidos");
            Assert.Contains("-- popup --", screen);
            Assert.Contains("impide su conexión a internet", screen);
            Assert.DoesNotContain("-- popup --", phone.Do("tap Cerrar"));
            // The calendar is not left busy once its error is closed.
            Assert.DoesNotContain("(busy...)", phone.Do("tap Opciones", "tap Calendario", "tap Cerrar"));
            // Back online, the same menu path loads the contents.
            Assert.Contains("Clase 1: Introducción", phone.Do("offline off", "tap Opciones", "tap Contenidos"));
        }
    }
}
