/*
 * Holds one public integer, Level, for other components to read.
 */
using UnityEngine;

public class LevelRequirement : MonoBehaviour
{
	public int Level;
}
