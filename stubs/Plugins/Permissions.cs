// Stand-in for Plugin.Permissions: every permission the app asks for is granted.
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
    }

    public class PermissionsImplementation
    {
        /// <summary>
        /// Both methods answer Granted at once without prompting, unlike the plugin, which reports
        /// or requests the real status.
        /// </summary>
        public Task<PermissionStatus> CheckPermissionStatusAsync<T>()
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public Task<PermissionStatus> RequestPermissionAsync<T>()
        {
            return Task.FromResult(PermissionStatus.Granted);
        }
    }

    public class StoragePermission
    {
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum PermissionStatus
    {
        Granted
    }
}
