namespace GALLANIX.Networking
{
    /// <summary>
    /// The first byte of what a FileTransferClient sends to its host.
    /// </summary>
    public enum FileTransferRequestCode : byte
    {
        Handshake = 0,
        TransferUpdate = 2
    }

    /// <summary>
    /// A one-byte answer from a FileTransferHost that ends the transfer.
    /// </summary>
    public enum FileTransferResponseCode : byte
    {
        FileInUse = 100
    }
}
