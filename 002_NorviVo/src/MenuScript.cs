/*
 * Loads the scene "OTC2" whatever level is passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuScript : MonoBehaviour
{
    
    public void LoadGame (int level)
	{
			SceneManager.LoadScene ("OTC2");
	
	}
   	
}
