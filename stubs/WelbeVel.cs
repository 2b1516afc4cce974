// Stand-ins for the publisher's service plug-ins (rate-me prompt, more-games page, interstitial and
// video ads): no store or ad network here. Each call logs that it was asked; no ad is shown and
// no reward is given.
using UnityEngine;

namespace WelbeVel.Rateme
{
    public class RatemeHandler : MonoBehaviour
    {
        public static RatemeHandler Instance;

        void Awake()
        {
            Instance = this;
        }

        public void SecureShowNow()
        {
            Debug.Log("Rateme: asked to show the rating prompt");
        }
    }
}

namespace WelbeVel.MoreGames
{
    public class MoreGamesManager : MonoBehaviour
    {
        public static MoreGamesManager Instance;

        void Awake()
        {
            Instance = this;
        }

        public void Show()
        {
            Debug.Log("MoreGames: asked to show more games");
        }
    }
}

namespace WelbeVel.Common
{
    public class AdsHandler : MonoBehaviour
    {
        public static AdsHandler Instance;

        void Awake()
        {
            Instance = this;
        }

        public void LoadAd()
        {
            Debug.Log("Ads: asked for an interstitial; no ad network here");
        }
    }

    public class VideoAdHandler : MonoBehaviour
    {
        public static VideoAdHandler instance;

        void Awake()
        {
            instance = this;
        }

        public void ShowAdvertisement()
        {
            Debug.Log("VideoAd: asked for a rewarded video; no ad network here, no reward");
        }
    }
}
