// Stand-in for Unity's default social platform (UnityEngine.SocialPlatforms.Local): no service behind it, so
// sign-in answers false and a score is only printed.
using System;

namespace UnityEngine.SocialPlatforms
{
    public class Local : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;

        public void Authenticate(Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("ReportScore " + score + " to " + board);
            callback?.Invoke(false);
        }
    }
}
