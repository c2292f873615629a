using UnityEngine;

/// <summary>
/// Keeps aiming at the player and spawns lanza clones along its facing.
/// </summary>
public class launcherLook : MonoBehaviour
{
    public GameObject player;
    public Rigidbody lanza;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
         transform.LookAt(player.transform);
         // Tilts the aim by -10 degrees on x after looking at the player, so clones leave slightly
         // upward.
         transform.rotation *= Quaternion.Euler(-10,1,1);

        // Pressing L launches by hand, the same as launch().
        if(Input.GetKeyDown(KeyCode.L)){
            Instantiate(lanza, transform.position, transform.rotation);
        }
    }
    public void launch(){
        Instantiate(lanza, transform.position, transform.rotation);
    }
}
