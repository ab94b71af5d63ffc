/*
 * Map marker for the player's ship. Each frame it follows the ship position, draws a line to the
 * target place while the two differ, and shows the moving indicator while the ship moves. Sonar
 * pulses and UI refreshes update the sonar ring and the reach image.
 */
using UnityEngine;

public class map_player : MonoBehaviour
{
    private LineRenderer myLine;
    public GameObject obj_moving;
    /// <summary>
    /// Added to both line ends, so the drawn line sits 1000 units along x and -0.2 in z from the
    /// marker positions.
    /// </summary>
    private Vector3 offset = new Vector3(1000.0f, 0.0f, -0.2f);
    private Vector3 pos_player;
    private Vector3 pos_target;
    public Transform transform_sonar;
    public Animator animator;
    public UnityEngine.UI.Image img_reach;

    private void Awake()
    {
        myLine = GetComponent<LineRenderer>();

        game_sonar.Refresh_Sonar += Refresh_Sonar;
        Refresher.UI.AddListener(Refresh_UI);
    }

    private void Update()
    {
        pos_player = player.ins.ship.position;
        transform.localPosition = pos_player;

        if (player.ins.ship.place != null)
        {
            pos_target = player.ins.ship.place.position;
            if (pos_player != pos_target)
            {
                myLine.enabled = true;
                myLine.SetPosition(0, pos_player + offset);
                myLine.SetPosition(1, pos_target + offset);
            }
            else
                myLine.enabled = false;
        }
        else
            myLine.enabled = false;

        obj_moving.SetActive(player.ins.ship.moving);
    }

    private void Refresh_Sonar()
    {
        Refresh_UI();
        animator.SetTrigger("play");
    }

    private void Refresh_UI()
    {
        img_reach.gameObject.SetActive(game.ins.sonar.isActive);
        // Ring scale equals sonar_distance on every axis, so a distance of 3 gives (3, 3, 3).
        transform_sonar.localScale = Vector3.one * player.ins.status.sonar_distance;
    }


}
