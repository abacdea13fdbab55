/// <summary>
/// Playback mode: always, or after a delay.
/// </summary>
public enum TypeOfPlaying {
    Always,
    Delay
}
