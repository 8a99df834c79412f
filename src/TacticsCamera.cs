/*
 * Turns the camera's object about the world vertical axis in quarter turns, either way.
 */
using UnityEngine;

public class TacticsCamera : MonoBehaviour
{
    public void RotateLeft()
    {
        transform.Rotate(Vector3.up, 90, Space.World);
    }

    public void RotateRight()
    {
        transform.Rotate(Vector3.up, -90, Space.World);
    }
}
