// Stand-ins for UnityEngine.Social and UnityEngine.SocialPlatforms: no social platform is signed
// in, so loading achievements answers with none.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; set; }
        bool completed { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(new IAchievement[0]);
        }
    }
}
