/*
 * Holds the per-user record written at userDatas/{id}, plus a GetUserId extension that returns a
 * FirebaseUser's UserId.
 */
using Firebase.Auth;

[System.Serializable]
public class FirebaseUserData
{
    public string userId;

    public int score;

    public LoginType type;
}

public static class FirebaseExtensions
{
    public static string GetUserId(this FirebaseUser user)
    {
        return user.UserId;
    }
}
