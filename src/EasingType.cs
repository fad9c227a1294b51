/*
 * Names the easing curves that a camera cross-fade can follow.
 */
using UnityEngine;

public enum EasingType {
	none,
	easeIn,
	easeOut,
	easeInOut,
	easeInOutMild,
	cosineWaveSmooth
}
