using UnityEngine;

/// <summary>
/// Re-bakes the scene's reflection cubemap, for when the sky colours have changed enough.
/// </summary>
public class CubemapMng : MonoBehaviour {
    public ReflectionProbe probe;

    public void BakeCubemap() {
        probe.RenderProbe();
    }
}
