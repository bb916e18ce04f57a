/*
 * Three icon style sets, implicitly numbered zero to two, so Regular is the default.
 */
namespace SysaDex.Portable.Helpers
{
    public enum FontAwesomeType
    {
        Regular,
        Solid,
        Brands
    }
}
