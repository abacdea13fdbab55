/// <summary>
/// One friend row of the daily popup, where a life is sent as a gift; it shows the same as an
/// ask-for-lives row.
/// </summary>
public class FriendDailyGift : AskedFriend
{
}
