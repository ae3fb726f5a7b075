/*
 * Runs the survival game mode over Photon. After a countdown measured from lastTimeWaveEnded,
 * Update spawns AI from the wave at the front of zombieWaves while fewer than maxAi are alive,
 * drops each finished wave and moves everyone on through buffered RPCs. The master client starts
 * and restarts the countdown (init, SetCurrentWave) and rescales maxAi at each wave start, while
 * every client shows the countdown, wave and remaining-AI text. Elapsed time is the rounded
 * difference of PhotonNetwork.time values. BackUpListZombie keeps copies of the inspector waves so
 * Reset can rebuild the list after spawning has consumed it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerWaveManager : Photon.PunBehaviour
{
    /// <summary>
    /// Cap on AI alive at once. SetMaxAi sets it on every client. At each wave start the master
    /// recomputes it as ConnectMenu.instance.maxAi times the room's player count, clamped to
    /// maxAILimit: 6 per player with 5 players gives 30, clamped to 25.
    /// </summary>
    private int maxAi = 1;
    public List<Transform> waveSpawnPoints;
    public AudioClip WaveMultiplayerWinSound;
    public static MultiplayerWaveManager instance;
    public int timeBetweenWaves;
    public Text timeBetweenWavesCountdownText;
    public Text waveMessagePopupText;

    /// <summary>
    /// AI objects instantiated by this manager; Update compares their count with maxAi and adds it
    /// to the remaining total.
    /// </summary>
    public List<GameObject> aiAlive;

    /// <summary>
    /// Index 0 is the wave being spawned; finished waves are removed from the front, so the count
    /// shrinks as play advances.
    /// </summary>
    public List<Wave> zombieWaves;
    public AudioClip startWaveSound;
    public AudioClip endWaveSound;
    private int aiSpawned = 0;

    /// <summary>
    /// Rounded Photon time at which the current countdown began, set by init and SetCurrentWave.
    /// </summary>
    [HideInInspector]
    public double lastTimeWaveEnded;
    /// <summary>
    /// Copies of the inspector waves with their original spawn lists, taken in Awake before those
    /// lists are replaced.
    /// </summary>
    public List<Wave> BackUpListZombie = new List<Wave>();
    public int maxAILimit = 25;
    void Awake()
    {
        instance = this;
        // Buffered via the server so players who join later also receive the master's AI cap.
        if (PhotonNetwork.room != null && PhotonNetwork.isMasterClient)
        {
            photonView.RPC("SetMaxAi", PhotonTargets.AllBufferedViaServer, ConnectMenu.instance.maxAi);
        }
        // Outside a room, or in any mode other than Survival, the manager disables itself and
        // skips setup.
        if (PhotonNetwork.room == null || PhotonNetwork.room.customProperties["GameMode"].ToString() != "Survival")
        {
            enabled = false;
            return;
        }
        // Each backup gets its own spawn list because the next loop clears the wave's list in
        // place.
        foreach (var item in zombieWaves)
        {

            List<Transform> t = new List<Transform>();
            foreach (var a in item.spawnPoints)
            {
                t.Add(a);
            }
            BackUpListZombie.Add(new Wave(item.msg, item.Ai, item.sound, t));
        }
        // Every wave then spawns from the shared waveSpawnPoints.
        foreach (var item in zombieWaves)
        {
            item.spawnPoints.Clear();
            foreach (var a in waveSpawnPoints)
            {
                item.spawnPoints.Add(a);
            }
        }
        StartCoroutine(Awake2());

    }
    /// <summary>
    /// Also mirrors the value into ConnectMenu, whose maxAi the master multiplies by the player
    /// count at each wave start.
    /// </summary>
    [PunRPC]
    public void SetMaxAi(int max)
    {
        maxAi = max;
        ConnectMenu.instance.maxAi = max;
    }
    /// <summary>
    /// Polls once a second until the rounded PhotonNetwork.time is no longer 0, then rechecks the
    /// mode. Only the master sends init, buffered so later joiners get the same start time.
    /// </summary>
    IEnumerator Awake2()
    {
        while (Math.Round(PhotonNetwork.time) == 0)
        {
            yield return new WaitForSeconds(1);
        }
        if (PhotonNetwork.room.customProperties["GameMode"].ToString() != "Survival")
        {
            enabled = false;
            yield break;
        }
        GameResources.instance.CursorLocked = false;
        if (PhotonNetwork.isMasterClient)
        {
            gameObject.GetPhotonView().RPC("init", PhotonTargets.AllBuffered, Math.Round(PhotonNetwork.time));
        }
    }

    /// <summary>
    /// Rebuilds zombieWaves from the backup. The Wave constructor makes fresh WaveAi entries and
    /// each wave gets a copied spawn list, so spawning never drains the backup. The init RPC then
    /// restarts the countdown at wave 1 on all clients.
    /// </summary>
    public void Reset()
    {
        zombieWaves.Clear();
        foreach (Wave wave in BackUpListZombie)
        {

            List<Transform> t = new List<Transform>();
            foreach (var a in wave.spawnPoints)
            {
                t.Add(a);
            }
            zombieWaves.Add(new Wave(wave.msg, wave.Ai, wave.sound, t));
        }
        aiSpawned = 0;
        gameObject.GetPhotonView().RPC("init", PhotonTargets.AllBuffered, Math.Round(PhotonNetwork.time));
    }

    [PunRPC]
    void init(double t)
    {
        currentWave = 1;
        lastTimeWaveEnded = t;
    }

    /// <summary>
    /// Spawns the local player on team_1 only if they have no player object, then notifies
    /// RoomMultiplayerMenu's object through SendMessage, which tolerates a missing receiver.
    /// </summary>
    [PunRPC]
    void Respawn()
    {
        if (RoomMultiplayerMenu.instance.Player == null)
        {
            RoomMultiplayerMenu.instance.SpawnPlayer(RoomMultiplayerMenu.instance.team_1.teamName);
            RoomMultiplayerMenu.instance.gameObject.SendMessage("PlayerJoinedTeam",
                RoomMultiplayerMenu.instance.team_1.teamName, SendMessageOptions.DontRequireReceiver);
        }
    }

    [PunRPC]
    void SetCurrentWave(int i, double time)
    {
        currentWave = i;
        lastTimeWaveEnded = time;
    }

    /// <summary>
    /// Disabling the component stops Update, so no further waves are spawned or shown on this
    /// client.
    /// </summary>
    [PunRPC]
    void GameOver()
    {
        GetComponent<AudioSource>().Stop();
        Audio.instance.PlaySound(WaveMultiplayerWinSound, 1, transform.position);
        IngameInterface.instance.WinScreen.SetActive(true);
        IngameInterface.instance.WinText.text = "Your Team Won!";
        Authentication.instance.MyAccount.gamesWon++;
        enabled = false;
    }

    /// <summary>
    /// Remaining-AI count last broadcast through SetAiRemaining; Update displays this value rather
    /// than a local sum.
    /// </summary>
    private int aiRemaining;

    [PunRPC]
    void SetAiRemaining(int i)
    {
        aiRemaining = i;
    }

    [PunRPC]
    void AiSpawned(int id)
    {
        WaveZombieSpectatorManager.instance.ZombieSpawned(id);
    }

    /// <summary>
    /// The master reads index 0 for the current wave, while other clients read currentWave − 1. The
    /// count check skips the music when that index is past the end.
    /// </summary>
    [PunRPC]
    void WaveStarted(int i)
    {
        int wave = PhotonNetwork.isMasterClient ? 0 : currentWave - 1;
        if (zombieWaves.Count > wave)
        {
            GetComponent<AudioSource>().clip = zombieWaves[wave].sound;
            GetComponent<AudioSource>().Play();
        }
    }

    public Text currentWaveText;
    public Text aiRemainingText;
    public Text survivorsAliveText;
    public Text spectatorsText;
    public Text killsText;

    /// <summary>
    /// The start sound fires while the rounded elapsed time equals timeBetweenWaves, which spans
    /// many frames. This flag limits it to one play and is cleared once elapsed time passes that
    /// value.
    /// </summary>
    private bool firedOnce;
    private float t;
    public GameObject popup;

    private int currentWave = 1;
    /// <summary>
    /// Each frame runs in this order: survivor and kill text, then the sync and mode check, then
    /// the countdown, wave-start or post-start phase, then the spawn block, then the wave and
    /// remaining text.
    /// </summary>
    void Update()
    {
        survivorsAliveText.text = "Survivors alive: " + WaveHumanSpectatorManager.instance.players.Count;
        killsText.text = "Kills: " + PhotonNetwork.player.customProperties["Kills"];
        if (Math.Round(PhotonNetwork.time) == 0 || (string) PhotonNetwork.room.customProperties["GameMode"] != "Survival")
        {
            return;
        }

        // Countdown phase. With timeBetweenWaves 10 and 3.4 s elapsed, the rounded 3 shows "begins
        // in 7 seconds".
        if (Math.Round(PhotonNetwork.time - lastTimeWaveEnded) < timeBetweenWaves)
        {

            timeBetweenWavesCountdownText.gameObject.SetActive(true);
            timeBetweenWavesCountdownText.text = "The next wave begins in " +
                                                 (timeBetweenWaves - Math.Round(PhotonNetwork.time - lastTimeWaveEnded))
                                                 + " seconds.";

            // The master returns here, so it spawns nothing during the countdown.
            if (PhotonNetwork.isMasterClient)
            {
                // The total is the current number plus the waves left after the current one: wave
                // 2 with 3 waves in the list shows 2/4.
                currentWaveText.text = "Wave#: " + currentWave + "/" + (currentWave + zombieWaves.Count - 1);
                return;
            }
        }


        // START THE WAVE!
        else if (Math.Round(PhotonNetwork.time - lastTimeWaveEnded) == timeBetweenWaves)
        {
            // At the start of the first wave, the master respawns every client that has no player
            // object.
            if (currentWave == 1 && PhotonNetwork.isMasterClient)
            {
                gameObject.GetPhotonView().RPC("Respawn", PhotonTargets.All, null);
            }
            timeBetweenWavesCountdownText.gameObject.SetActive(false);
            currentWaveText.text = "Wave#: " + currentWave + "/" + (currentWave + zombieWaves.Count - 1);
            waveMessagePopupText.gameObject.SetActive(true);
            // The master reads index 0 and other clients read currentWave − 1, as in WaveStarted.
            if (PhotonNetwork.isMasterClient)
            {
                waveMessagePopupText.text = zombieWaves[0].msg;
             
            }
            else
            {
                waveMessagePopupText.text = zombieWaves[currentWave - 1].msg;
            }

            // Hides the wave message after 2 real-time seconds.
            StartCoroutine(
                WaitForSecondsRealtime(2,
                    () => { HideWavePopupMessage(); }
                )
            );
            if (PhotonNetwork.isMasterClient)
            {
                gameObject.GetPhotonView().RPC("WaveStarted", PhotonTargets.AllBufferedViaServer, currentWave);
                maxAi = ConnectMenu.instance.maxAi * PhotonNetwork.room.playerCount;
                if(maxAi > maxAILimit)
                    maxAi = maxAILimit;
            }

            if (!firedOnce)
            {
                Audio.instance.PlaySound(startWaveSound, 1, transform.position);
                firedOnce = true;
            }

        }

        else if (Math.Round(PhotonNetwork.time - lastTimeWaveEnded) > timeBetweenWaves)
        {
            firedOnce = false;
        }

        // Spawn and wave-end block, entered only while fewer AI are alive than maxAi.
        if (aiAlive.Count != maxAi &&
            maxAi > aiAlive.Count)
        {
            // Remaining AI is what the front wave still has to spawn plus what is alive: entries
            // of 4 and 2 with 3 alive give 9. It is broadcast only when it changes, not every
            // frame.
            int aiLeftInWave = 0;
            foreach (var t in zombieWaves[0].Ai)
            {
                aiLeftInWave += t.numberToSpawn;
            }
            if ((aiLeftInWave + aiAlive.Count) != aiRemaining)
            {
                aiRemainingText.text = "Ai remaining: " + (aiLeftInWave + aiAlive.Count);
                gameObject.GetPhotonView().RPC("SetAiRemaining", PhotonTargets.AllBuffered, (aiLeftInWave + aiAlive.Count));
            }

            // A wave is over when it has no AI entries left and none are alive. The front wave is
            // dropped. If no waves remain, everyone gets GameOver; otherwise the next wave number
            // and the current time restart the countdown and players are respawned.
            if (zombieWaves[0].Ai.Count + aiAlive.Count == 0)
            {
                
                zombieWaves.RemoveAt(0);
                if (zombieWaves.Count == 0)
                {
                    gameObject.GetPhotonView().RPC("GameOver", PhotonTargets.AllBuffered, null);
                    return;
                }
                    
                gameObject.GetPhotonView()
                    .RPC("SetCurrentWave", PhotonTargets.AllBuffered, currentWave + 1, Math.Round(PhotonNetwork.time));
                gameObject.GetPhotonView().RPC("Respawn", PhotonTargets.AllViaServer, null);
                Audio.instance.PlaySound(startWaveSound, 1, transform.position);
            }
            else if (zombieWaves[0].Ai.Count != 0)
            {
                // Each spawn removes its point from the list, so the list is refilled from
                // waveSpawnPoints once every point has been used.
                if (zombieWaves[0].spawnPoints.Count == 0)
                {
                    foreach (var spawn in waveSpawnPoints)
                    {
                        zombieWaves[0].spawnPoints.Add(spawn);
                    }
                }

                int randSpawn = UnityEngine.Random.Range(0, zombieWaves[0].spawnPoints.Count);
                // The AI type is picked with a System.Random seeded from the current millisecond.
                int randAi = new System.Random(DateTime.Now.Millisecond).Next(0, zombieWaves[0].Ai.Count);
                GameObject ai = PhotonNetwork.Instantiate(zombieWaves[0].Ai[randAi].prefab.name,
                    zombieWaves[0].spawnPoints[randSpawn].position, Quaternion.identity, 0);
                aiAlive.Add(ai);
                aiSpawned++;
                // An entry whose count reaches 0 is removed, so Ai.Count reaches 0 once the whole
                // wave has spawned.
                zombieWaves[0].Ai[randAi].numberToSpawn--;
                zombieWaves[0].spawnPoints.RemoveAt(randSpawn);

                if (zombieWaves[0].Ai[randAi].numberToSpawn == 0)
                {
                    zombieWaves[0].Ai.RemoveAt(randAi);
                }


                // Buffered with the view id so every client, later joiners included, adds the AI
                // to WaveZombieSpectatorManager.
                gameObject.GetPhotonView().RPC("AiSpawned", PhotonTargets.AllBuffered, ai.GetPhotonView().viewID);
            }
        }

        aiRemainingText.text = "Ai remaining: " + aiRemaining;
        currentWaveText.text = "Wave#: " + currentWave + "/" + (currentWave + zombieWaves.Count - 1);
    }

    /// <summary>
    /// A new master whose survivor count is other than 1 drops the currentWave − 1 finished waves
    /// from the front, so index 0 is the current wave as the master logic expects. It then restarts
    /// the countdown for the same wave.
    /// </summary>
    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        if (WaveHumanSpectatorManager.instance &&
            WaveHumanSpectatorManager.instance.players.Count - 1 != 0
            && PhotonNetwork.isMasterClient)
        {

            for (int i = 0; i < currentWave - 1; i++)
            {
                zombieWaves.RemoveAt(0);
            }

            gameObject.GetPhotonView()
                .RPC("SetCurrentWave", PhotonTargets.AllBuffered, currentWave, Math.Round(PhotonNetwork.time));
          
        }
    }

    void HideWavePopupMessage()
    {
        waveMessagePopupText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits in whole real-time seconds, unaffected by Time.timeScale, then runs callback. A
    /// fractional value rounds up, so 2.5 waits 3 seconds.
    /// </summary>
    public static IEnumerator WaitForSecondsRealtime(float seconds, Action callback)
    {
        int i = 0;
        while (i < seconds)
        {
            yield return new WaitForSecondsRealtime(1);
            i++;
        }

        callback();
    }
}
