// ReSharper disable CheckNamespace

/// <summary>
/// Describes the current state of the connection.
/// The states are mainly informational.
/// </summary>
// ReSharper restore CheckNamespace
public enum ConnectionState : int
{
    /// <summary>Not running.</summary>
    Disconnected = 0,

    /// <summary>Connecting to master (includes connect, authenticate and joining the lobby)</summary>
    Connecting = 1,

    /// <summary>Connected to master (connect, authenticate and joined lobby are done).</summary>
    Connected = 2,

    /// <summary>Transition from Connected to not connected.</summary>
    Disconnecting = 3,

    /// <summary>Not Connected yet. Very initial connect.</summary>
    InitializingApplication = 4
}
