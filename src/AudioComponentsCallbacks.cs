/// <summary>
/// Callback that receives an audio component and whether it was created or destroyed.
/// </summary>
public delegate void AudioComponentListener(AudioComponent theComponent, AudioComponentEvent theEvent);
