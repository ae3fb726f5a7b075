/*
 * Singleton holding an inspector-set version number and popup; Awake registers the latest
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionChecker : MonoBehaviour {
    public static VersionChecker instance;
    public int currentVersion = 1;
    public GameObject popup;
    private void Awake()
    {
        instance = this;
    }
}
