using Game;

namespace ZenmeNia
{
    // The game's front to rewarded videos: whether one is ready, a request answered with its result, and a status
    // refresh whenever the ad service's readiness changes.
    public class TallenorAdsControl
    {
        [Inject]
        public RequestRewardedAdsSignal requestRewardedAdsSignal { get; set; }

        [Inject]
        public RewardedAdResultSignal rewardedAdResultSignal { get; set; }

        [Inject]
        public UpdateRvStatusSignal updateRvStatusSignal { get; set; }

        public bool RVReady
        {
            get { return TabTale.RewardedAds.IsReady; }
        }

        public void Init()
        {
            requestRewardedAdsSignal.AddListener(ShowRewardedAd);
            TabTale.RewardedAds.ReadyChanged += updateRvStatusSignal.Dispatch;
        }

        private void ShowRewardedAd(GameElementData data)
        {
            TabTale.RewardedAds.Show(watched => rewardedAdResultSignal.Dispatch(watched, data));
        }
    }
}
