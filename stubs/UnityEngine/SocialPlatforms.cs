// Stand-in for Unity's UnityEngine.SocialPlatforms user profile, written for this project's scripts.
namespace UnityEngine.SocialPlatforms
{
    public enum UserState
    {
        Online,
        Offline
    }

    /// <summary>A user of a social platform.</summary>
    public interface IUserProfile
    {
        string userName { get; }

        string id { get; }

        bool isFriend { get; }

        UserState state { get; }

        Texture2D image { get; }
    }
}
