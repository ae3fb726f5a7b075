/*
 * Runs account traffic against a PHP backend by posting WWW forms from coroutines, with each
 * public method only starting its coroutine and results shown in LoginInterface.instance.Feedback
 * or the log. Login checks the credentials; if PlayerPrefs remembers a different user, it logs
 * that user in too, merges the local stats into MyAccount, pushes them under that user's token and
 * clears the stored stats. It then parses the reply into MyAccount, pushes progress, remembers
 * username and password and switches the UI. Registration runs the same merge before logging in.
 * MyAccount and the PlayerPrefs stat keys kept in step by Account's setters are the state shared
 * throughout.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

using System.Collections;
using UnityEngine;

public class Authentication : MonoBehaviour
{
    /// <summary>
    /// GenerateGuest picks a random entry, so this list needs at least one name.
    /// </summary>
    public List<string> possibleGuestNames;
    /// <summary>
    /// Set in Awake; AccountUtility and other callers reach MyAccount through it, so it is null
    /// until Awake has run.
    /// </summary>
    public static Authentication instance = null;
    /// <summary>
    /// Must be assigned, for example by GenerateGuest, before PushProgress or a login runs, since
    /// both read its fields.
    /// </summary>
    public Account MyAccount;
    /// <summary>
    /// Endpoint names such as login.php are appended directly, so the value needs its trailing
    /// slash.
    /// </summary>
    public string NameServer = "http://auth.example/game/";

    /// <summary>
    /// DontDestroyOnLoad keeps this object and MyAccount alive across scene loads; a later instance
    /// would replace the static reference.
    /// </summary>
    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(transform.gameObject);
    }
    /// <summary>
    /// Each Space key press starts a progress push for non-guest accounts.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            PushProgress();
        }
    }
    public void Register(string username, string password, string confirmPassword)
    {
        StartCoroutine(_Register(username, password, confirmPassword));
    }

    public void Login(string username, string password)
    {
        StartCoroutine(_Login(username, password));
    }

    public void PushProgress()
    {
        if (!MyAccount.IsGuest)
        {
            StartCoroutine(_PushProgress());
        }
    }

    public static bool IsValidEmail(string email)
    {
        return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }

    /// <summary>
    /// Remembers the register form's username, then logs in with it and the confirm-password field.
    /// </summary>
    public void Keep()
    {
        PlayerPrefs.SetString("username", LoginInterface.instance.RegisterUsername.text);
        StartCoroutine(_Login(LoginInterface.instance.RegisterUsername.text, LoginInterface.instance.RegisterPasswordConfirm.text));
    }

    /// <summary>
    /// Clears the local stats keys first, so a missing key reads as 0 and ParseAccountData takes
    /// every non-negative server value on the following login.
    /// </summary>
    public void Reset()
    {
        PlayerPrefs.SetInt("Level", 0);
        PlayerPrefs.DeleteKey("Level");
        PlayerPrefs.SetFloat("Experience", 0);
        PlayerPrefs.DeleteKey("Experience");
        PlayerPrefs.SetInt("Kills", 0);
        PlayerPrefs.DeleteKey("Kills");
        PlayerPrefs.SetInt("Deaths", 0);
        PlayerPrefs.DeleteKey("Deaths");
        PlayerPrefs.SetInt("GamesPlayed", 0);
        PlayerPrefs.DeleteKey("GamesPlayed");
        PlayerPrefs.SetInt("GamesWon", 0);
        PlayerPrefs.DeleteKey("GamesWon");
        PlayerPrefs.SetInt("ZombieKills", 0);
        PlayerPrefs.SetInt("BotKills", 0);
        PlayerPrefs.DeleteKey("BotKills");
        StartCoroutine(_Login(LoginInterface.instance.RegisterUsername.text, LoginInterface.instance.RegisterPasswordConfirm.text));
    }

    /// <summary>
    /// Checks run in order: email format, empty password, empty confirmation, match; only a
    /// matching pair is posted. The password is encrypted before any check runs.
    /// </summary>
    IEnumerator _Register(string username, string password, string confirmPassword)
    {
        string encryptedPass = Encryption.Encrypt(password);
        if (!IsValidEmail(username))
        {
            LoginInterface.instance.Feedback.color = Color.red;
            LoginInterface.instance.Feedback.text = "Invalid Email.\nPlease enter a valid Email.";
        }
        else
            if (string.IsNullOrEmpty(password))
        {
            LoginInterface.instance.Feedback.color = Color.red;
            LoginInterface.instance.Feedback.text = "Invalid Password.";
        }
        else
            if (string.IsNullOrEmpty(confirmPassword))
        {
            LoginInterface.instance.Feedback.color = Color.red;
            LoginInterface.instance.Feedback.text = "Invalid Password Confirmation.";
        }
        else
            if (password == confirmPassword)
        {
            WWWForm form = new WWWForm();
            form.AddField("username", username);
            form.AddField("password", encryptedPass);
            WWW www = new WWW(NameServer + "register.php", form);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                LoginInterface.instance.Feedback.color = Color.red;
                LoginInterface.instance.Feedback.text = "Error:\n" + www.error;
            }
            else
            {
                string result = www.text;
                // Any reply containing "Error" is shown verbatim; "used" means a taken name; a
                // reply matching neither this nor "Registered Successfully" leaves Feedback
                // unchanged.
                if (!result.Contains("Error"))
                {
                    if (result.Contains("used"))
                    {
                        LoginInterface.instance.Feedback.color = Color.red;
                        LoginInterface.instance.Feedback.text = "An account with that Username already exists.";
                    }
                    else
                        if (result.Contains("Registered Successfully"))
                    {

                        LoginInterface.instance.Feedback.color = Color.cyan;
                        LoginInterface.instance.Feedback.text = "Account created!\nLogging in automatically...";
                        // With no remembered user, only the register panel is hidden and no login
                        // follows; otherwise the remembered user's progress is merged and pushed
                        // before the new account logs in.
                        if (!PlayerPrefs.HasKey("username"))
                        {
                            LoginInterface.instance.Register.SetActive(false);
                        }
                        else
                        {
                            // Re-authenticates the remembered user with the stored password to
                            // obtain that user's token and server stats.
                            WWWForm form2 = new WWWForm();
                            form2.AddField("username", PlayerPrefs.GetString("username"));
                            form2.AddField("password", Encryption.Encrypt(PlayerPrefs.GetString("password")));
                            WWW www2 = new WWW(NameServer + "login.php", form2);
                            yield return www2;
                            if (string.IsNullOrEmpty(www2.error) && www2.text.Contains("success"))
                            {
                                string[] split = www2.text.Split(';');
                                // Level, experience, kills and deaths go through setters and are
                                // stored; games played and won go to fields only. The first six
                                // use strict >, the last two use >=.
                                if (int.Parse(split[3]) > PlayerPrefs.GetInt("Level"))
                                    Authentication.instance.MyAccount.level = int.Parse(split[3]);
                                if (int.Parse(split[4]) > PlayerPrefs.GetFloat("Experience"))
                                    Authentication.instance.MyAccount.experience = int.Parse(split[4]);
                                if (int.Parse(split[5]) > PlayerPrefs.GetInt("Kills"))
                                    Authentication.instance.MyAccount.kills = int.Parse(split[5]);
                                if (int.Parse(split[6]) > PlayerPrefs.GetInt("Deaths"))
                                    Authentication.instance.MyAccount.deaths = int.Parse(split[6]);
                                if (int.Parse(split[7]) > PlayerPrefs.GetInt("GamesPlayed"))
                                    Authentication.instance.MyAccount._gamesPlayed = int.Parse(split[7]);
                                if (int.Parse(split[8]) > PlayerPrefs.GetInt("GamesWon"))
                                    Authentication.instance.MyAccount._gamesWon = int.Parse(split[8]);
                                if (int.Parse(split[10]) >= PlayerPrefs.GetInt("ZombieKills"))
                                    Authentication.instance.MyAccount.zombieKills = int.Parse(split[10]);
                                if (int.Parse(split[11]) >= PlayerPrefs.GetInt("BotKills"))
                                    Authentication.instance.MyAccount.botkills = int.Parse(split[11]);
                                // Losses are recomputed from the merged counts rather than taken
                                // from the reply.
                                Authentication.instance.MyAccount._gamesLost = Authentication.instance.MyAccount._gamesPlayed - Authentication.instance.MyAccount._gamesWon;
                                // Pushes the merged stats under the remembered user's token,
                                // split[1].
                                WWWForm form3 = new WWWForm();
                                form3.AddField("token", split[1]);
                                form3.AddField("level", MyAccount.level);
                                form3.AddField("exp", MyAccount.experience.ToString());
                                form3.AddField("kills", MyAccount.kills);
                                form3.AddField("deaths", MyAccount.deaths);
                                form3.AddField("gamesPlayed", MyAccount.gamesPlayed);
                                form3.AddField("gamesWon", MyAccount.gamesWon);
                                form3.AddField("gamesLost", MyAccount.gamesLost);
                                form3.AddField("zombieKills", MyAccount.zombieKills);
                                form3.AddField("botKills", MyAccount.botkills);
                                WWW www3 = new WWW(NameServer + "push.php", form3);
                                yield return www3;
                                if (!string.IsNullOrEmpty(www3.error))
                                {
                                    Debug.Log("Error while pushing progress:\n" + www3.error);
                                }
                                else
                                {
                                    Debug.Log("Push Output:\n" + www3.text);
                                }
                                // Each key is zeroed and then deleted, so the account logged in
                                // next does not compare against these stats; MyAccount keeps its
                                // in-memory values.
                                PlayerPrefs.SetInt("Level", 0);
                                PlayerPrefs.DeleteKey("Level");
                                PlayerPrefs.SetFloat("Experience", 0);
                                PlayerPrefs.DeleteKey("Experience");
                                PlayerPrefs.SetInt("Kills", 0);
                                PlayerPrefs.DeleteKey("Kills");
                                PlayerPrefs.SetInt("Deaths", 0);
                                PlayerPrefs.DeleteKey("Deaths");
                                PlayerPrefs.SetInt("GamesPlayed", 0);
                                PlayerPrefs.DeleteKey("GamesPlayed");
                                PlayerPrefs.SetInt("GamesWon", 0);
                                PlayerPrefs.DeleteKey("GamesWon");
                                PlayerPrefs.SetInt("ZombieKills", 0);
                                PlayerPrefs.DeleteKey("ZombieKills");
                                PlayerPrefs.SetInt("BotKills", 0);
                                PlayerPrefs.DeleteKey("BotKills");
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(www2.error))
                                {
                                    Debug.LogError(www2.error);
                                }
                                else
                                {
                                    Debug.LogError(www2.text);
                                }
                            }

                            // The one-second pause lets the "Account created" message show before
                            // _Login replaces it.
                            yield return new WaitForSeconds(1);
                            StartCoroutine(_Login(username, password));
                        }
                    }
                }
                else
                {
                    LoginInterface.instance.Feedback.color = Color.red;
                    LoginInterface.instance.Feedback.text = result;
                }
            }
        }
        else
        {
            LoginInterface.instance.Feedback.color = Color.red;
            LoginInterface.instance.Feedback.text = "Passwords doesn't match!";
        }
    }

    /// <summary>
    /// The reply is tested for "incorrect" before "success"; a reply with neither leaves
    /// "Authenticating..." on screen.
    /// </summary>
    IEnumerator _Login(string username, string password)
    {
        LoginInterface.instance.SetScreen(0);
        LoginInterface.instance.Feedback.color = Color.white;
        LoginInterface.instance.Feedback.text = "Authenticating...";
        if (string.IsNullOrEmpty(username))
        {
            LoginInterface.instance.Feedback.color = Color.red;
            LoginInterface.instance.Feedback.text = "Invalid Username.";
        }
        else
            if (string.IsNullOrEmpty(password))
        {
            LoginInterface.instance.Feedback.color = Color.red;
            LoginInterface.instance.Feedback.text = "Invalid Password";
        }
        else
        {
            WWWForm form = new WWWForm();
            form.AddField("username", username);
            form.AddField("password", Encryption.Encrypt(password));
            WWW www = new WWW(NameServer + "login.php", form);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                LoginInterface.instance.Feedback.color = Color.red;
                LoginInterface.instance.Feedback.text = "Error:\n" + www.error;
            }
            else
            {
                string result = www.text;
                if (result.Contains("incorrect"))
                {
                    LoginInterface.instance.Feedback.color = Color.red;
                    LoginInterface.instance.Feedback.text = "Incorrect Credentials";
                }
                else
                    if (result.Contains("success"))
                {
                    LoginInterface.instance.Feedback.color = Color.white;
                    LoginInterface.instance.Feedback.text = "Success!";
                    yield return new WaitForSeconds(0.2f);
                    LoginInterface.instance.Feedback.text = "Gathering User Data";

                    // The merge runs only when a different user is remembered; logging in again as
                    // the same user skips it.
                    if (PlayerPrefs.HasKey("username") && PlayerPrefs.GetString("username") != username)
                    {
                        WWWForm form2 = new WWWForm();
                        form2.AddField("username", PlayerPrefs.GetString("username"));
                        form2.AddField("password", Encryption.Encrypt(PlayerPrefs.GetString("password")));
                        WWW www2 = new WWW(NameServer + "login.php", form2);
                        yield return www2;
                        if (string.IsNullOrEmpty(www2.error) && www2.text.Contains("success"))
                        {
                            string[] split = www2.text.Split(';');
                            if (int.Parse(split[3]) > PlayerPrefs.GetInt("Level"))
                                Authentication.instance.MyAccount.level = int.Parse(split[3]);
                            if (int.Parse(split[4]) > PlayerPrefs.GetFloat("Experience"))
                                Authentication.instance.MyAccount.experience = int.Parse(split[4]);
                            if (int.Parse(split[5]) > PlayerPrefs.GetInt("Kills"))
                                Authentication.instance.MyAccount.kills = int.Parse(split[5]);
                            if (int.Parse(split[6]) > PlayerPrefs.GetInt("Deaths"))
                                Authentication.instance.MyAccount.deaths = int.Parse(split[6]);
                            if (int.Parse(split[7]) > PlayerPrefs.GetInt("GamesPlayed"))
                                Authentication.instance.MyAccount._gamesPlayed = int.Parse(split[7]);
                            if (int.Parse(split[8]) > PlayerPrefs.GetInt("GamesWon"))
                                Authentication.instance.MyAccount._gamesWon = int.Parse(split[8]);
                            if (int.Parse(split[10]) >= PlayerPrefs.GetInt("ZombieKills"))
                                Authentication.instance.MyAccount.zombieKills = int.Parse(split[10]);
                            if (int.Parse(split[11]) >= PlayerPrefs.GetInt("BotKills"))
                                Authentication.instance.MyAccount.botkills = int.Parse(split[11]);
                            Authentication.instance.MyAccount._gamesLost = Authentication.instance.MyAccount._gamesPlayed - Authentication.instance.MyAccount._gamesWon;
                            WWWForm form3 = new WWWForm();
                            form3.AddField("token", split[1]);
                            form3.AddField("level", MyAccount.level);
                            form3.AddField("exp", MyAccount.experience.ToString());
                            form3.AddField("kills", MyAccount.kills);
                            form3.AddField("deaths", MyAccount.deaths);
                            form3.AddField("gamesPlayed", MyAccount.gamesPlayed);
                            form3.AddField("gamesWon", MyAccount.gamesWon);
                            form3.AddField("gamesLost", MyAccount.gamesLost);
                            form3.AddField("zombieKills", MyAccount.zombieKills);
                            form3.AddField("botKills", MyAccount.botkills);
                            WWW www3 = new WWW(NameServer + "push.php", form3);
                            yield return www3;
                            if (!string.IsNullOrEmpty(www3.error))
                            {
                                Debug.Log("Error while pushing progress:\n" + www3.error);
                            }
                            else
                            {
                                Debug.Log("Push Output:\n" + www3.text);
                            }
                            PlayerPrefs.SetInt("Level", 0);
                            PlayerPrefs.DeleteKey("Level");
                            PlayerPrefs.SetFloat("Experience", 0);
                            PlayerPrefs.DeleteKey("Experience");
                            PlayerPrefs.SetInt("Kills", 0);
                            PlayerPrefs.DeleteKey("Kills");
                            PlayerPrefs.SetInt("Deaths", 0);
                            PlayerPrefs.DeleteKey("Deaths");
                            PlayerPrefs.SetInt("GamesPlayed", 0);
                            PlayerPrefs.DeleteKey("GamesPlayed");
                            PlayerPrefs.SetInt("GamesWon", 0);
                            PlayerPrefs.DeleteKey("GamesWon");
                            PlayerPrefs.SetInt("ZombieKills", 0);
                            PlayerPrefs.DeleteKey("ZombieKills");
                            PlayerPrefs.SetInt("BotKills", 0);
                            PlayerPrefs.DeleteKey("BotKills");
                        }
                    }
                    // Compared against PlayerPrefs, which the merge above just cleared when it
                    // ran, so server values win in that case.
                    AccountUtility.ParseAccountData(MyAccount, result);
                    WelcomeWindowBehaviour.instance.SetUserInfo(MyAccount.username, MyAccount.experience, MyAccount.level);

                    // ParseAccountData sets IsGuest to false, so this push always runs after a
                    // successful login.
                    PushProgress();
                    // CustomName is dropped when switching to another user or after a guest
                    // session, so GenerateGuest falls back to the stored username next time.
                    if ((PlayerPrefs.HasKey("username") && MyAccount.username != PlayerPrefs.GetString("username")) || PlayerPrefs.GetInt("GuestLastTime") == 1)
                    {
                        PlayerPrefs.SetString("CustomName", string.Empty);
                        PlayerPrefs.DeleteKey("CustomName");
                    }
                    PlayerPrefs.SetInt("GuestLastTime", 0);
                    PlayerPrefs.SetString("username", MyAccount.username);
                    // Kept so a later login as a different user can re-authenticate this one for
                    // the merge step.
                    PlayerPrefs.SetString("password", password);
                    yield return new WaitForSeconds(0.2f);
                    // A non-email username only hides the login panel; an email username also
                    // opens the lobby and loads the "Played" leaderboard.
                    if (!IsValidEmail(username))
                    {
                        LoginInterface.instance.gameObject.SetActive(false);
                    }
                    else  
                    {
                        LobbyInterface.instance.Feed();
                        LoginInterface.instance.gameObject.SetActive(false);
                        LobbyInterface.instance.SetScreen(2);
                        LobbyInterface.instance.Players.transform.GetChild(0).gameObject.SetActive(true);
                        LobbyInterface.instance.Players.transform.GetChild(1).gameObject.SetActive(false);
                        GetLeaderboard("Played");
                    }
                }
            }
        }
    }

    public void GetLeaderboard(string leaderboardId)
    {
        StartCoroutine(_GetLeaderboard(leaderboardId));
    }

    /// <summary>
    /// The reply is split on spaces and the last piece is skipped, so entries need a trailing
    /// space: "x;1;2;3;4;5;6;7;8 " yields one entry. Entries that fail to parse are still added,
    /// with an empty username.
    /// </summary>
    IEnumerator _GetLeaderboard(string leaderboardId)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", leaderboardId);
        WWW www = new WWW(NameServer + "leaderboard.php", form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
        }
        else
        {
            Debug.Log(www.text);
            string[] split = www.text.Split(" ".ToCharArray()[0]);
            List<LeaderboardAccount> accounts = new List<LeaderboardAccount>();
            for (int i = 0; i < (split.Length - 1); i++)
            {
                LeaderboardAccount _account = new LeaderboardAccount();
                AccountUtility.ParseRankingData(_account, split[i]);
                accounts.Add(_account);
            }
            LobbyInterface.instance.FeedRanking(accounts.ToArray());

        }
    }

    /// <summary>
    /// Sends every stat with the token; failures are only logged and the reply text is not read.
    /// </summary>
    IEnumerator _PushProgress()
    {
        WWWForm form = new WWWForm();
        form.AddField("token", MyAccount.token);
        form.AddField("level", MyAccount.level);
        form.AddField("exp", MyAccount.experience.ToString());
        form.AddField("kills", MyAccount.kills);
        form.AddField("deaths", MyAccount.deaths);
        form.AddField("gamesPlayed", MyAccount.gamesPlayed);
        form.AddField("gamesWon", MyAccount.gamesWon);
        form.AddField("gamesLost", MyAccount.gamesLost);
        form.AddField("zombieKills", MyAccount.zombieKills);
        form.AddField("botKills", MyAccount.botkills);
        WWW www = new WWW(NameServer + "push.php", form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Error while pushing progress:\n" + www.error);
        }
    }
    /// <summary>
    /// Public but not started here, so callers must run it with StartCoroutine; a non-numeric reply
    /// makes int.Parse throw.
    /// </summary>
    public IEnumerator _GetPositionInRanking()
    {
        if (!MyAccount.IsGuest)
        {
            WWWForm form = new WWWForm();
            form.AddField("username", MyAccount.username);
            WWW www = new WWW(NameServer + "getposition.php", form);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Error while getting position in ranking:\n" + www.error);
            }
            else
            {
                MyAccount.PositionInRanking = int.Parse(www.text);
            }
        }
    }

    public void Recover(string s)
    {
        StartCoroutine(_Recover(s));
    }
    /// <summary>
    /// Rejects malformed addresses before any request; any reply other than exactly "Unsuccessful."
    /// is reported as a sent recovery email.
    /// </summary>
    IEnumerator _Recover(string username)
    {
        if (!IsValidEmail(username))
        {
            Feedback.ShowPopup("Please enter a valid email address!", 2f);
        }
        else
        {
            WWWForm w = new WWWForm();
            w.AddField("email", username);
            WWW www = new WWW("http://www.games.example/database/blockycombatswat/recover.php", w);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Feedback.ShowPopup("Error:\n" + www.error, 2f);
            }
            else
            {
                if (www.text != "Unsuccessful.")
                {
                    Feedback.ShowPopup("We have sent you a recovery email please check your inbox/spam folders.", 2f);
                }
                else
                {
                    Feedback.ShowPopup("No account uses that email address.", 2f);
                }
            }
        }
    }
}
