/*
 * Hooks the CRT effect into a camera: state is prepared before culling, then each rendered frame
 * is filtered from src into dest.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/CRT/Ultimate CRT (standalone)")]
public class StandaloneCRTEffect : BaseCRTEffect
{
    private void OnPreCull()
    {
        InternalPreRender();
    }

    private void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        ProcessEffect(src, dest);
    }
}
