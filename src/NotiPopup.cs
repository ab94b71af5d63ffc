/*
 * A one-button notice popup. Open shows the panel with its message and button text and stores a
 * callback, and OnClick_Yes runs that callback once and then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotiPopup : MonoBehaviour
{
    public GameObject panel;
    public Text text_info;
    public Text text_button;
    public System.Action result;

    private void Awake()
    {
        panel.SetActive(false);
    }

    public void Open(string text_info, string text_button, System.Action reseult)
    {
        panel.SetActive(true);

        result = reseult;
        this.text_info.text = text_info;
        this.text_button.text = text_button;
    }

    public void OnClick_Yes()
    {
        // With no stored callback the click does nothing and the panel stays open.
        if (result != null)
        {
            result();
            result = null;
            panel.SetActive(false);
        }
    }
}
