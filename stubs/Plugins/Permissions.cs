// Stands in for Plugin.Permissions: plays the permission dialog, in which the person allows what is asked, or denies it once told to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera,
        Microphone
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        readonly HashSet<Permission> granted = new HashSet<Permission>();

        public bool PersonAllows { get; set; } = true;

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(granted.Contains(permission) ? PermissionStatus.Granted : PermissionStatus.Denied);
        }

        /// <summary>
        /// No dialog is shown: PersonAllows gives the answer, a denial is not remembered, and a
        /// grant stays for the rest of the run.
        /// </summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            Console.WriteLine("permission dialog: " + string.Join(", ", permissions));
            if (PersonAllows)
            {
                granted.UnionWith(permissions);
            }
            return Task.FromResult(permissions.ToDictionary(p => p, p => granted.Contains(p) ? PermissionStatus.Granted : PermissionStatus.Denied));
        }
    }
}
