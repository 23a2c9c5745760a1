using UnityEngine;

/// <summary>
/// One emitter slot of a boss: its group object and the HP percent range it is allowed in.
/// </summary>
public struct EmitterGroup
{
    public GameObject EmitterGroupObj;
    public int EnableHP;
    public int DisableHP;
}
