namespace SysaDex.Portable.Models
{
}
