using UnityEngine;

/// <summary>
/// Holds no logic; animation is driven from movement.
/// </summary>
public class characterAnimator : MonoBehaviour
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
