using SysaDex.Portable.Helpers;
using System;
using Xamarin.Forms;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One charge of the student's account.
    /// </summary>
    public class ViewAccountResult
    {
        public int IdCobranza { get; set; }
        /// <summary>
        /// 1 pending, 2 to be confirmed, 3 paid; 4 and 5 are left out of the balance.
        /// </summary>
        public int IdEstadoCobranza { get; set; }
        public string Estado { get; set; }
        public string Concepto { get; set; }
        public string Periodo { get; set; }
        public string Moneda { get; set; }
        public double Monto { get; set; }
        public double MontoCancelado { get; set; }
        /// <summary>
        /// Accrued balance; when null the whole Monto counts.
        /// </summary>
        public double? SaldoDevengamiento { get; set; }
        /// <summary>
        /// Rate from the charge's currency to the payment currency; 1 when they are the same.
        /// </summary>
        public double CotizacionMoneda { get; set; }
        public DateTime FechaCargo { get; set; }
        /// <summary>
        /// Null while the charge is unpaid.
        /// </summary>
        public DateTime? FechaPago { get; set; }
        public string FormaPago { get; set; }
        public bool HabilitarPago { get; set; }

        public string Iniciales { get { return Varios.GetInitials(Concepto); } }

        public string FechaAbreviada { get { return Varios.GetFechaAbreviada(FechaCargo); } }

        /// <summary>
        /// Pending charges are shown in bold.
        /// </summary>
        public FontAttributes FA { get { return IdEstadoCobranza == 1 ? FontAttributes.Bold : FontAttributes.None; } }
    }
}
