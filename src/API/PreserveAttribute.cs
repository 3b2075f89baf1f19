using System;

namespace melriMex.RefitInternalGenerated
{
    /// <summary>
    /// Marks generated API classes that the linker must keep.
    /// </summary>
    sealed class PreserveAttribute : Attribute
    {
    }
}
