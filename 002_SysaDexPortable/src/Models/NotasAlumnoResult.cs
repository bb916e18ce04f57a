namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One grade of a student in the teacher's grading list.
    /// </summary>
    public class NotasAlumnoResult : CalificacionesBase
    {
        /// <summary>
        /// Set by the server when the grade is overdue.
        /// </summary>
        public bool Vencida { get; set; }
    }
}
