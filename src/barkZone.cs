using UnityEngine;

/// <summary>
/// Holds no logic; the zone is found by other scripts through its tag or collider.
/// </summary>
public class barkZone : MonoBehaviour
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
