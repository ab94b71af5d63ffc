using UnityEngine;

public class ui_screensaver_text_mover : MonoBehaviour {

    RectTransform rt;
    Vector3 initial_position;

    // Use this for initialization
    void Start () {
        rt = GetComponent<RectTransform>();
        initial_position = rt.anchoredPosition;
    }
	
	// Update is called once per frame
	void Update () {
        // Bobs up to 100 units above and below the start with a period of about 6.28 seconds.
        rt.anchoredPosition = new Vector2(initial_position.x, initial_position.y + Mathf.Sin(Time.time) * 100);
	}
}
