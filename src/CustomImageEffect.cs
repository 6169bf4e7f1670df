using UnityEngine;

[ExecuteInEditMode()]
public class CustomImageEffect : MonoBehaviour
{

    public Material EffectMaterial;

    /// <summary>
    /// This also runs in the editor. While no material is assigned, the image is copied as it is.
    /// </summary>
    private void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        if (EffectMaterial != null)
            Graphics.Blit(src, dst, EffectMaterial);
        else
            Graphics.Blit(src, dst);
    }

}
