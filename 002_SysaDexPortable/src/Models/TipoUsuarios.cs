/*
 * User types numbered one to six, Administrador first and Anonimos last; zero names none.
 */
namespace SysaDex.Portable.Models
{
    public enum TipoUsuarios
    {
        Administrador = 1,
        DepartamentoAcademico,
        DepartamentoAdministrativo,
        Profesores,
        Alumnos,
        Anonimos
    }
}
