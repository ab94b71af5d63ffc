using UnityEngine;

/// <summary>
/// The world camera. Each game state has its own spot; Update eases the camera toward it unless a
/// shake has paused the easing.
/// </summary>
public class cam_game : MonoBehaviour
{
    public enum State
    {
        idle,
        start,
        fight_legend,
        fight_boss,
    }

    public Camera myCamera;

    public Vector3 pos_idle = new Vector3(0f, 2f, -10f);
    public Vector3 pos_start = new Vector3(0f, 4f, -16f);
    public Vector3 pos_fight_legend = new Vector3(0f, 3f, -14f);
    public Vector3 pos_fight_boss = new Vector3(0f, 3f, -13f);
    public float lerp_speed = 2f;

    private Vector3 pos_target;
    private bool isLerping = true;
    private int cullingMask_default;

    void Awake()
    {
        // Nothing moves until a state is set.
        pos_target = transform.localPosition;
        cullingMask_default = myCamera.cullingMask;
    }

    public void Set_State(State state)
    {
        switch (state)
        {
            case State.idle: pos_target = pos_idle; break;
            case State.start: pos_target = pos_start; break;
            case State.fight_legend: pos_target = pos_fight_legend; break;
            case State.fight_boss: pos_target = pos_fight_boss; break;
        }
    }

    void Update()
    {
        if (!isLerping) return;

        // Eases a share of the remaining gap each frame and snaps once it is closer than 0.001.
        Vector3 pos = Vector3.Lerp(transform.localPosition, pos_target, Time.deltaTime * lerp_speed);
        if ((pos - pos_target).sqrMagnitude < 0.000001f) pos = pos_target;
        transform.localPosition = pos;
    }

    /// <summary>
    /// Stops the easing so a position shake is not pulled back while it plays.
    /// </summary>
    public void pausePositionLerp()
    {
        isLerping = false;
    }

    /// <summary>
    /// Sent by iTween as "oncomplete" when the shake ends.
    /// </summary>
    public void restartPositionLerp()
    {
        isLerping = true;
    }

    public void Set_Visible(bool visible)
    {
        myCamera.cullingMask = visible ? cullingMask_default : 0;
    }
}
