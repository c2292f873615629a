/*
 * Drives the player dog from the keyboard: each frame it sets speed and jump strength from the
 * running toggle, moves the transform straight along x and z for the first matching direction
 * combination, and eases the rotation toward the step just taken. Space jumps with a Rigidbody
 * impulse gated by a ground raycast, E drops a poop object and Q plays a random bark. Standing in
 * a trigger tagged Barker sets spook; the next Q spends it by spawning a short-lived bark zone,
 * and other scripts read spook too. Escape loads the Menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class movement : MonoBehaviour
{
    public Animator animator;
    public GameObject spawnBZ;
    public GameObject BarkZone;
    public AudioSource bark;
    public AudioClip bark1;
    public AudioClip bark2;
    public AudioClip bark3;

    public GameObject poop;
    public GameObject pooped;

    /// <summary>
    /// State name passed to animator.Play on every frame a direction key is held.
    /// </summary>
    private string animName = "DoggoWalk";

    public KeyCode upbutton = KeyCode.W;

    public KeyCode leftbutton = KeyCode.A;

    public KeyCode rightbutton = KeyCode.D;

    public KeyCode downbutton = KeyCode.S;

    public KeyCode jumpbutton = KeyCode.Space;

    public KeyCode runbutton = KeyCode.LeftShift;

    public KeyCode baseAttackBtn = KeyCode.E;
    public KeyCode strongAttackBtn = KeyCode.Q;

    public float baseJump = 10.0f;

    public float baseSpeed = 10.0f;

    public bool running = false;

    /// <summary>
    /// Public, but every Update overwrites it with 5 or 3, so an Inspector value does not last.
    /// </summary>
    public float rotationSpeed = 10f;

    /* Location for our boy */
    private Vector3 previousLocation, currentLocation;

    public bool dead = false;
    public bool damaged = false;
    public float dmgTimer = 2.0f;

    /// <summary>
    /// Set by OnTriggerStay inside a Barker trigger and cleared when a strong-attack bark spawns a
    /// zone.
    /// </summary>
    public bool spook = false;
    private bool walk = false;
    /// <summary>
    /// Recomputed at the top of every Update before Jump reads it, so it always matches the current
    /// running state.
    /// </summary>
    float jumpStrength;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        // GetKey rather than GetKeyDown, so the load is requested on every frame Escape is held.
        if(Input.GetKey(KeyCode.Escape)){
            SceneManager.LoadScene("Menu");
        }

        walk = false;
         // previousLocation keeps last frame's end position before currentLocation is refreshed;
         // their difference becomes the facing target below, so vertical motion from physics, such
         // as a jump, also tilts it.
         previousLocation = currentLocation;
         currentLocation = transform.position;

        float speed;
        //change speed and jump strength when running / not running
        if(running){
            // With baseSpeed 10 and baseJump 10, running gives speed 5 and jump 8, walking gives
            // speed 3 and jump 6.
            speed = baseSpeed*.5f;
            jumpStrength = baseJump * .8f;
            rotationSpeed = 5.0f;
        }
        else{
            speed = baseSpeed*.3f;
            jumpStrength = baseJump * .6f;
            rotationSpeed = 3.0f;
        }   

        /* Diagonal combinations */

        //Left + Up
        if(Input.GetKey(upbutton) && Input.GetKey(leftbutton)){
            // Diagonal pairs are tested before single keys, so W with A lands here; an opposite
            // pair such as W with S matches no diagonal and falls through to Up. Each axis gets
            // the full speed, so a walking diagonal covers about 4.24 units per second against 3
            // straight.
            walk = true;
            //Animation
            animator.Play(animName);

             // Scaled by deltaTime, so the distance walked follows time, not frame rate.
             currentLocation.z += speed * Time.deltaTime;
             
             currentLocation.x -= speed * Time.deltaTime;

             // Writing the position from currentLocation makes transform.position minus
             // previousLocation this frame's step, whose LookRotation is the target facing.
             transform.position = currentLocation;
           
            // t = deltaTime * rotationSpeed turns only part of the way each frame, e.g. 0.016 s *
            // 3 = 0.048 of the remaining angle when walking.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(transform.position - previousLocation), Time.deltaTime * rotationSpeed);
        }

        //Right + up
        else if(Input.GetKey(upbutton) && Input.GetKey(rightbutton)){
            walk = true;
            //Animation
            animator.Play(animName);

             currentLocation.z += speed * Time.deltaTime;
            
             currentLocation.x += speed * Time.deltaTime;

             transform.position = currentLocation;

             transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(transform.position - previousLocation), Time.deltaTime * rotationSpeed); 
        }

        //Left + Down
        else if(Input.GetKey(downbutton) && Input.GetKey(leftbutton)){
            walk = true;
            //Animation
            animator.Play(animName);

            currentLocation.x -= speed * Time.deltaTime;

            currentLocation.z -= speed * Time.deltaTime;

             transform.position = currentLocation;

           transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(transform.position - previousLocation), Time.deltaTime * rotationSpeed);
        }

        //Right + Down.
        else if(Input.GetKey(downbutton) && Input.GetKey(rightbutton)){
            walk = true;
            //Animation
            animator.Play(animName);

             currentLocation.z -= speed * Time.deltaTime;

             currentLocation.x += speed * Time.deltaTime;

             transform.position = currentLocation;

              transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(transform.position - previousLocation), Time.deltaTime * rotationSpeed); 
        }

        //BASIC FOUR
        //Up
        else if ( Input.GetKey( upbutton ) )
        {
            walk = true;
            //Animation
            animator.Play(animName);

            currentLocation.z += speed * Time.deltaTime;

             transform.position = currentLocation;

            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(transform.position - previousLocation), Time.deltaTime * rotationSpeed);
            
        }

        //Left
        else if(Input.GetKey(leftbutton)){
            walk = true;
            //Animation
            animator.Play(animName);

             currentLocation.x -= speed * Time.deltaTime;

             transform.position = currentLocation;

            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(transform.position - previousLocation), Time.deltaTime * rotationSpeed);
        }

        //Down
        else if(Input.GetKey(downbutton)){
            walk = true;
            //Animation
            animator.Play(animName);

            currentLocation.z -= speed * Time.deltaTime;

             transform.position = currentLocation;

           transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(transform.position - previousLocation), Time.deltaTime * rotationSpeed);
        }

        //Right
        else if(Input.GetKey(rightbutton)){
            walk = true;
            //Animation
            animator.Play(animName);

            currentLocation.x += speed * Time.deltaTime;

             transform.position = currentLocation;

            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(transform.position - previousLocation), Time.deltaTime * rotationSpeed);
        }
        else if(!Input.GetKey(upbutton) && !Input.GetKey(downbutton) && !Input.GetKey(leftbutton) && !Input.GetKey(rightbutton)){
            // Reached when no direction key is held; the idle trigger is set again on every such
            // frame.
            walk = false;
           animator.SetTrigger("DoggoIdle");
        }
        
        if(Input.GetKeyDown(jumpbutton))
        {
           Jump();
           // The trigger is set even when CanJump fails and no force is applied.
           animator.SetTrigger("jumpAnim");
        }
        if(Input.GetKeyDown(baseAttackBtn)){
            Poop();
        }
        if(Input.GetKeyDown(strongAttackBtn)){
            animator.Play("DogIHeadBark");
            Bark();
            // Spends spook so one zone comes from each Barker contact; OnTriggerStay sets it again
            // on the next physics step while the dog stays inside.
            if(spook){
                GameObject aux = Instantiate(BarkZone, spawnBZ.transform.position, Quaternion.identity);
                // The zone lives about 0.1 s; the coroutine runs on this component, so
                // deactivating or destroying the dog first stops it and leaves the zone in place.
                StartCoroutine(ExecuteAfterTime(0.1f, aux));
                spook = false;
            }
        }
        // Toggles on the press frame only; the new speed applies next Update, since this frame's
        // speed was already chosen above.
        if(Input.GetKeyDown(runbutton)){
            if(!running)
                running = true;
            else
                running = false;
        }
    }
    IEnumerator ExecuteAfterTime(float time, GameObject zone)
    {
        yield return new WaitForSeconds(time);

        Destroy(zone);
    }

    /// <summary>
    /// Spawns a copy of the poop prefab at the pooped marker's position with no rotation.
    /// </summary>
    void Poop()
    {
        Instantiate(poop, pooped.transform.position, Quaternion.identity);
    }

    void Bark()
    {
        // Integer Random.Range excludes the upper bound, so (1, 4) returns 1, 2 or 3 and every
        // case is reachable.
        switch (Random.Range(1, 4))
        {
            case 1:
                bark.clip = bark1;
                break;
            case 2:
                bark.clip = bark2;
                break;
            case 3:
                bark.clip = bark3;
                break;

        }
        // Play is called only when the source is idle, so a press during a bark does not restart
        // it.
        if (!bark.isPlaying)
        {
            bark.Play();
        }
    }
    void Jump()
    {
        if(CanJump())
        {
            // VelocityChange adds jumpStrength straight to velocity regardless of mass, e.g. 6
            // units per second upward when walking.
            GetComponent<Rigidbody>().AddForce(jumpStrength * transform.up, ForceMode.VelocityChange);
        }
    }
    /// <summary>
    /// Runs every physics step while inside any trigger; only a Barker tag sets spook, and leaving
    /// the trigger does not clear it.
    /// </summary>
    void OnTriggerStay(Collider coll)
    {
         if(coll.tag == "Barker"){
             spook = true;
         }
    }
    public bool CanJump()
    {
       Ray ray = new Ray(transform.position, transform.up * -1);
       // The ray reaches localScale.y + 0.2 below the pivot, so with a y scale of 1 ground within
       // 1.2 units counts, and the reach grows with the y scale.
       if(Physics.Raycast(ray, transform.localScale.y + 0.2f))
       {
           //listen we can see the ground.
           return true;
       }
       return false;
    }
    
}
