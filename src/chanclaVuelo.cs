using UnityEngine;

/// <summary>
/// Moves straight along its own forward axis at a fixed speed until it first collides.
/// </summary>
public class chanclaVuelo : MonoBehaviour
{
    
    private float moveSpeed = 40f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += transform.forward * Time.deltaTime * moveSpeed;
    }
    /// <summary>
    /// After any collision the speed stays zero, so the object stops where it hit.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        
        moveSpeed = 0f;
    }
}
