using UnityEngine;

/// <summary>
/// Placeholder; Start does nothing, so attaching it has no effect.
/// </summary>
public class HealthBar : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }


}
