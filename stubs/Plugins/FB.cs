// Stands in for the Facebook SDK for Unity (FB): the signed-in user.
public static class FB
{
    public static bool IsLoggedIn { get; private set; }

    public static string UserId { get; private set; }
}
