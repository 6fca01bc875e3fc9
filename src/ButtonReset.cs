/*
 * Clicking resets saved stats, checks keys, then reloads player stats and parameters.
 */
using UnityEngine;

public class ButtonReset : MonoBehaviour {

    void OnClick()
    {
        SaveLoadManager.ResetStats();
        SaveLoadManager.CheckKeys();
        SaveLoadManager.LoadPlayerStats();
        SaveLoadManager.LoadPlayerParams();
    }
}
