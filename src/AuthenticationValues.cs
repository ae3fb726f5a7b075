/*
 * Enums for authentication mode, encryption mode and room join type; PayloadEncryption is 0 and
 * DatagramEncryption is fixed at 10.
 */
#region using directives


#endregion

// ReSharper disable CheckNamespace


public enum AuthModeOption
{
    Auth,

    AuthOnce,

    AuthOnceWss
}

public enum EncryptionMode
{
    PayloadEncryption,

    DatagramEncryption = 10,
}

internal enum JoinType
{
    CreateRoom,
    JoinRoom,
    JoinRandomRoom,
    JoinOrCreateRoom
}
