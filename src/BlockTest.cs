using UnityEngine;

/// <summary>
/// Has no behaviour; both the constructor and Start are empty.
/// </summary>
public class BlockTest : MonoBehaviour
{
    public BlockTest()
    {
    }

    // Use this for initialization
    void Start()
    {
    }
}
