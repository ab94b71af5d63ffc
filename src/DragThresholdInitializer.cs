/*
 * Converts a physical drag distance in centimetres into the EventSystem's pixel drag threshold
 * once at start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragThresholdInitializer : MonoBehaviour
{
    private const float inchToCm = 2.54f;
    public float dragThresholdCM = 0.3f;

    private void Start() {
        // For example, 0.3 cm at 254 dpi gives 0.3 * 254 / 2.54 = 30 pixels, and the cast
        // truncates any fraction.
        EventSystem.current.pixelDragThreshold = (int) (dragThresholdCM * Screen.dpi / inchToCm);
    }
}
