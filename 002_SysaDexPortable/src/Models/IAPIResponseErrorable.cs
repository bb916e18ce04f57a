/*
 * Contract for objects carrying two settable error strings and an ErrorType category.
 */
namespace SysaDex.Portable.Models
{
    public interface IAPIResponseErrorable
    {
        string Error { get; set; }

        string ErrorContent { get; set; }

        ErrorType ErrorType { get; set; }
    }
}
