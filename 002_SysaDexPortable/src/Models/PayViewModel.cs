namespace SysaDex.Portable.Models
{
    /// <summary>
    /// The payment the student asks for, sent in MakePay. The discount is not sent: the server
    /// works it out from IdFormaCobranza.
    /// </summary>
    public class PayViewModel
    {
        public int IdCobranza { get; set; }
        public string ConceptoPago { get; set; }
        public string Periodo { get; set; }
        /// <summary>
        /// Amount of the charge in its own currency.
        /// </summary>
        public double ImporteCargo { get; set; }
        /// <summary>
        /// Amount in the payment currency.
        /// </summary>
        public double Importe { get; set; }
        public string ImporteParcial { get; set; }
        public string TxtImporteParcial { get; set; }
        public string Aviso { get; set; }
        public int IdFormaCobranza { get; set; }
    }
}
