/*
 * Logs a fixed debug message from each of its two button handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Test : MonoBehaviour
{
    Button but;

    public void OnClick()
    {
        Debug.Log("Clicked!!");
    }

    public void OnPressing()
    {
        Debug.Log("Pressed!!");
    }

}
