/*
 * Holds one player's stats in Account, whose public property setters store each new value in
 * PlayerPrefs under a fixed key, while the underscore fields hold the same values and can be
 * written without storing them. GenerateGuest builds a guest Account, picks its name from stored
 * prefs or from a random guest name, loads saved stats straight into the fields, and installs it
 * as Authentication.instance.MyAccount. ParseAccountData fills an Account from a
 * semicolon-separated login reply and keeps a server value only when it is not below the stored
 * local one. ParseRankingData fills a LeaderboardAccount from one semicolon-separated leaderboard
 * entry.
 */
using UnityEngine;

/// <summary>
/// Serializable so Unity can serialize it; fields and properties share the same PlayerPrefs keys
/// that GenerateGuest, ParseAccountData and Authentication read back.
/// </summary>
[System.Serializable]
public class Account
{
    /// <summary>
    /// Taken from field 1 of the login reply and sent with every push request to identify the
    /// account.
    /// </summary>
    public string token;
    public string username;
    /// <summary>
    /// Backing fields; writing them directly skips PlayerPrefs, which GenerateGuest uses to load
    /// values that are already stored without writing them again.
    /// </summary>
    public int _gamesPlayed;
    public int _gamesWon;
    public int _gamesLost;
    /// <summary>
    /// Starts at 1, so an account with no stored Level key reads as level 1.
    /// </summary>
    public int _level = 1;
    public float _experience;
    public int _kills;
    public int _deaths;
    public int _zombieKills;
    public int _botkills;
    /// <summary>
    /// When true, PushProgress and _GetPositionInRanking send nothing.
    /// </summary>
    public bool IsGuest;
    /// <summary>
    /// Set from the plain-integer reply of _GetPositionInRanking.
    /// </summary>
    public int PositionInRanking;
    public int gamesPlayed
    {
        get
        {
            return _gamesPlayed;
        }
        set
        {
            _gamesPlayed = value;
            PlayerPrefs.SetInt("GamesPlayed", _gamesPlayed);
        }
    }

    public int gamesWon
    {
        get
        {
            return _gamesWon;
        }
        set
        {
            _gamesWon = value;
            PlayerPrefs.SetInt("GamesWon", _gamesWon);
        }
    }

    public int gamesLost
    {
        get
        {
            return _gamesLost;
        }
        set
        {
            _gamesLost = value;
            PlayerPrefs.SetInt("GamesLost", _gamesLost);
        }
    }

    public int level
    {
        get
        {
            return _level;
        }
        set
        {
            _level = value;
            PlayerPrefs.SetInt("Level", _level);
        }
    }

    /// <summary>
    /// Stored with SetFloat, so it must be read back with GetFloat; GetInt on the same key would
    /// not return it.
    /// </summary>
    public float experience
    {
        get
        {
            return _experience;
        }
        set
        {
            _experience = value;
            PlayerPrefs.SetFloat("Experience", _experience);
        }
    }

    public int kills
    {
        get
        {
            return _kills;
        }
        set
        {
            _kills = value;
            PlayerPrefs.SetInt("Kills", _kills);
        }
    }

    public int deaths
    {
        get
        {
            return _deaths;
        }
        set
        {
            _deaths = value;
            PlayerPrefs.SetInt("Deaths", _deaths);
        }
    }

    public int zombieKills
    {
        get
        {
            return _zombieKills;
        }
        set
        {
            _zombieKills = value;
            PlayerPrefs.SetInt("ZombieKills", _zombieKills);
        }
    }

    public int botkills
    {
        get
        {
            return _botkills;
        }
        set
        {
            _botkills = value;
            PlayerPrefs.SetInt("BotKills", _botkills);
        }
    }
}

/// <summary>
/// Plain data with no PlayerPrefs side effects; ParseRankingData fills it but never sets experience
/// or PositionInRanking.
/// </summary>
[System.Serializable]
public class LeaderboardAccount
{
    public string username;
    public int gamesPlayed;
    public int gamesWon;
    public int gamesLost;
    public int level;
    public float experience;
    public int kills;
    public int deaths;
    public int zombieKills;
    public int PositionInRanking;
    public int botKills;
}
public static class AccountUtility
{
    public static void GenerateGuest()
    {
        Account account = new Account();
        account.IsGuest = true;
        if (PlayerPrefs.GetInt("SWAT_LastTime") == 1)
        {
            if (PlayerPrefs.HasKey("CustomName") && !string.IsNullOrEmpty(PlayerPrefs.GetString("CustomName")))
            {
                account.username = PlayerPrefs.GetString("CustomName");
            }
            else if (PlayerPrefs.HasKey("username") && !string.IsNullOrEmpty(PlayerPrefs.GetString("username")))
            {
                // Split('@')[0] keeps the text before the first '@', or the whole string if there
                // is none.
                account.username = PlayerPrefs.GetString("username").Split('@')[0];
            }
            else
            {
                // Random.Range with ints excludes the upper bound, so the index stays in range;
                // with an empty list the index 0 is out of range and the lookup throws.
                account.username = Authentication.instance.possibleGuestNames[Random.Range(0, Authentication.instance.possibleGuestNames.Count)];
            }
        }
        else if (PlayerPrefs.HasKey("username") && !string.IsNullOrEmpty(PlayerPrefs.GetString("username")) && !PlayerPrefs.HasKey("CustomName"))
        {
            account.username = PlayerPrefs.GetString("username").Split('@')[0];
        }
        else if (PlayerPrefs.HasKey("CustomName") && !string.IsNullOrEmpty(PlayerPrefs.GetString("CustomName")))
        {
            account.username = PlayerPrefs.GetString("CustomName");
        }
        else
        {
            account.username = Authentication.instance.possibleGuestNames[Random.Range(0, Authentication.instance.possibleGuestNames.Count)];
        }
        // Marks that a guest name has been chosen once, switching later calls to the
        // CustomName-first branch.
        PlayerPrefs.SetInt("SWAT_LastTime", 1);
        PhotonNetwork.player.name = account.username;
        // The same object is assigned again below, so the stat fields loaded in between are
        // visible through MyAccount either way.
        Authentication.instance.MyAccount = account;
        account.IsGuest = true;
        // A value of 1 makes the next successful _Login remove CustomName.
        PlayerPrefs.SetInt("GuestLastTime", 1);
        PhotonNetwork.player.name = account.username;
        // Each stat is loaded only if its key exists; absent keys leave the defaults (0, or 1 for
        // level).
        if (PlayerPrefs.HasKey("GamesPlayed"))
            account._gamesPlayed = PlayerPrefs.GetInt("GamesPlayed");

        if (PlayerPrefs.HasKey("GamesWon"))
            account._gamesWon = PlayerPrefs.GetInt("GamesWon");

        if (PlayerPrefs.HasKey("GamesLost"))
            account._gamesLost = PlayerPrefs.GetInt("GamesLost");

        if (PlayerPrefs.HasKey("Kills"))
            account._kills = PlayerPrefs.GetInt("Kills");

        if (PlayerPrefs.HasKey("Deaths"))
            account._deaths = PlayerPrefs.GetInt("Deaths");

        if (PlayerPrefs.HasKey("Level"))
            account._level = PlayerPrefs.GetInt("Level");

        if (PlayerPrefs.HasKey("Experience"))
            account._experience = PlayerPrefs.GetFloat("Experience");

        if (PlayerPrefs.HasKey("ZombieKills"))
            account._zombieKills = PlayerPrefs.GetInt("ZombieKills");

        if (PlayerPrefs.HasKey("BotKills"))
            account._botkills = PlayerPrefs.GetInt("BotKills");

        Authentication.instance.MyAccount = account;
    }

    /// <summary>
    /// Expects reply fields 1 token, 2 username, 3 level, 4 experience, 5 kills, 6 deaths, 7 games
    /// played, 8 games won, 10 zombie kills, 11 bot kills; field 9 is not read. Accepted values go
    /// through the setters, so they are also written to PlayerPrefs. Example: server level 4 with
    /// stored Level 6 leaves account.level as it was. A missing key reads as 0, so any non-negative
    /// value is taken. A short or non-numeric reply throws here.
    /// </summary>
    public static void ParseAccountData(Account account, string data)
    {
        account.IsGuest = false;
        string[] split = data.Split(';');
        account.token = split[1];
        account.username = split[2];
        if (int.Parse(split[3]) >= PlayerPrefs.GetInt("Level"))
            account.level = int.Parse(split[3]);
        // Experience is parsed as an int, so a reply value with a decimal point throws
        // FormatException.
        if (int.Parse(split[4]) >= PlayerPrefs.GetFloat("Experience"))
            account.experience = int.Parse(split[4]);
        if (int.Parse(split[5]) >= PlayerPrefs.GetInt("Kills"))
            account.kills = int.Parse(split[5]);
        if (int.Parse(split[6]) >= PlayerPrefs.GetInt("Deaths"))
            account.deaths = int.Parse(split[6]);
        if (int.Parse(split[7]) >= PlayerPrefs.GetInt("GamesPlayed"))
            account.gamesPlayed = int.Parse(split[7]);
        if (int.Parse(split[8]) >= PlayerPrefs.GetInt("GamesWon"))
            account.gamesWon = int.Parse(split[8]);
        // Derived rather than read: 10 played and 4 won store 6 lost.
        account.gamesLost = account.gamesPlayed - account.gamesWon;
        if (int.Parse(split[10]) >= PlayerPrefs.GetInt("ZombieKills"))
            account.zombieKills = int.Parse(split[10]);
        if (int.Parse(split[11]) >= PlayerPrefs.GetInt("BotKills"))
            account.botkills = int.Parse(split[11]);

        // Only the network player name drops the part from the first '@'; account.username keeps
        // the full string.
        PhotonNetwork.player.name = account.username.Split("@".ToCharArray())[0];

    }

    /// <summary>
    /// Expects entry fields in order username, kills, deaths, level, played, won, lost, zombie
    /// kills, bot kills. Any index or parse failure empties username, while fields set before the
    /// failure keep their values.
    /// </summary>
    public static void ParseRankingData(LeaderboardAccount account, string data)
    {
        string[] split = data.Split(';');
        int index = 0;

        try
        {
            account.username = split[index];
            account.kills = int.Parse(split[index + 1]);
            account.deaths = int.Parse(split[index + 2]);
            account.level = int.Parse(split[index + 3]);
            account.gamesPlayed = int.Parse(split[index + 4]);
            account.gamesWon = int.Parse(split[index + 5]);
            account.gamesLost = int.Parse(split[index + 6]);
            account.zombieKills = int.Parse(split[index + 7]);
            account.botKills = int.Parse(split[index + 8]);
        }
        catch { account.username = string.Empty; }
    }

    /// <summary>
    /// Inclusive: level 5 meets a requirement of 5.
    /// </summary>
    public static bool IsEnoughLevel(Account account, int requiredLevel)
    {
        if (account.level >= requiredLevel)
            return true;
        return false;
    }

}
