/*
 * Clicking the credits panel hides it by deactivating its own game object.
 */
using UnityEngine;

public class CreditsPanel : MonoBehaviour
{
    void OnClick()
    {
        this.gameObject.SetActive(false);
    }
}
