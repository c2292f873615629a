using UnityEngine;
 
using UnityEngine.SceneManagement;
 
/// <summary>
/// Menu button that loads the scene named "SampleScene" when its collider is clicked.
/// </summary>
public class play : MonoBehaviour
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
        SceneManager.LoadScene("SampleScene");
    }
}
