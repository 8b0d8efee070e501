/*
 * Tells whether the current Windows user holds the built-in Administrators role, and disposes the
 * identity after checking.
 */
using System.Security.Principal;

namespace ZenreVex.Common
{
    public static class WindowsRolesHelper
    {
        public static bool IsAdministrator()
        {
            using (var identity = WindowsIdentity.GetCurrent())
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
