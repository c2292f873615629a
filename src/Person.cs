/*
 * Moves a figure along the world x axis every frame, picking a speed and an animation name from
 * the run and walk flags.
 */
using UnityEngine;

public class Person : MonoBehaviour
{
    public bool ring;
    string animName="walkAnim";
    public Rigidbody person;
    private float moveSpeed = 15;
    bool run = false;
    bool walk = true;
    Vector3 currentLocation;
    Vector3 step = new Vector3(1,0,0);

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Run takes priority over walk; with neither set the speed is 0, so the figure stands
        // still.
        if(run){
            moveSpeed = 6;
            animName = "Run";
        }
        else{
            if(walk){
            moveSpeed = 3;
            animName = "Walk";
            }
            else{
                moveSpeed = 0;
                animName = "Ring";
            }
        }
        
        person.transform.position += step * moveSpeed * Time.deltaTime;
    }
}
