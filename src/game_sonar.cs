/*
 * Periodic sonar pulse. While the player is loaded and sonar is switched on here and enabled in
 * player status, each pulse plays a sound if the setting allows it and raises Refresh_Sonar.
 */
using UnityEngine;

public class game_sonar : MonoBehaviour
{
    public static System.Action Refresh_Sonar;

    private bool _isActive = false;
    public float time_sonar = 4.0f;
    private float time_sonar_now;



    // Functions and Methods
    public bool isActive
    {
        get
        {
            return _isActive && player.ins.status.sonar_enabled;
        }
        set
        {
            _isActive = value;
        }
    }

    private void Awake()
    {
        // The first pulse comes after time_sonar seconds of active time; after each pulse the
        // timer restarts at a fixed 5 seconds.
        time_sonar_now = time_sonar;
    }

    private void Update()
    {
        if (!player.isLoaded)
            return;

        if (!isActive)
            return;

        if (time_sonar_now <= 0f)
        {
            if (addon.ins.setting.sound_sonar)
                sound.ins.Play_Sfx("sfx_sonar");

            if (Refresh_Sonar != null)
                Refresh_Sonar();

            time_sonar_now = 5f;
        }

        time_sonar_now -= Time.deltaTime;
    }




}
