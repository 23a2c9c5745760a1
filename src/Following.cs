using UnityEngine;

/// <summary>
/// Keeps its object at an offset from a target.
/// </summary>
public class Following : MonoBehaviour
{
    public Transform followTarget;
    public Vector3 offset = Vector3.zero;

    void LateUpdate()
    {
        if (followTarget == null) return;
        transform.position = followTarget.position + offset;
    }
}
