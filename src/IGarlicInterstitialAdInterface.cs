/// <summary>
/// One ad provider as addon_ads sees it. Show reports, through exactly one of the three actions,
/// whether the ad finished, was skipped or failed.
/// </summary>
public interface IGarlicInterstitialAdInterface
{
    void Initialize();
    bool IsAdReady { get; }
    bool Show(System.Action OnShowSuccess, System.Action OnShowSkipped, System.Action OnShowFailed);
}
