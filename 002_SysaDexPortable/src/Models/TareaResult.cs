namespace SysaDex.Portable.Models
{
    /// <summary>
    /// A task a mail can be sent for; IdEvento goes to CorreoResult.IdEvento.
    /// </summary>
    public class TareaResult
    {
        public int IdEvento { get; set; }
        public string Nombre { get; set; }
    }
}
