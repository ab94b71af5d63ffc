/*
 * Holds a Text and an Image, and a private Refresh sets both.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_ImgTextPair : MonoBehaviour {
	public Text text;
	public Image img;

	void Refresh(Sprite img, string text) {
		this.text.text = text;
		this.img.sprite = img;
	}
}
