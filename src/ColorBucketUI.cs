using UnityEngine;
using System.Linq;

/// <summary>
/// Shows the splash overlay and hides its pieces one at a time.
/// </summary>
public class ColorBucketUI : MonoBehaviour {

    public int splashTexturesCount;

    public UITexture[] textures;

    void Start() {
        for (int i = 0; i < textures.Length; i++) {
            textures[i].mainTexture = ALternateUVTextures.ColorBucketTextures[i];
           
        }
    }

    public void hideOne() {
        // Returns early when everything is already hidden; otherwise the search loop below would
        // never end.
        if (textures.All((t) => !t.enabled)) {
            
            return;
        }
       
        // Random.Range with ints excludes the upper bound, so picks fall between 0 and
        // splashTexturesCount - 1. The loop keeps drawing until it finds a texture that is still
        // visible.
        int r = Random.Range(0, splashTexturesCount);
        while (!textures[r].enabled) {
         
            r = Random.Range(0, splashTexturesCount);
        }
        textures[r].enabled = false;
    }


    public void showAll() {
        foreach (UITexture t in textures) {
            t.enabled = true;
        }
    }
}
