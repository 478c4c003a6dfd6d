using UnityEngine;

/// <summary>
/// Stands in for the base class of the CRT image-effect asset that CRTEffect and
/// StandaloneCRTEffect derive from. The asset's shader is not part of the project, so the effect
/// hands the camera image on unchanged.
/// </summary>
public class BaseCRTEffect : MonoBehaviour
{
	protected void InternalPreRender()
	{
	}

	protected void ProcessEffect(RenderTexture inSrc, RenderTexture inDest)
	{
		Graphics.Blit(inSrc, inDest);
	}
}
