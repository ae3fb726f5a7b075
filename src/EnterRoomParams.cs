using System;

/// <summary>
/// Used to define the receivers of an event sent via RaiseEvent.
/// </summary>
public enum ReceiverGroup : byte
{
    /// <summary>Members only, but not the local PhotonPlayer.</summary>
    Others = 0,

    /// <summary>Members only, includes the local PhotonPlayer.</summary>
    All = 1,

    /// <summary>The MasterClient only.</summary>
    MasterClient = 2
}

/// <summary>
/// Set ownershipTransfer in view. Default is Fixed.
/// </summary>
public enum OwnershipOption
{
    /// <summary>
    /// Fixed owner (per. this PhotonView). Other may be in the room but they can't take over this PhotonView.
    /// </summary>
    Fixed,
    /// <summary>
    /// Ownership can be taken over.
    /// </summary>
    Takeover,
    /// <summary>
    /// Ownership can be requested.
    /// </summary>
    Request
}

/// <summary>
/// Which parts of a transform are synchronized.
/// </summary>
public enum OnSerializeTransform
{
    /// <summary>Synchronize transform's position only.</summary>
    OnlyPosition = 0,

    /// <summary>Synchronize transform's rotation only.</summary>
    OnlyRotation = 1,

    /// <summary>Synchronize transform's scale only.</summary>
    OnlyScale = 2,

    /// <summary>Synchronize transform's position and rotation updates.</summary>
    PositionAndRotation = 3,

    /// <summary>Synchronize full transform updates.</summary>
    All = 4
}

/// <summary>Which parts of a rigidbody are synchronized.</summary>
public enum OnSerializeRigidBody
{
    /// <summary>Only velocity is sent and received.</summary>
    OnlyVelocity = 0,

    /// <summary>Only angular velocity is sent and received.</summary>
    OnlyAngularVelocity = 1,

    /// <summary>Velocty and angular velocity is sent and received.</summary>
    All = 2
}

/// <summary>Lobby type defines how matchmaking is handled for the lobby.</summary>
public enum LobbyType : byte
{
    /// <summary>This lobby works as usual, with "standard" matchmaking</summary>
    Default = 0,

    SqlLobby = 2,

    AsyncRandomLobby = 3
}

[Flags]
public enum PropertyTypeFlag : byte
{
    None = 0x00,
    Game = 0x01,
    Actor = 0x02,
    GameAndActor = Game | Actor
}

/// <summary>
/// Options for matchmaking rules for OpJoinRandom.
/// </summary>
public enum MatchmakingMode : byte
{
    /// <summary>
    /// Loads up a room with already existing players, leaving as few unused rooms as possible. First room is loaded until full, then the next room etc.
    /// </summary>
    FillRoom,

    /// <summary>
    /// Finds rooms by the order they were created.
    /// </summary>
    SerialMatching,

    /// <summary>
    /// Finds a room at random but still tries to respect the filter condition (custom properties).
    /// </summary>
    RandomMatching
}

/// <summary>Defines how a room is joined.</summary>
public enum JoinMode : byte
{
    Default = 0,

    CreateIfNotExists = 1,

    JoinOrRejoin = 2,

    RejoinOnly = 3,
}
