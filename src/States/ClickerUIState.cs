using Common.Managers;
using Common.Managers.Audio;
using Common.Managers.States.UI;
using Gameplay.Audio;
using GameUI;

namespace States
{
/// <summary>
/// Base class for clicker screens. It sets the shared background on start and on unfreeze, and
/// tries a banner at start and then every 30 seconds of update time, where the screen allows one.
/// </summary>
public abstract class ClickerUIState<T> : UIConnectedState<T> where T : UIConnector
{
  private readonly int BANNER_TIMER = 30; // 30 sec
  public bool playSoundOnStart = false;
  public GameSound playSoundOnStartSound;

  private float _passedSeconds;

  protected ClickerUIState()
  {
  }

  protected virtual bool hasBackground
  {
    get { return true; }
  }

  protected virtual bool hasBackgroundOverlay
  {
    get { return true; }
  }

  protected virtual bool canShowBanner
  {
    get { return true; }
  }

  protected virtual bool autoShowAds
  {
    get { return true; }
  }

  protected virtual string contextName
  {
    get { return string.Empty; }
  }

  public override void StartState(Common.Managers.States.StartParameter startParameter)
  {
    base.StartState(startParameter);

    ResetCommonUi();

    // Switching the connector off and on runs OnDisable and OnEnable on it and its children even
    // when it was already active.
    connector.gameObject.SetActive(false);
    connector.gameObject.SetActive(true);
    if (playSoundOnStart)
    {
      PlayGUISound(playSoundOnStartSound);
    }
    // try to show banner
    if (canShowBanner)
    {
      AdsHandler.TryToShowBanner(false);
    }
    // try to show ad
    if (autoShowAds)
    {
      TryToShowAd();
    }
  }

  protected void TryToShowAd()
  {
    AdsHandler.TryToShowVideo(contextName, false);
  }

  public override void UnfreezeState()
  {
    base.UnfreezeState();
    ResetCommonUi();
  }

  public override void UpdateState()
  {
    base.UpdateState();

    // Time.deltaTime is scaled, so the banner count slows or stops with Unity's time scale. The
    // counter resets to 0 rather than subtracting 30, so any overshoot is dropped.
    _passedSeconds += UnityEngine.Time.deltaTime;

    if (canShowBanner && _passedSeconds >= BANNER_TIMER)
    {
      AdsHandler.TryToShowBanner(false);
      _passedSeconds = 0;
    }
  }

  private void ResetCommonUi()
  {

    CommonUIManager commonUIManager = Manager.Get<CommonUIManager>();
    commonUIManager.SetBackground(hasBackground, hasBackgroundOverlay);
  }

  private void PlayGUISound(GameSound gameSound)
  {
    {
      Sound sound = new Sound
      {
        clip = Manager.Get<ClipsManager>().GetClipFor(gameSound),
        mixerGroup = Manager.Get<MixersManager>().uiMixerGroup
      };
      sound.Play();
    }
  }
}
}
