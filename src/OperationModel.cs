/// <summary>
/// The mode the program runs in: InKind over the real machine, Offline with the hologram alone.
/// </summary>
public enum OperationModel
{
    None,
    InKind,
    Offline
}
