// Stand-in for the protection runtime's string table, which the obfuscated HardwareInventory code
// reads by id. The product's strings are hidden and stay hidden: this table holds none and answers
// string.Empty for every id. The digest the builders index is MD5, computed for real.
using System.Security.Cryptography;

namespace Resources2
{
    internal static class StringTable
    {
        internal static string GetString(int id)
        {
            return string.Empty;
        }

        internal static string qSF0uBhgQ(int id)
        {
            return GetString(id);
        }

        internal static byte[] TransformBytes(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(data);
            }
        }

        internal static byte[] sla3J0lN9(byte[] data)
        {
            return TransformBytes(data);
        }
    }
}
