/// <summary>
/// Defines how the observed data of a view is synchronized.
/// </summary>
public enum ViewSynchronization
{
    /// <summary>No Observed-component data is sent.</summary>
    Off,

    /// <summary>Observed-component data is sent reliable and only if it changed (also known as "delta compression" or "differential updates")</summary>
    ReliableDeltaCompressed,

    /// <summary>Observed-component data is sent unreliable.</summary>
    Unreliable,

    /// <summary>Observed-component data is sent unreliable and only if it changed.</summary>
    UnreliableOnChange
}
