// Stand-in for the Windows Runtime foundation types (Windows.Foundation, Windows.Foundation.Collections)
// that the desktop parts reach through the Windows SDK contracts, which no registry serves for net48.
using System.Collections.Generic;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.Foundation.Collections
{
    // A string-keyed value set; the parts import this namespace.
    public sealed class ValueSet : Dictionary<string, object>
    {
    }
}
