/*
 * Exposes this object's RectTransform through MarkerGroupRect, looking it up on first access and
 * caching it. RequireComponent ensures one exists.
 */
using UnityEngine;

[AddComponentMenu("MiniMap/Marker Group")]
[RequireComponent(typeof(RectTransform))]
public class MarkerGroup : MonoBehaviour {

	// instance
	private RectTransform _rectTransform;

	// get full size rect
	public RectTransform MarkerGroupRect {
		get {
			if (!_rectTransform) {
				_rectTransform = GetComponent<RectTransform>();
			}
			return _rectTransform;
		}
	}

}
