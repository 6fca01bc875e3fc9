/*
 * On Start, swaps this tk2d sprite to the blue best-score flag when the version is Esteghlal;
 * other versions keep the sprite they have.
 */
using UnityEngine;

public class FlagSelector: MonoBehaviour
{
    void Start()
    {
        if (MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
        {
            tk2dSprite sprite = gameObject.GetComponent<tk2dSprite>();
            sprite.SetSprite(sprite.GetSpriteIdByName("best-score-flag-blue"));
        }
    }
}
