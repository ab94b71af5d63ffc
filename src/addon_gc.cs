/*
 * Periodically unloads unused assets, sooner once enough fish have been counted, and can record
 * memory profiles around each unload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class addon_gc : MonoBehaviour
{
    const float TIME_REFRESH_MAX = 900f;
    const float time_refresh_min = 300f;

    public GarlicMemoryLogger memoryLogger;

    [HideInInspector]
    public int fish_num;

    float time_now;
    float time_min;

    void Update()
    {
        // Both timers start at 0, so the first frame runs GC. After a reset, 25 counted fish bring
        // the next run at the 300-second minimum; otherwise it waits the full 900 seconds.
        if((time_min <= 0 && fish_num > 20) || (time_now <= 0 && time_min <= 0))
        {
            GC();
            time_now = TIME_REFRESH_MAX;
            time_min = time_refresh_min;
            fish_num = 0;
        }
        else
        {
            time_now -= Time.deltaTime;
            time_min -= Time.deltaTime;
        }
    }

    public void GC()
    {
        // With a logger, profile files are written before and after the unload, with one-second
        // waits between the steps; only the branch without a logger calls player.ins.Save.
        if(memoryLogger != null)
        {
            StartCoroutine(GCCoroutine());
        }
        else
        {
            player.ins.Save();
            Resources.UnloadUnusedAssets();
        }
    }

    private IEnumerator GCCoroutine()
    {
        
        memoryLogger.SaveTextureMemoryProfilerFile("texMemoryBeforeGC");
        memoryLogger.SaveUnityObjectProfilerFile("unityObjectMemoryBeforeGC");

        yield return new WaitForSeconds(1f);

        Resources.UnloadUnusedAssets();

        yield return new WaitForSeconds(1f);

        memoryLogger.SaveTextureMemoryProfilerFile("texMemoryAfterGC");
        memoryLogger.SaveUnityObjectProfilerFile("unityObjectMemoryAfterGC");

        yield break;
    }
}
