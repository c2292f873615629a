using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Menu button that quits the application when clicked; this has no effect inside the editor.
/// </summary>
public class exit : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void OnMouseDown()
     {
         Application.Quit();
       
     }
}
