/*
 * Sets the attached RectTransform's anchors to Screen.safeArea once at Start, so the panel fills
 * only the safe region.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SetPanelBounds : MonoBehaviour {
	private RectTransform panel;

	public static Rect GetSafeArea() {
		return new Rect(Screen.safeArea.x, Screen.safeArea.y,
			Screen.safeArea.width, Screen.safeArea.height);
	}

	void Start() {
		panel = GetComponent<RectTransform>();
		var safeArea = GetSafeArea();

		ApplySafeArea(safeArea);
	}

	/// <summary>
	/// Pixels become 0–1 anchor fractions; for example, safe y 102 and height 2202 on a 2436-high
	/// screen give anchors 0.042 to 0.946.
	/// </summary>
	void ApplySafeArea(Rect area) {
		var anchorMin = area.position;
		var anchorMax = area.position + area.size;
		anchorMin.x /= Screen.width;
		anchorMin.y /= Screen.height;
		anchorMax.x /= Screen.width;
		anchorMax.y /= Screen.height;
		panel.anchorMin = anchorMin;
		panel.anchorMax = anchorMax;
	}

	public static float GetSafeAreaX() {
		return GetSafeArea().x;
	}
	
}
