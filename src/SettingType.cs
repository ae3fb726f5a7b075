/// <summary>
/// Denotes setting types
/// </summary>
public enum SettingType
{
    /// <summary>
    /// Denotes round time setting id
    /// </summary>
    RoundTime,

    /// <summary>
    /// Denotes max player count setting id
    /// </summary>
    MaxPlayers
};
