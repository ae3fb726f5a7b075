/*
 * Holds the state of a singleplayer session in a scene component reached through Save.Instance:
 * level, mode, loadout, ammo, player position and health, wave progress and match counters.
 * XmlSaveData mirrors these fields for XmlSerializer, mapping each to a named XML attribute. It
 * swaps types that need conversion, such as loadout to int[] and waves to a string. The component
 * removes itself once the singleplayer menu scene loads.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Save : MonoBehaviour
{
    public static Save Instance;

    public string levelName;
    public string spGameMode;
    public string enemyType;

    public DateTime saveTime;
    public double spanTime;

    public int maxAi;

    public int kills;

    /// <summary>
    /// Weapon objects here; XmlSaveData stores the loadout as int[].
    /// </summary>
    public List<Weapon> loadout;

    public int nadeCount;
    public int gunOneBullets;
    public int gunOneClips;
    public int gunTwoBullets;
    public int gunTwoClips;

    public Vector3 playerPos;
    public int playerHealth;

    public int upgradePoints;

    public int currentWave;
    /// <summary>
    /// Saved wave list as a container; XmlSaveData stores it as a single string.
    /// </summary>
    public XmlSaveWavesContainer waves;

    public int numberOfCollectibleObjectsToSpawn;
    public int remainingObjects;

    public int matchTimeInSeconds = 0;

    public int aiToKill = 0;
    public int killRemain = 0;

    /// <summary>
    /// Each new Save replaces Instance, so the most recently awakened one is used.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Destroy(this) removes only this component and leaves the GameObject. The check reads the
    /// active scene's name, not the level index passed in.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        if (SceneManager.GetActiveScene().name == "Singleplayer menu")
        {
            Destroy(this);
        }
    }
}

[Serializable]
public class XmlSaveData
{
    [XmlAttribute("Level name")]
    public string levelName;
    [XmlAttribute("Game mode")]
    public string spGameMode;
    [XmlAttribute("Enemy type")]
    public string enemyType;

    [XmlAttribute("Save time")]
    public DateTime saveTime;
    [XmlAttribute("Span time")]
    public double spanTime;

    [XmlAttribute("Max ai")]
    public int maxAi;

    [XmlAttribute("Kills")]
    public int kills;

    [XmlAttribute("Loadout")]
    public int[] loadout;

    [XmlAttribute("Nade count")]
    public int nadeCount;
    [XmlAttribute("Gun one bullets")]
    public int gunOneBullets;
    [XmlAttribute("Gun one clips")]
    public int gunOneClips;
    [XmlAttribute("Gun two bullets")]
    public int gunTwoBullets;
    [XmlAttribute("Gun two clips")]
    public int gunTwoClips;

    [XmlAttribute("Player pos")]
    public float[] pos;
    /// <summary>
    /// playerPos carries no XmlAttribute, so XmlSerializer writes it as a child element rather than
    /// as an attribute.
    /// </summary>
    public Vector3 playerPos;
    [XmlAttribute("Player health")]
    public int playerHealth;

    [XmlAttribute("Upgrade points")]
    public int upgradePoints;

    [XmlAttribute("Current wave")]
    public int currentWave;
    [XmlAttribute("Waves")]
    public string waves;

    [XmlAttribute("Number of collectible objects to spawn")]
    public int numberOfCollectibleObjectsToSpawn;
    [XmlAttribute("Remaining objects")]
    public int remainingObjects;

    [XmlAttribute("Match time in seconds")]
    public int matchTimeInSeconds;

    [XmlAttribute("Ai to kill")]
    public int aiToKill;

    [XmlAttribute("Kills remaining")]
    public int killRemain;

}
