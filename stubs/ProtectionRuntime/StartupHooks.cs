// Stand-ins for the protection runtime's start-up hooks, which the obfuscated HardwareInventory
// code calls before its own work. The runtime itself is not part of this project: these do nothing.
namespace Monitor
{
    internal static class Bootstrap2
    {
        internal static void kLjw4iIsCLsZtxc4lksN0j()
        {
        }
    }
}

namespace Bootstrap
{
    internal static class Bootstrapper
    {
        internal static void Warmup()
        {
        }
    }
}
