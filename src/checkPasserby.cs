using UnityEngine;

public class checkPasserby : MonoBehaviour
{

     public launcherLook launcher;
    public passerBy p;
    public movement doggo;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Launches only when a collider with the same tag as p enters while the dog is in the spook
    /// state.
    /// </summary>
    void OnTriggerEnter(Collider c)
    {
        if(c.tag == p.tag){
            if(doggo.spook){
                launcher.launch();
            }
        }
    }
}
