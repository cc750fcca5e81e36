/*
 * Plays the two-step intro around stage loading. fadeInTask1 shows the mask and fades in the stage
 * name, and fadeInTask2 fades the mask and scales the name. After fadeInTask2, the fader destroys
 * its own GameObject.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MainSceneFader : SceneFader
{

  [Header("MainSceneFader")]

  public UILabel stageNameLabel;
  public TweenAlpha stageNameTweenAlpha;
  public TweenScale stageNameTweenScale;

  void Start()
  {
  }

  void Update()
  {
  }

  public IEnumerator fadeInTask1()
  {
    this.mask.gameObject.SetActive(true);
    string stageName = "N/A";
    // Guide and coin stages use fixed localization keys. Every other id is looked up by stage
    // number through StageManager.
    kStageId stageId = (kStageId)UserData.current.stageInUse;
    switch (stageId)
    {
      case kStageId.guide:
        stageName = Localization.Get("stage_name_11000");
        break;
      case kStageId.coin:
        stageName = Localization.Get("ui_goldStage");
        break;
      default:
        stageName = CSVManager<StageManager>.sharedManager().getName(UserData.current.stageInUse);
        break;
    }
    this.stageNameLabel.text = stageName;
    this.stageNameTweenAlpha.enabled = true;
    this.stageNameTweenAlpha.from = 0.0f;
    this.stageNameTweenAlpha.to = 1.0f;
    this.stageNameTweenAlpha.ResetToBeginning();
    this.stageNameTweenAlpha.PlayForward();
    // The caller waits for the whole name fade-in before loading the stage.
    yield return new WaitForSeconds(this.stageNameTweenAlpha.duration);
  }
  
  public IEnumerator fadeInTask2()
  {    
    this.maskTweenAlpha.enabled = true;
    this.maskTweenAlpha.ResetToBeginning();
    this.maskTweenAlpha.PlayForward();
    this.stageNameTweenScale.enabled = true;
    this.stageNameTweenScale.ResetToBeginning();
    this.stageNameTweenScale.PlayForward();
    // The wait follows the mask tween only. If the name scale tween runs longer, destroying the
    // object cuts it short.
    yield return new WaitForSeconds(this.maskTweenAlpha.duration);
    // After this, the controller's fader reference points at a destroyed object.
    Destroy(this.gameObject);
  }
}
