/*
 * Describes one zombie wave: its message, the AI types with how many of each remain to spawn, its
 * spawn points and its music. The string-array constructor builds a wave from saved data. The
 * other constructor copies an existing wave so spawning can consume the copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Wave
{
    public string msg;
    public List<WaveAi> Ai;
    public List<Transform> spawnPoints;
    public AudioClip sound;
    /// <summary>
    /// Each string is JSON for an XmlWaveAi, whose prefab is loaded from Resources by name. Strings
    /// naming the same prefab are merged: counts 3 and 2 give one entry of 5. Only msg and Ai are
    /// set.
    /// </summary>
    public Wave(string msg, string[] ai)
    {
        this.msg = msg;
        List<WaveAi> w = new List<WaveAi>();
        
        foreach (var a in ai)
        {
            bool hit = false;
            foreach (var waveAi in w)
            {
                if (waveAi.prefab == Resources.Load<GameObject>(JsonUtility.FromJson<XmlWaveAi>(a).prefab))
                {
                    waveAi.numberToSpawn += JsonUtility.FromJson<XmlWaveAi>(a).numberToSpawn;
                    hit = true;
                    break;
                }
            }
            if(!hit)
                w.Add(new WaveAi(Resources.Load<GameObject>(JsonUtility.FromJson<XmlWaveAi>(a).prefab), JsonUtility.FromJson<XmlWaveAi>(a).numberToSpawn));
        }
        Ai = w;
    }

    public Wave(string msg, List<WaveAi> wa, AudioClip s, List<Transform> spawns)
    {
        List<WaveAi> w = new List<WaveAi>();
        // Each entry is rebuilt by reloading its prefab by name from Resources, so decrementing
        // counts on the copy leaves the source unchanged. The spawn list is kept as passed.
        foreach (var a in wa)
        {
            w.Add(new WaveAi((GameObject)Resources.Load(a.prefab.name), a.numberToSpawn));
        }

        sound = s;
        spawnPoints = spawns;
        Ai = w;
        this.msg = msg;
    }
}

/// <summary>
/// One AI type in a wave and how many of it are still to spawn.
/// </summary>
[Serializable]
public class WaveAi
{
    public GameObject prefab;
    public int numberToSpawn;
    public WaveAi(GameObject prefab, int numberToSpawn)
    {
        this.prefab = prefab;
        this.numberToSpawn = numberToSpawn;
    }
}
