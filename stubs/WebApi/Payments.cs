// Stand-in for the campus Web API: the student's account and payment requests. A billing stand-in:
// it records a payment request and sets the charge "A confirmar"; nothing here marks a charge paid.
// The payment page of a method with URLPago is a small page served by this stand-in.
using System.Text;
using Newtonsoft.Json.Linq;

namespace SysaDex.WebApi
{
    internal static partial class Endpoints
    {
        internal static void MapPayments(WebApiServer api)
        {
            foreach (var f in api.Store.Rows("formasCobranza").Where(f => f["URLPago"] != null))
            {
                api.Store.AddFile((string)f["URLPago"], Encoding.UTF8.GetBytes("<html><body><h1>" + f["Nombre"] + "</h1><p>Pago en línea del campus.</p></body></html>"), Store.ContentType((string)f["URLPago"]));
            }

            api.Map("GET", "Payments/GetDetalleCuentaAlumno", c => new
            {
                DetalleCuenta = Cargos(c).OrderByDescending(x => (DateTime)x["FechaCargo"]).Select(x =>
                {
                    var o = Pick(x, "IdCobranza", "IdEstadoCobranza", "Concepto", "Periodo", "Moneda", "Monto", "SaldoDevengamiento", "CotizacionMoneda", "MontoCancelado", "FechaCargo", "FechaPago", "FormaPago");
                    o["Estado"] = NombreDe(c.Db, "estadosCobranza", (int)x["IdEstadoCobranza"]);
                    o["HabilitarPago"] = (int)x["IdEstadoCobranza"] == 1;
                    return o;
                }),
                FormaCobranza = c.Db.Rows("formasCobranza").Select(f => Pick(f, "IdFormaCobranza", "Nombre", "Habilitada", "Descripcion", "ImporteDescuentoNac", "ImporteDescuentoExt"))
            });

            // The amount as the app shows it (charge times exchange rate) less the method's discount
            // for the student's country of residence.
            api.Map("POST", "Payments/MakePay", c =>
            {
                var pay = c.Obj("Payment") ?? new JObject();
                var cargo = Cargos(c).FirstOrDefault(x => (int)x["IdCobranza"] == ((int?)pay["IdCobranza"] ?? 0));
                var forma = c.Db.Find("formasCobranza", "IdFormaCobranza", (int?)pay["IdFormaCobranza"] ?? 0);
                if (cargo == null || (int)cargo["IdEstadoCobranza"] != 1)
                {
                    return new { CompleteOK = false, Error = "CARGO_NO_PENDIENTE" };
                }
                if (forma == null || !(bool)forma["Habilitada"])
                {
                    return new { CompleteOK = false, Error = "FORMA_DE_PAGO_NO_HABILITADA" };
                }
                var importe = Math.Round((double)cargo["Monto"] * (double)cargo["CotizacionMoneda"], 2);
                var descuento = (double?)forma[(int?)c.User["idpais_residencia"] == 9 ? "ImporteDescuentoNac" : "ImporteDescuentoExt"] ?? 0;
                var total = Math.Max(0, importe - descuento);
                var pago = c.Db.Insert("pagos", "IdPago", new JObject
                {
                    ["IdCobranza"] = cargo["IdCobranza"], ["IdUsuario"] = c.IdUsuario, ["IdFormaCobranza"] = forma["IdFormaCobranza"],
                    ["Importe"] = importe, ["Descuento"] = descuento, ["Total"] = total, ["Fecha"] = DateTime.Now
                });
                cargo["IdEstadoCobranza"] = 2;
                cargo["FormaPago"] = forma["Nombre"];
                var monto = "$ " + total.ToString("0.00", Inv);
                if (forma["URLPago"] == null)
                {
                    return (object)new { CompleteOK = true, RptaCobranza = string.Format((string)forma["Instrucciones"], monto, pago["IdPago"]) };
                }
                return new
                {
                    CompleteOK = true, URLDestino = c.Url((string)forma["URLPago"]),
                    SessionVars = new[]
                    {
                        new KeyValuePair<string, string>("IdPago", pago["IdPago"].ToString()),
                        new KeyValuePair<string, string>("Importe", total.ToString("0.00", Inv)),
                        new KeyValuePair<string, string>("Sesion", Guid.NewGuid().ToString("N"))
                    }
                };
            });
        }

        static IEnumerable<JObject> Cargos(Call c)
        {
            return c.Db.Rows("cobranzas").Where(x => (int)x["IdUsuario"] == c.IdUsuario);
        }

        /// <summary>What is owed on a charge, in local currency.</summary>
        static double Importe(JObject cargo)
        {
            return ((double?)cargo["SaldoDevengamiento"] ?? (double)cargo["Monto"]) * (double)cargo["CotizacionMoneda"];
        }
    }
}
