/*
 * Three camera modes: FPS, vehicle chase and helicopter chase.
 */
using UnityEngine;

public enum CameraMode {
	FPS,
	VehicleChase,
	HelicopterChase
}
