/*
 * Score summary of a graded exam: correct, incorrect and unanswered amounts, the Nota, and points
 * obtained against the total, all held as doubles.
 */
namespace SysaDex.Portable.Models
{
    public class ExamenGradeResult
    {
        public double Correctas { get; set; }
        public double Incorrectas { get; set; }
        public double SinContestar { get; set; }
        public double Nota { get; set; }
        public double PuntuacionObtenida { get; set; }
        public double PuntuacionTotal { get; set; }
    }
}
