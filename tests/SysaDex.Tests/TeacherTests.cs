/*
 * Drives teacher and academic-department screens through a Phone by sending scripted command
 * strings (tap, type, pick, back, offline) to Do and checking the screen text it returns. When a
 * change must reach storage, the Nota helper reads the server's "notas" rows and the test asserts
 * the stored fields. Some tests start a second phone on the first phone's server so a change made
 * under one login can be checked under another. Each test starts its own phone, and await using
 * disposes it when the test ends.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace SysaDex.Tests
{
    /// <summary>The teachers' (profemartin, Tipo 4) and the academic department's (academica, Tipo 2) screens.</summary>
    public class TeacherTests
    {
        /// <summary>
        /// Finds a stored grade by its IdAlumnoAula and Nombre. FirstOrDefault yields null when no
        /// row matches, which the deletion checks rely on.
        /// </summary>
        static JObject Nota(Phone phone, int alumnoAula, string nombre)
        {
            // Reads the rows under the store's lock so the query does not run while a request from
            // the phone is writing to the same store.
            lock (phone.Server.Store.Lock)
                return phone.Server.Store.Rows("notas").FirstOrDefault(n => (int)n["IdAlumnoAula"] == alumnoAula && (string)n["Nombre"] == nombre);
        }

        [Fact]
        public async Task TeacherGradesAStudentAndDeletesTheGradeWithThePassword()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("profemartin");
            var alumnos = phone.Do("tap Opciones", "tap Calificar");
            Assert.Contains("Calificación: Programación I - Aula A", alumnos);
            Assert.Contains("López, Bruno", alumnos);
            // Opening the student, going back and opening again must still list the existing
            // grade, so the list reloads correctly.
            Assert.Contains("Trabajo práctico 0", phone.Do("tap García, Ana", "back", "tap García, Ana"));

            // A new grade form starts with a value of 6.0.
            Assert.Contains("Nota: 6.0", phone.Do("tap Asignar Nueva Nota"));
            // Submitting before a name is typed is rejected with a validation message.
            Assert.Contains("Debe ingresar el nombre de la nota.", phone.Do("tap Enviar"));
            Assert.Contains("Parcial 2", phone.Do("type Nombre Parcial 2", "type Nota 7.5", "tap Enviar"));
            // The new row belongs to IdAlumnoAula 1 and starts in state 1, which the later state
            // tests show is the pending state.
            var nota = Nota(phone, 1, "Parcial 2");
            Assert.Equal(7.5, (double)nota["Nota"]);
            Assert.Equal(1, (int)nota["IdEstadoNota"]);

            // The student finds it among her grades.
            await using (var ana = await Phone.StartAsync(phone.Server))
            {
                // The second phone logs in as the graded student and shares the first phone's
                // server, so it sees the saved grade.
                ana.Login("anagarcia");
                Assert.Contains("Parcial 2 |", ana.Do("tap Opciones", "tap Calificaciones"));
            }

            // A wrong password must block the delete and leave the row in the store.
            phone.Do("tap Parcial 2", "type Contraseña nope");
            Assert.Contains("La contraseña ingresada no es correcta.", phone.Do("tap Eliminar"));
            Assert.NotNull(Nota(phone, 1, "Parcial 2"));
            // The right password deletes the row and returns to the grade list view, which no
            // longer lists it.
            var lista = phone.Do("type Contraseña Campus2024", "tap Eliminar");
            Assert.Contains("(QualifyGradesV)", lista);
            Assert.DoesNotContain("Parcial 2", lista);
            Assert.Null(Nota(phone, 1, "Parcial 2"));
        }

        [Fact]
        public async Task OnlyTheAcademicDepartmentSetsTypeStateAndAnnulment()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("profemartin");
            // Opened by the teacher, an existing grade shows its name read-only and hides the
            // state field, submit button and password box.
            var profe = phone.Do("tap Opciones", "tap Calificar", "tap López, Bruno", "tap Trabajo práctico 0");
            Assert.Contains("Nombre: \"Trabajo práctico 0\" (read-only)", profe);
            Assert.DoesNotContain("Estado nota", profe);
            Assert.DoesNotContain("[ Enviar ]", profe);
            Assert.DoesNotContain("Contraseña", profe);

            // The academic-department phone shares the same server, so its edits land on the rows
            // the teacher phone reads.
            await using var depto = await Phone.StartAsync(phone.Server);
            depto.Login("academica");
            var detalle = depto.Do("tap Opciones", "tap Calificar", "tap López, Bruno", "tap Trabajo práctico 0");
            Assert.Contains("Estado nota: \"Rechazada\"", detalle);
            // Picks type Final and state Confirmada and ticks the annulment box before sending.
            depto.Do("pick \"Tipo de nota\" Final", "pick \"Estado nota\" Confirmada", "tap Nota anulada");
            Assert.Contains("Final | Confirmada", depto.Do("tap Enviar"));
            // The stored values map Final to IdTipoNota 4 and Confirmada to IdEstadoNota 3.
            var nota = Nota(phone, 3, "Trabajo práctico 0");
            Assert.Equal(4, (int)nota["IdTipoNota"]);
            Assert.Equal(3, (int)nota["IdEstadoNota"]);
            Assert.True((bool)nota["Anulada"]);

            // A second grade opened from the same list shows its own type and state.
            var otra = depto.Do("tap Parcial 1");
            // The second grade must show its own type, state and time, not values left over from
            // the grade edited before.
            Assert.Contains("Tipo de nota: \"Parcial\"", otra);
            Assert.Contains("Estado nota: \"Pendiente\"", otra);
            Assert.Contains("10:00:00", otra);
            // Reopening the edited grade shows the saved type and the ticked annulment box.
            var vuelta = depto.Do("tap Volver", "tap Trabajo práctico 0");
            Assert.Contains("Tipo de nota: \"Final\"", vuelta);
            Assert.Contains("[x] Nota anulada", vuelta);
        }

        [Fact]
        public async Task AcademicDepartmentConfirmsGradesAndOpensOne()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("academica");
            // The state-change screen opens on pending grades, so students with pending grades
            // appear at once.
            var pendientes = phone.Do("tap Opciones", "tap Calificaciones - Cambio de estado");
            Assert.Contains("García, Ana", pendientes);
            // Typing into field 2 filters the list by name, and each row shows its index, code,
            // grade name, student, a checkbox, the value and the course.
            var ortiz = phone.Do("type 2 ortiz");
            Assert.DoesNotContain("García, Ana", ortiz);
            Assert.Contains("[4] > P1 | Parcial 1 | ", ortiz);
            Assert.Contains("Ortiz, Gabriela | [ ] 8.5 | Bases de Datos - Aula A", ortiz);

            // Tapping index 5 ticks that row's checkbox.
            phone.Do("tap 5");
            // The change is not applied until the prompt is answered.
            Assert.Contains("¿Desea confirmar esta nota?", phone.Do("tap Confirmar"));
            // After OK the confirmed grade leaves the pending list and its stored state becomes 3.
            Assert.DoesNotContain("Ortiz, Gabriela | [ ] 8.5", phone.Do("tap OK"));
            Assert.Equal(3, (int)Nota(phone, 6, "Parcial 1")["IdEstadoNota"]);

            // Switching the filter to Confirmada shows the grade just confirmed.
            Assert.Contains("Ortiz, Gabriela | [ ] 8.5", phone.Do("pick \"Estado nota\" Confirmada"));
            // Tapping a row opens the student's grade detail, and Volver returns to the
            // state-change view.
            var detalle = phone.Do("tap Ortiz, Gabriela | [ ] 8.5");
            Assert.Contains("(QualifyDetailV)", detalle);
            Assert.Contains("Calificaciones del alumno: Ortiz, Gabriela", detalle);
            Assert.Contains("Estado nota: \"Confirmada\"", detalle);
            Assert.Contains("(ChangeStateGradeV)", phone.Do("tap Volver"));
        }

        [Fact]
        public async Task StateChangesAskFirstAndConfirmedGradesGoBackThirtyDays()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("academica");
            // Only recently confirmed grades are listed, so a 7.0 grade appears while a 3.0 grade
            // confirmed 40 days ago does not.
            var confirmadas = phone.Do("tap Opciones", "tap Calificaciones - Cambio de estado", "pick \"Estado nota\" Confirmada");
            Assert.Contains("Ortiz, Gabriela | [ ] 7.0", confirmadas);
            // Confirmed 40 days ago.
            Assert.DoesNotContain("Ortiz, Gabriela | [ ] 3.0", confirmadas);

            // In the rejected list, tapping index 5 ticks the row.
            Assert.Contains("López, Bruno | [x] 9.0", phone.Do("pick \"Estado nota\" Rechazada", "tap 5"));
            // Cancelling the prompt keeps the row ticked and leaves the stored state at 2.
            Assert.Contains("¿Desea volver esta nota a pendiente?", phone.Do("tap Pendiente"));
            Assert.Contains("López, Bruno | [x] 9.0", phone.Do("tap Cancelar"));
            Assert.Equal(2, (int)Nota(phone, 3, "Trabajo práctico 0")["IdEstadoNota"]);
            // Answering OK moves the grade back to state 1, so it leaves the rejected list.
            Assert.DoesNotContain("López, Bruno", phone.Do("tap Pendiente", "tap OK"));
            Assert.Equal(1, (int)Nota(phone, 3, "Trabajo práctico 0")["IdEstadoNota"]);
        }

        [Fact]
        public async Task StateChangeScreenOutlivesAFailedLoadAndAFailedChange()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("academica");
            // With the phone offline the list cannot load, and a popup reports the failure instead
            // of the screen breaking.
            Assert.Contains("-- popup --", phone.Do("offline on", "tap Opciones", "tap Calificaciones - Cambio de estado"));
            // After closing the popup and reconnecting, a search must work without an exception.
            var busqueda = phone.Do("tap Cerrar", "offline off", "type 2 ortiz");
            Assert.DoesNotContain("Exception", busqueda);
            // Switching the filter away and back, then searching again, brings the pending row
            // back.
            Assert.Contains("Ortiz, Gabriela | [ ] 8.5", phone.Do("pick \"Estado nota\" Rechazada", "pick \"Estado nota\" Pendiente", "type 2 gabriela"));

            // Confirming while offline fails, and the popup appears only after OK.
            phone.Do("tap 5", "offline on", "tap Confirmar");
            Assert.Contains("-- popup --", phone.Do("tap OK"));
            // The failed change leaves the row pending in the list.
            var lista = phone.Do("tap Cerrar", "offline off");
            Assert.Contains("Ortiz, Gabriela | [ ] 8.5", lista);
            // Pressing Confirmar again after the failure must not throw.
            Assert.DoesNotContain("Exception", phone.Do("tap Confirmar"));
            // Ticking the row and confirming again now stores state 3.
            phone.Do("tap 5", "tap Confirmar", "tap OK");
            Assert.Equal(3, (int)Nota(phone, 6, "Parcial 1")["IdEstadoNota"]);
        }

        [Fact]
        public async Task MyCoursesOpenReadOnlyUnlessEditable()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("profemartin");
            // Each course row shows its index, code and name.
            var cursos = phone.Do("tap Opciones", "tap Mis cursos");
            Assert.Contains("[2] > PI | Programación I", cursos);
            Assert.Contains("[4] > BD | Bases de Datos", cursos);

            // A course the teacher cannot edit shows its fields marked read-only.
            var prog = phone.Do("tap Programación I");
            Assert.Contains("Máximo alumnos: \"60\" (read-only)", prog);
            Assert.Contains("Pertenece a carrera/s: \"Tecnicatura en Programación\" (read-only)", prog);
            Assert.Contains("web: Programación I Algoritmos", prog);

            // The newline right after each closing quote proves these fields carry no read-only
            // mark, so this course is editable.
            var bd = phone.Do("tap Volver", "tap Bases de Datos");
            Assert.Contains("Máximo alumnos: \"50\"\n", bd);
            Assert.Contains("Curso relacionado con la Carrera: \"Programación I\"\n", bd);

            // A detail that cannot be loaded is not opened.
            var sinRed = phone.Do("tap Volver", "offline on", "tap Programación I");
            // The popup appears and the course list view stays open.
            Assert.Contains("-- popup --", sinRed);
            Assert.Contains("(MyCursesV)", sinRed);
        }

        [Fact]
        public async Task PresentialHoursAreSavedAndDeletedWithThePassword()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("profemartin");
            // Each student row shows completed, required and suggested hours.
            Assert.Contains("García, Ana | Comp.: | 10 | Exig.: | 20 | Sug.: | 30", phone.Do("tap Opciones", "tap Horas presenciales"));
            Assert.Contains("Biblioteca Municipal", phone.Do("tap García, Ana"));

            phone.Do("tap Certificado nuevo:");
            // An empty certificate reports both a missing institution and hours outside 1 to 9999.
            var errores = phone.Do("tap Enviar");
            Assert.Contains("Debe ingresar una institución.", errores);
            Assert.Contains("La cantidad de horas debe estar entre 1 y 9999.", errores);
            phone.Do("pick Presencial Voluntariado", "pick Institución \"Centro Comunitario Norte\"", "type \"Cantidad horas\" 5", "type Observaciones Guardia");
            Assert.Contains("Centro Comunitario Norte | ", phone.Do("tap Enviar"));
            // The 5 new hours raise the completed total from 10 to 15.
            Assert.Contains("García, Ana | Comp.: | 15", phone.Do("back"));

            var detalle = phone.Do("tap García, Ana", "tap Guardia");
            // The newline after the quote checks that the stored observation is exactly the typed
            // text.
            Assert.Contains("Observaciones: \"Guardia\"\n", detalle);
            Assert.Contains("La contraseña ingresada no es correcta.", phone.Do("type Contraseña nope", "tap Eliminar"));
            // The right password deletes the certificate, returns to the hours list view, and the
            // completed total falls back to 10.
            var lista = phone.Do("type Contraseña Campus2024", "tap Eliminar");
            Assert.Contains("(PresentialHoursListV)", lista);
            Assert.DoesNotContain("Guardia", lista);
            Assert.Contains("García, Ana | Comp.: | 10", phone.Do("back"));
        }

        [Fact]
        public async Task StudentStatisticsListAndDetail()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("profemartin");
            var lista = phone.Do("tap Opciones", "tap Estadísticas de alumnos");
            // Each row shows the student's session-statistics count.
            Assert.Contains("García, Ana | Estadísticas sesión | 5", lista);
            Assert.Contains("Ortiz, Gabriela | Estadísticas sesión | 2", lista);

            var detalle = phone.Do("tap Ortiz, Gabriela");
            Assert.Contains("(StudentStatsDetailV)", detalle);
            Assert.Contains("Foros: \"1\"", detalle);
            Assert.Contains("Estadísticas mensajes: \"1\"", detalle);
            // The exam and other-grade counts appear as a label line followed by a value line.
            Assert.Contains("Estadísticas exámenes\n2\nOtras notas\n1\n", detalle);
        }

        [Fact]
        public async Task CreateVideoconferenceShowsItsTitle()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("profemartin");
            var screen = phone.Do("tap Opciones", "tap Crear videoconferencia");
            // EndsWith proves the screen holds only the title, the toolbar button and the heading
            // after them.
            Assert.EndsWith("== Crear videoconferencia (CreateVideoConferenceV) ==\n[1] (toolbar) Opciones\nCrear videoconferencia\n", screen);
        }
    }
}
