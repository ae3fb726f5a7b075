/*
 * Serializable forms of saved waves. A container holds the XmlSaveWaves array, and each wave
 * stores its message and its AI entries as strings. Wave's string-array constructor parses those
 * strings as JSON XmlWaveAi values, each giving a prefab resource name and a count. The
 * parameterless constructors let serializers such as XmlSerializer create instances before filling
 * their fields.
 */
using System;

using UnityEngine;

[Serializable]
public class XmlSaveWavesContainer
{
    public XmlSaveWaves[] xsw;
    public XmlSaveWavesContainer() { }

    public XmlSaveWavesContainer(XmlSaveWaves[] xsw)
    {
        this.xsw = xsw;
    }
}

[Serializable]
public class XmlSaveWaves
{
    public string msg;
    public string[] Ai;

    public XmlSaveWaves()
    {

    }
    public XmlSaveWaves(string msg, string[] ai)
    {
        this.msg = msg;
        Ai = ai;
    }
}

[Serializable]
public class XmlWaveAi
{
    public string prefab;
    public int numberToSpawn;

    public XmlWaveAi()
    {

    }

    public XmlWaveAi(string prefab, int numberToSpawn)
    {
        this.prefab = prefab;
        this.numberToSpawn = numberToSpawn;
    }
}
