using UnityEngine;

/// <summary>
/// Empty component with no state or behaviour of its own.
/// </summary>
public class Enemy : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
