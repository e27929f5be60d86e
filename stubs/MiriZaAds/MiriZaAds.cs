// Stand-in for the MiriZa cross-promotion banner SDK (MiriZa.Ads; its banner data in
// MiriZaAssets.Code), written from its callers: a plain banner service with no network. Nothing is
// ready before Initialize; the banners arrive at the next frame after it, and from then Show
// answers at once with a Finished result and a placeholder banner (a store page that is no real
// address, a blank picture). Before that, Show answers Failed with no banner. Clicks are not sent
// anywhere.
using System;

namespace MiriZa.Ads
{
    public enum BannerPlacement
    {
        BannerSquareInApp,
        BannerFullScreenStatic
    }

    public enum AdsShowOptionsType
    {
        OnlyInfo,
        FullScreenWithWait
    }

    public enum AdsShowResultType
    {
        Finished,
        Skipped,
        Failed
    }

    public static class MiriZaAds
    {
        static bool _loaded;

        public static void Initialize(AdsInitOptions options)
        {
            _loaded = false;
            UnityEngine.Engine.Later(() => _loaded = true);
        }

        public static bool IsReady(BannerPlacement placement)
        {
            return _loaded;
        }

        public static void Show(BannerPlacement placement, AdsShowOptions options)
        {
            MiriZaAssets.Code.BannerClientData banner = !_loaded ? null : new MiriZaAssets.Code.BannerClientData(
                new MiriZaAssets.Code.StoreData { storeUrl = "store://cross-promotion" }, new UnityEngine.Texture2D(1, 1, UnityEngine.TextureFormat.RGBA32, false));
            if (options != null && options.Complete != null)
                options.Complete(new AdsShowResult(banner != null ? AdsShowResultType.Finished : AdsShowResultType.Failed, banner));
        }

        public static void SendClick(BannerPlacement placement, int index)
        {
        }
    }

    public class AdsInitOptions
    {
        public string ApplicationId { get; private set; }
        public string Locale { get; private set; }
        public int FullBannerMinLaunch { get; private set; }
        public float FullBannerMinGameTime { get; private set; }

        public AdsInitOptions SetApplicationId(string applicationId)
        {
            ApplicationId = applicationId;
            return this;
        }

        public AdsInitOptions SetLocale(string locale)
        {
            Locale = locale;
            return this;
        }

        public AdsInitOptions SetFullBannerMinLaunch(int launches)
        {
            FullBannerMinLaunch = launches;
            return this;
        }

        public AdsInitOptions SetFullBannerMinGameTime(float seconds)
        {
            FullBannerMinGameTime = seconds;
            return this;
        }
    }

    public class AdsShowOptions
    {
        public AdsShowOptionsType ShowOptionsType { get; private set; }
        internal Action<AdsShowResult> Complete { get; private set; }

        public AdsShowOptions SetShowOptionsType(AdsShowOptionsType type)
        {
            ShowOptionsType = type;
            return this;
        }

        public AdsShowOptions OnComplete(Action<AdsShowResult> callback)
        {
            Complete = callback;
            return this;
        }
    }

    public class AdsShowResult
    {
        public AdsShowResult(AdsShowResultType resultType, MiriZaAssets.Code.BannerClientData bannerData)
        {
            ResultType = resultType;
            BannerData = bannerData;
        }

        public AdsShowResultType ResultType { get; private set; }
        public MiriZaAssets.Code.BannerClientData BannerData { get; private set; }
    }
}

namespace MiriZaAssets.Code
{
    /// <summary>A banner's data: its store page and picture.</summary>
    public class BannerClientData
    {
        public StoreData storeData;
        UnityEngine.Texture2D _texture;

        public BannerClientData(StoreData storeData, UnityEngine.Texture2D texture)
        {
            this.storeData = storeData;
            _texture = texture;
        }

        public UnityEngine.Texture2D GetTexture2D()
        {
            return _texture;
        }
    }

    public class StoreData
    {
        public string storeUrl;
    }
}
