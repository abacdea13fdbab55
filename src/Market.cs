/// <summary>
/// App store that the build targets, with None when there is no store.
/// </summary>
public enum Market
{
    None = 0,
    Amazon = 1,
    GooglePlay = 2,
    AppStore = 3,
}
