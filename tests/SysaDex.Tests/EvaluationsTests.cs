/*
 * Takes exams through the phone and checks grades, attempt counts and timers against the attempts
 * the server stores in its notas rows. Starting an exam already stores an attempt row, and
 * finishing the exam writes the grade into that same row, so a row fetched before any answer later
 * carries the Nota. One test waits out a one-minute exam in real time and so runs for at least
 * half a minute.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace SysaDex.Tests
{
    public class EvaluationsTests
    {
        static string Lines(string screen) => screen.Replace("\r", "");

        /// <summary>
        /// Gives the attempts of one exam; the nullable cast makes a row without an IdExamen
        /// compare unequal instead of throwing.
        /// </summary>
        static JObject[] Intentos(Phone phone, int idExamen)
        {
            lock (phone.Server.Store.Lock)
                return phone.Server.Store.Rows("notas").Where(n => (int?)n["IdExamen"] == idExamen).ToArray();
        }

        [Fact]
        public async Task TakeAnEvaluationWithRightWrongAndUnansweredQuestions()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("anagarcia");
            var list = phone.Do("tap Opciones", "tap Exámenes");
            // The regex only asks for a digit after the name, so the listed value itself is not
            // pinned.
            Assert.Matches(@"Evaluación Módulo 1 \| \d", list);
            Assert.Contains("Evaluación Unidad 0 | (ANULADO)", list);

            var confirm = phone.Do("tap Evaluación Módulo 1");
            Assert.Contains("4 Preguntas", confirm);
            Assert.Contains("15 Minutos", confirm);
            Assert.Contains("no ha utilizado ningún intento del {0} 3 Intentos", confirm);

            var exam = Lines(phone.Do("tap Comenzar"));
            Assert.Contains("Tiempo restante\n15:00", exam);
            Assert.Contains("( ) Una secuencia finita de pasos", exam);
            var attempt = Assert.Single(Intentos(phone, 1));

            // Question 1 right, 2 wrong, 3 right, 4 left unanswered.
            phone.Do("tap Una secuencia finita de pasos", "tap string", "tap while");
            Assert.Contains("¿Confirma que desea finalizar el examen?", phone.Do("tap Terminar examen"));
            var result = Lines(phone.Do("tap OK"));
            // 2 of 4 points gives 5, as 2/4 × 10; the same scale gives the 3.33 for one right
            // answer of three in the timed exam.
            Assert.Contains("Su nota es:\n5\nRespuestas correctas\n2\nRespuestas incorrectas\n1\nPreguntas sin responder\n1\n", result);
            Assert.Contains("Puntuación obtenida:\n2\nPuntuación total del examen:\n4\n", result);
            Assert.Equal(5.0, (double)attempt["Nota"]);

            // In the grades list the exam's row ends with the grade 5 followed by D.
            Assert.Matches(@"Evaluación Módulo 1 \| [^\n]*\| 5 D \|", phone.Do("tap Calificaciones"));
            // The attempt counter now reads one of three.
            Assert.Contains("ha utilizado 1 Del 3 Intentos", phone.Do("tap Opciones", "tap Exámenes", "tap Evaluación Módulo 1"));
        }

        [Fact]
        public async Task OneAttemptADayIsRefusedAndTheBackButtonLeavesTheExamOnlyWhenConfirmed()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("anagarcia");
            phone.Do("tap Opciones", "tap Exámenes");

            // Práctica diaria allows one attempt a day and was tried today.
            Assert.Contains("Usted ya utilizó el intento", phone.Do("tap Práctica diaria"));
            Assert.Contains("-- popup --", phone.Do("tap Comenzar"));
            // The refused start added no row: the attempt from earlier today is still the only
            // one.
            Assert.Single(Intentos(phone, 2));

            // Back during an exam asks first: No keeps the exam view, and a later back answered
            // Yes returns to the exam's confirmation screen.
            Assert.Contains("Está a punto de salir del examen", phone.Do("tap Cerrar", "back"));
            Assert.Contains("(CompleteAutoV)", phone.Do("tap No"));
            Assert.Contains("(ConfirmEvaluationV)", phone.Do("back", "tap Yes"));
        }

        [Fact]
        public async Task TheExamEndsByItselfWhenTheTimeRunsOutUnlessItWasSent()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("anagarcia");
            // Evaluación SQL básico, classroom 2: one minute, three questions, two attempts.
            phone.Do("tap Opciones", "tap Aulas", "tap Bases de Datos", "tap Exámenes", "tap Evaluación SQL básico");
            // The first attempt is sent unanswered by hand: its time stops and it is not sent again.
            Assert.Contains("Preguntas sin responder\n3\n", Lines(phone.Do("tap Comenzar", "tap Terminar examen", "tap OK")));
            // The second attempt starts with a full 1:00 on its clock.
            Assert.Contains("1:00", phone.Do("tap Opciones", "tap Exámenes", "tap Evaluación SQL básico", "tap Comenzar"));
            phone.Do("tap SELECT");

            // The first result page seen must be the second attempt's, which its time-out sends.
            await Task.Delay(TimeSpan.FromSeconds(30));
            for (var i = 0; i < 60 && !phone.Screen.Contains("(CompleteAutoResultV)"); i++)
            {
                await Task.Delay(1000);
                phone.Do("show");
            }
            Assert.Contains("Respuestas correctas\n1\nRespuestas incorrectas\n0\nPreguntas sin responder\n2\n", Lines(phone.Screen));
            // Both attempts keep their grades in order: 0 for the unanswered one and 3.33 for one
            // right answer of three.
            Assert.Equal(new[] { 0, 3.33 }, Intentos(phone, 4).Select(n => (double)n["Nota"]));
        }
    }
}
