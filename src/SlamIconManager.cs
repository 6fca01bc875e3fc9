/*
 * Exposes the fill amount of the first child UIFilledSprite as CurrentValue. When the lookup or
 * access throws, reads return 0 and writes are dropped. The owning slam row sets index and copies
 * and clears handicap.
 */
using UnityEngine;

public class SlamIconManager : MonoBehaviour {
    public float CurrentValue
    {
        get
        {
            try
            {
                return GetComponentInChildren<UIFilledSprite>().fillAmount;
            }
            catch
            {
                return 0;
            }
        }
        set
        {
            try
            {
                GetComponentInChildren<UIFilledSprite>().fillAmount = value;
            }
            catch
            {
 
            }
        }
    }

    [HideInInspector]
    public int index;
    [HideInInspector]
    public float handicap;
}
