/*
 * Shows a popup whose label holds the labelDesc lines, joined with newlines and passed through
 * ArabicFixer.Fix, and whose background comes from the YesNoPopUp texture; Hide deactivates it.
 */
using UnityEngine;
using ArabicSupport;

public class NameInputPanel : MonoBehaviour
{
    public UITexture texture;
    public UILabel label;
    public string[] labelDesc;

    public void Show()
    {
        this.label.text = string.Empty;
        for (int i = 0; i < this.labelDesc.Length; i++)
        {
            // Every entry gets a trailing newline, the last one included, so an empty array leaves
            // the label empty.
            this.label.text += this.labelDesc[i] + "\n";
        }
        this.label.text = ArabicFixer.Fix(this.label.text);
        MainGameController.Instance.gameObject.GetComponent<DefenderTextureManager>().SetTextures();
        this.texture.mainTexture = ALternateUVTextures.GetRelatedTexture(HelperClasses.BackTypes.YesNoPopUp);
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
