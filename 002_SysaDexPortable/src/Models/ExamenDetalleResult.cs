namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One question of a graded evaluation with the student's answer.
    /// </summary>
    public class ExamenDetalleResult
    {
        public string Pregunta { get; set; }
        public string RespuesaAlumno { get; set; }
    }
}
