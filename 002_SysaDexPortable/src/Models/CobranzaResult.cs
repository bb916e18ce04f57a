namespace SysaDex.Portable.Models
{
    /// <summary>
    /// Answer of GetCobranza, which the app never calls, so nothing of it is read.
    /// </summary>
    public class CobranzaResult
    {
    }
}
