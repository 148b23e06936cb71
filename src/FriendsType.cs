/// <summary>
/// Kind of friend in a send-request slot: a friend who plays the game, or a Facebook friend to
/// invite.
/// </summary>
public enum FriendsType
{
    GolfFriends,
    FacebokFriends,
}
