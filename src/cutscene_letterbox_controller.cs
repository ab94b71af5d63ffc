using UnityEngine;

/// <summary>
/// One letterbox bar. It starts hidden and grows out of its pivot edge to full height when shown,
/// shrinking back when hidden.
/// </summary>
public class cutscene_letterbox_controller : MonoBehaviour {

    private float scaleFrom;
    private float scaleTo;
    private float spawnTime;
    private float spawnTimeCount;
    private bool isMoving = false;

    void Awake() {
        setScaleY(0f);
    }

    public void showLetterbox(float spawnTime) {
        startMove(1f, spawnTime);
    }

    public void hideLetterbox(float spawnTime) {
        startMove(0f, spawnTime);
    }

    /// <summary>
    /// Starts from the current height, so reversing halfway does not jump.
    /// </summary>
    void startMove(float target, float spawnTime) {
        scaleFrom = transform.localScale.y;
        scaleTo = target;
        this.spawnTime = spawnTime;
        spawnTimeCount = 0;
        isMoving = true;
    }

    void Update() {
        if (isMoving) {
            spawnTimeCount += Time.deltaTime;
            float t = spawnTime > 0 ? Mathf.Clamp01(spawnTimeCount / spawnTime) : 1f;
            setScaleY(Mathf.Lerp(scaleFrom, scaleTo, t));

            if (t >= 1f) {
                isMoving = false;
            }
        }
    }

    void setScaleY(float y) {
        Vector3 scale = transform.localScale;
        scale.y = y;
        transform.localScale = scale;
    }
}
