// Stand-in for Unity's UnityEngine.SocialPlatforms.ISocialPlatform (what Social.Active is).
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportScore(long score, string board, Action<bool> callback);
    }
}
