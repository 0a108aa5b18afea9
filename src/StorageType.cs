using System; //Needed for Exception class

/// <summary>
/// Stored as integers; reordering would change which storage kind saved data selects.
/// </summary>
[Serializable]
public enum StorageType
{
    local,
    network,
    encryptedLocal,
    encryptedNetwork
}
