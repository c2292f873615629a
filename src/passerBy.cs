/*
 * Walks a passer-by forward along its own facing at 0.4 of baseSpeed while walk is set, and reacts
 * to triggers: a Destroyer removes it and each Barker entry raises baseSpeed by half.
 */
using UnityEngine;

public class passerBy : MonoBehaviour
{
    
    private string animName="walkAnim";

    public float time = 15.0f;
    
    public float baseSpeed = 10.0f;

    public Rigidbody person;

    public bool run = false;
    public bool walk = true;

    private float moveSpeed;

    private Vector3 currentLocation;

    private Vector3 step = new Vector3(1,0,0);

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(walk){
            moveSpeed = baseSpeed*0.4f;
            animName = "Walk";
        }
        else{
            moveSpeed = 0f;
            animName = "Ring";
        }
        transform.position += transform.forward * Time.deltaTime * moveSpeed;
    }
     void OnTriggerEnter(Collider coll)
    {
         if(coll.tag == "RingBox"){
             
         }
         if(coll.tag == "Destroyer"){
             Destroy(this.gameObject);
         }
         //If barker they move faster
         if(coll.tag == "Barker"){
             // Compounds on each entry: 10 becomes 15, then 22.5, and walking speed follows as 6,
             // then 9, on the next Update.
             baseSpeed*=1.5f;
         }
    }
}
