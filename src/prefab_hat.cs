/*
 * Shows either the front or the back object of a hat, keeping exactly one of the two active after
 * each Refresh_Side call.
 */
using UnityEngine;

public class prefab_hat : MonoBehaviour
{
    public GameObject front;
    public GameObject back;

    public void Refresh_Side( bool isFront )
    {
        front.SetActive( isFront );
        back.SetActive( !isFront );
    }
}
