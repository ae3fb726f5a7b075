/*
 * Two ammo display modes, one for the player and one for a vehicle.
 */
using UnityEngine;

public enum AmmoDisplayMode
{
	Player,
	Vehicle

}
