// ReSharper disable CheckNamespace

/// <summary>
/// Log level for debugging and "read out".
/// </summary>
// ReSharper restore CheckNamespace
public enum PhotonLogLevel
{
    /// <summary>Only errors are logged.</summary>
    ErrorsOnly,

    /// <summary>Detailed internal activity state. Useful during debugging.</summary>
    Informational,

    /// <summary>Very verbose debug logging.</summary>
    Full,
}
