// Stand-in for Unity's UnityEngine.SocialPlatforms.ILocalUser (the signed-in player).
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}
