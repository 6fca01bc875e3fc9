/*
 * Hides the loading sprite at start and quits the application whenever Escape is pressed.
 */
using UnityEngine;

public class ApplicationExit : MonoBehaviour
{
    public UISprite loading;

    void Start()
    {
        loading.enabled = false;
        loading.gameObject.SetActive(false);
    }

	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}	
	}
}
