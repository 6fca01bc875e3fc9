/*
 * Sets this object's MeshRenderer material to Blue when the game version is Esteghlal and to Red
 * for any other version, NotSet included, on Start and again on every enable.
 */
using UnityEngine;

public class ChangeGoalkeeperBackColor : MonoBehaviour {

    public Material Red, Blue;

	// Use this for initialization
    void Start()
    {
        if (MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
        {
            GetComponent<MeshRenderer>().material = Blue;
        }
        else
            GetComponent<MeshRenderer>().material = Red;
            
	}

    void OnEnable()
    {
        if (MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
        {
            GetComponent<MeshRenderer>().material = Blue;
        }
        else
            GetComponent<MeshRenderer>().material = Red;
    }
}
