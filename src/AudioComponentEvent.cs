/// <summary>
/// Kinds of audio component lifecycle event: creation or destruction.
/// </summary>
public enum AudioComponentEvent {
    Create,
    Destroy
}
