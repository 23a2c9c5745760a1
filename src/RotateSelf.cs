using UnityEngine;

/// <summary>
/// Spins its object about the z axis, m_RotateSpeed degrees a second.
/// </summary>
public class RotateSelf : MonoBehaviour
{
    public float m_RotateSpeed = 0f;

    void Update()
    {
        transform.Rotate(new Vector3(0f, 0f, m_RotateSpeed * Time.deltaTime));
    }
}
