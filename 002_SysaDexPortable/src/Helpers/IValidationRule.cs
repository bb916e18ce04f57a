/*
 * Generic rule pairing a boolean Validate check on a T value with a Description string.
 */
namespace SysaDex.Portable.Helpers
{
    public interface IValidationRule<T>
    {
        string Description { get; }

        bool Validate(T value);
    }
}
