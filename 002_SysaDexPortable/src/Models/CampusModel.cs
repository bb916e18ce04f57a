/*
 * Empty class; with no access modifier it is internal to this assembly.
 */
namespace SysaDex.Portable.Models
{
    class CampusModel
    {
    }
}
