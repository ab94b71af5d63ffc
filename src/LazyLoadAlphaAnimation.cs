/*
 * Fades a CanvasGroup from transparent up to a target alpha, then removes itself. Attatch_Script
 * adds the component and calls init before Start runs, so canvas is already set when Start zeroes
 * the alpha.
 */
using UnityEngine;

public class LazyLoadAlphaAnimation : MonoBehaviour {

    float animate_time_count = 0;
    float animate_time = 0.3f;
    float target_y;
    float target_alpha;
    CanvasGroup canvas;

    void Start () {
        canvas.alpha = 0;
    }
	
    void OnDisable()
    {
        // Disabling mid-fade snaps straight to the target, so the group never stays part-faded.
        canvas.alpha = target_alpha;
        Destroy(this);
    }

	void Update () {

        // Example: after 0.15 of 0.3 seconds, time is 0.5 and alpha is half the target; the count
        // grows only after this, so the first frame shows 0.
        float time = animate_time_count / animate_time;
        float alpha = Mathf.Lerp(0, target_alpha, time);
        canvas.alpha = alpha;

        if (time >= 1)
        {
            canvas.alpha = target_alpha;
            DestroyImmediate(this);
        }
        animate_time_count += Time.deltaTime;
    }

    void init(CanvasGroup canvas, float target_alpha)
    {
        this.target_alpha = target_alpha;
        this.canvas = canvas;
    }

    public static void Attatch_Script(CanvasGroup canvas, float target_alpha)
    {
        canvas.gameObject.AddComponent<LazyLoadAlphaAnimation>().init(canvas, target_alpha);
    }
}
