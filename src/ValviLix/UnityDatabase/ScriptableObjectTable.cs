using UnityEngine;


namespace ValviLix.UnityDatabase
{
    /// <summary>
    /// A table asset; each concrete table is loaded from Resources under its type name.
    /// </summary>
    public abstract class ScriptableObjectTable : ScriptableObject
    {
    }
}
