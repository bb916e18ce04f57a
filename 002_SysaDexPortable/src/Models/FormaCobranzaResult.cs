using Xamarin.Forms;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One payment method, with its discounts for residents (Nac) and for everyone else (Ext).
    /// </summary>
    public class FormaCobranzaResult
    {
        public int IdFormaCobranza { get; set; }
        public string Nombre { get; set; }
        public bool Habilitada { get; set; }
        /// <summary>
        /// Instructions of the method, as HTML; null when it has none.
        /// </summary>
        public string Descripcion { get; set; }
        public double? ImporteDescuentoNac { get; set; }
        public double? ImporteDescuentoExt { get; set; }

        public HtmlWebViewSource HtmlSource { get { return new HtmlWebViewSource { Html = Descripcion }; } }
    }
}
