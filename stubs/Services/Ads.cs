// Stands in for the ad network, its manager and cross-promotion: no ads are shown; the video requests are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AdsHandler
{
    public static readonly List<string> videoRequests = new List<string>();
    public static int rewardedVideosShown;

    public static void TryToShowBanner(bool x)
    {
    }

    public static void TryToShowVideo(string context, bool x = false)
    {
        videoRequests.Add(context);
    }

    // A stand-in rewarded video is always there and reported watched.
    public static void TryToShowRewardedVideo(Action<bool> onFinished)
    {
        rewardedVideosShown++;
        onFinished(true);
    }
}

public static class AdsContext
{
    public enum ContextType
    {
        TITLE,
        GAMEPLAY,
        PAUSE
    }

    public static string ContextTypeToStringId(ContextType type)
    {
        return type.ToString().ToLowerInvariant();
    }
}

namespace Common.Managers
{
    public class HeyzapManagerV2 : Manager
    {
        public override void Init()
        {
        }

        // A stand-in video is ready unless a test says none is.
        public bool adsReady = true;

        public bool AreAnyAdsAvaible()
        {
            return adsReady;
        }
    }

    // Ad settings modules: they register nothing.
    public class RetentionNotificationsTextsModule : NoSettingsModule { }
    public class IOSAppURLModule : NoSettingsModule { }
    public class AdsFreeModule : NoSettingsModule { }
    public class GlobalBannerModule : NoSettingsModule { }
    public class AdWaterfallOrdersModule : NoSettingsModule { }
    public class FBFanpageModule : NoSettingsModule { }
    public class AllInOneAdRequirementsModule : NoSettingsModule { }

    public class LevelBasedAdRequirementsModule : NoSettingsModule
    {
        public LevelBasedAdRequirementsModule(List<string> contexts) { }
    }

    public class TimeBasedAdRequirementsModule : NoSettingsModule
    {
        public TimeBasedAdRequirementsModule(List<string> contexts) { }
    }

    public class TapjoyPlacementsModule : NoSettingsModule
    {
        public TapjoyPlacementsModule(string[] placements) { }
    }

    public abstract class NoSettingsModule : ModelModule
    {
        public override void FillModelDescription(Common.Model.ModelDescription descriptions) { }
        public override void OnModelDownloaded() { }
    }
}

namespace Common.Crosspromo
{
    public class CrosspromoManager : Common.Managers.Manager
    {
        public override void Init()
        {
        }

        public void TryToShowIconAt(Canvas canvas, object owner, Vector2 position)
        {
        }

        public void DisposeRunningInstance()
        {
        }
    }
}
