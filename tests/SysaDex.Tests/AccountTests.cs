using Newtonsoft.Json.Linq;
using Xunit;

namespace SysaDex.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Screens may end their lines with "\r\n"; dropping the carriage returns lets the
        /// multi-line asserts be written with "\n" alone.
        /// </summary>
        static string Lines(string screen) => screen.Replace("\r", "");

        /// <summary>
        /// Reads a charge's IdEstadoCobranza from the cobranzas rows; the payment tests expect 2
        /// once a payment awaits confirmation.
        /// </summary>
        static int Estado(Phone phone, int idCobranza)
        {
            lock (phone.Server.Store.Lock)
                return (int)phone.Server.Store.Find("cobranzas", "IdCobranza", idCobranza)["IdEstadoCobranza"];
        }

        /// <summary>
        /// Copies the pagos rows into an array while the lock is held, so their count and contents
        /// can be checked after the lock is released.
        /// </summary>
        static JObject[] Pagos(Phone phone)
        {
            lock (phone.Server.Store.Lock)
                return phone.Server.Store.Rows("pagos").ToArray();
        }

        [Fact]
        public async Task MyAccountFiltersChargesByStateAndOpensTheirDetail()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("anagarcia");
            var pendientes = Lines(phone.Do("tap Opciones", "tap Mi cuenta"));
            Assert.Contains("Cuota 2", pendientes);
            Assert.Contains("Certificación internacional", pendientes);
            Assert.DoesNotContain("Matrícula", pendientes);
            // Not annulled charges: 15000 + 10000 (balance left) + 50 + 15000 + 0 (paid).
            Assert.Contains("Saldo a pagar\n(M_MiCuenta)\n40050.00", pendientes);

            // Picking a value of the "Concepto de pago" filter redraws the list: "Realizado" keeps
            // the paid Matrícula and drops every Cuota.
            var realizados = phone.Do("pick \"Concepto de pago\" Realizado");
            Assert.Contains("Matrícula", realizados);
            Assert.DoesNotContain("Cuota", realizados);
            var todos = phone.Do("pick \"Concepto de pago\" Todos");
            Assert.Contains("| Anulado |", todos);
            Assert.Contains("| A confirmar |", todos);

            // A paid charge's detail offers no Pagar button and shows how it was paid; the partly
            // paid Cuota 2 shows the 5000.00 paid so far and still offers one.
            var pagado = Lines(phone.Do("tap Matrícula"));
            Assert.DoesNotContain("[ Pagar ]", pagado);
            Assert.Contains("Forma de pago\nTransferencia bancaria", pagado);
            var pendiente = Lines(phone.Do("tap Volver", "tap Cuota 2"));
            Assert.Contains("Pagado\n5000.00", pendiente);
            Assert.Contains("[ Pagar ]", pendiente);
        }

        [Fact]
        public async Task PayAChargeByTransferAndByCardLeavesItToConfirm()
        {
            await using var phone = await Phone.StartAsync();
            phone.Login("anagarcia");
            var pay = Lines(phone.Do("tap Opciones", "tap Mi cuenta", "tap Cuota 2", "tap Pagar"));
            Assert.Contains("Importe\n$ 15000.00", pay);
            Assert.Contains("Forma de pago: \"Transferencia bancaria\"", pay);
            // Residence country 9: the national discount.
            Assert.Contains("Descuento\n$ 500.00\nImporte final a abonar:\n$ 14500.00", pay);

            Assert.Contains("Transferí $ 14500.00 a la cuenta", phone.Do("tap Pagar"));
            // Paying Cuota 2, which is charge 3, by transfer records one payment with method 2 and
            // moves the charge to state 2.
            var pago = Assert.Single(Pagos(phone));
            Assert.Equal(3, (int)pago["IdCobranza"]);
            Assert.Equal(2, (int)pago["IdFormaCobranza"]);
            Assert.Equal(2, Estado(phone, 3));

            // Filter 2, "A confirmar" (its resource text reads otherwise).
            Assert.Contains("Cuota 2", phone.Do("tap Volver", "pick \"Concepto de pago\" 2"));
            // Once it awaits confirmation, Cuota 2 no longer shows under "Realizado".
            Assert.DoesNotContain("Cuota 2", phone.Do("pick \"Concepto de pago\" Realizado"));

            // Cuota 3, charge 6, is paid by card: instead of a transfer notice the app opens the
            // checkout page with the new payment's id 2, the amount 15000.00 and an empty Sesion
            // value.
            phone.Do("pick \"Concepto de pago\" Pendiente", "tap Cuota 3", "tap Pagar", "pick \"Forma de pago\" \"Tarjeta de crédito/débito\"");
            var page = phone.Server.BaseAddress + "/CV/pagos/checkout.html?IdPago=2&Importe=15000.00&Sesion=";
            Assert.Contains("web: " + page, phone.Do("tap Pagar"));
            // The test fetches that page itself, with x appended as the session value, to check
            // that it names the card method.
            using (var http = new HttpClient())
                Assert.Contains("Tarjeta de crédito/débito", await http.GetStringAsync(page + "x"));
            Assert.Equal(2, Estado(phone, 6));

            // Paying again from the stale page: the server refuses (CompleteOK false) and the page stays.
            Assert.Contains("(PayV)", phone.Do("back", "tap Pagar"));
            // Still two payments: the refused second attempt stored nothing.
            Assert.Equal(2, Pagos(phone).Length);
        }

        [Fact]
        public async Task WithTheDefaultMethodDisabledThePaymentAsksForAMethod()
        {
            await using var phone = await Phone.StartAsync();
            // The default method, 2, is disabled in the store before login, so the payment screen
            // must open without it.
            lock (phone.Server.Store.Lock)
                phone.Server.Store.Find("formasCobranza", "IdFormaCobranza", 2)["Habilitada"] = false;
            phone.Login("anagarcia");
            var pay = phone.Do("tap Opciones", "tap Mi cuenta", "tap Cuota 2", "tap Pagar");
            Assert.DoesNotContain("Exception", pay);
            Assert.Contains("(PayV)", pay);
            Assert.DoesNotContain("Transferencia bancaria", pay);

            // Pagar with no method chosen asks for one and records no payment.
            var sinForma = phone.Do("tap Pagar");
            Assert.DoesNotContain("Exception", sinForma);
            Assert.Contains("Seleccione la forma de pago", sinForma);
            Assert.Empty(Pagos(phone));
            // After the notice is closed and Western Union is chosen, the payment is stored with
            // method 4.
            Assert.Contains("Western Union", phone.Do("tap Cerrar", "pick \"Forma de pago\" \"Western Union\"", "tap Pagar"));
            Assert.Equal(4, (int)Assert.Single(Pagos(phone))["IdFormaCobranza"]);
        }

        [Fact]
        public async Task DiscountFollowsTheResidenceCountryAndAForeignChargeIsConverted()
        {
            await using (var bruno = await Phone.StartAsync())
            {
                bruno.Login("brunolopez");
                // Bruno gets no discount by transfer, while Western Union takes 300 off the same
                // 15000 and leaves 14700.
                Assert.Contains("Descuento\n$ 0.00", Lines(bruno.Do("tap Opciones", "tap Mi cuenta", "tap Cuota 2", "tap Pagar")));
                var wu = Lines(bruno.Do("pick \"Forma de pago\" \"Western Union\""));
                Assert.Contains("Pagos realizados con Western Union", wu);
                Assert.Contains("Descuento\n$ 300.00\nImporte final a abonar:\n$ 14700.00", wu);
            }

            await using var ana = await Phone.StartAsync();
            ana.Login("anagarcia");
            // From the dashboard's charge: 50 U$S at 1000.
            var detalle = Lines(ana.Do("tap Certificación internacional"));
            Assert.Contains("U$S\n50.00", detalle);
            // Paying converts to pesos: 50 × 1000 = 50000, less the same 500 taken off Ana's 15000
            // charge, gives 49500, and the screen warns that the amount is in her country's
            // currency.
            var pay = Lines(ana.Do("tap Pagar"));
            Assert.Contains("Importe\n$ 50000.00", pay);
            Assert.Contains("IMPORTANTE: El importe está expresado en la moneda de su país", pay);
            Assert.Contains("$ 49500.00", pay);
        }
    }
}
