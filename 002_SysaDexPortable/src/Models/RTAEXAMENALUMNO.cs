namespace SysaDex.Portable.Models
{
    /// <summary>
    /// Answer given by a student, linked from ALUMNONOTA and EXAMENRESPUESTA. The app reads none
    /// of its data.
    /// </summary>
    public class RTAEXAMENALUMNO
    {
    }
}
