/*
 * Two linked data records: ALUMNONOTA holds a nota with its dates, state and comment, and
 * ALUMNOAULA holds one student's entry in an aula. ALUMNONOTA points back through idalumnoaula and
 * its ALUMNOAULA property, and ALUMNOAULA lists its notas; nothing here keeps ids and references
 * in agreement, and the graph can contain cycles.
 */
using System;
using System.Collections.Generic;

namespace SysaDex.Portable.Models
{
    public class ALUMNONOTA
    {
        /// <summary>
        /// Starts RTAEXAMENALUMNO as an empty set, so adding answers needs no null check.
        /// </summary>
        public ALUMNONOTA ()
        {
            this.RTAEXAMENALUMNO = new HashSet<RTAEXAMENALUMNO> ();
        }

        public int idalumnonota { get; set; }
        public float nota { get; set; }
        public string nombre { get; set; }
        public Nullable<int> idexamen { get; set; }
        public int idalumnoaula { get; set; }
        public Nullable<System.DateTime> fechanota { get; set; }
        public Nullable<int> IdTipoNota { get; set; }
        public Nullable<int> IdResultadoCursada { get; set; }
        public Nullable<bool> Anulada { get; set; }
        public string Comentario { get; set; }
        public Nullable<System.DateTime> FechaHoraComentario { get; set; }
        public int IdEstadoNota { get; set; }

        public virtual ALUMNOAULA ALUMNOAULA { get; set; }
        public virtual EXAMEN EXAMEN { get; set; }
        public virtual ICollection<RTAEXAMENALUMNO> RTAEXAMENALUMNO { get; set; }
    }
    public class ALUMNOAULA
    {
        /// <summary>
        /// ALUMNONOTA defines no Equals, so this set treats two entries as duplicates only when
        /// they are the same object.
        /// </summary>
        public ALUMNOAULA ()
        {
            this.ALUMNONOTA = new HashSet<ALUMNONOTA> ();
        }

        public int idalumnoaula { get; set; }
        public Nullable<System.DateTime> fechainscripcion { get; set; }
        public Nullable<System.DateTime> fechapaghabhasta { get; set; }
        public int idaula { get; set; }
        public int idalumno { get; set; }
        public Nullable<int> idestadoalumnoaula { get; set; }

        public virtual ALUMNO ALUMNO { get; set; }
        public virtual ICollection<ALUMNONOTA> ALUMNONOTA { get; set; }
    }
}
