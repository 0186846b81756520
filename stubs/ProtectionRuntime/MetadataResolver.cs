// Stand-in for the protection runtime's type-token lookup. The token numbers of the original
// build mean nothing in this one, so the number is not read: the lookup answers with the type
// that called it.
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ModuleMetadata
{
    internal static class MetadataResolver
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle GetTypeHandle(int token)
        {
            return new StackFrame(1, false).GetMethod().DeclaringType.TypeHandle;
        }
    }
}
