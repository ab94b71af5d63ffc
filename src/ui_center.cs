/*
 * Holds the charge, pin and sonar widgets of the center panel so other code can reach them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_center : MonoBehaviour
{
	public ui_center_charge charge;
	public ui_center_pin pin;
	public ui_center_sonar sonar;
}
