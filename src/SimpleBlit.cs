/*
 * Image-effect hook that copies the camera image to the destination through TransitionMaterial
 * when one is set, and unchanged otherwise. It runs in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SimpleBlit : MonoBehaviour
{
    public Material TransitionMaterial;

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        Debug.Log("YO");
            if (TransitionMaterial != null)
            {
                Graphics.Blit(src, dst, TransitionMaterial);
            
            }
            else Graphics.Blit(src, dst);
    }
}
