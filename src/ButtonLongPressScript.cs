/*
 * Turns presses on the spin button into a single spin, or, when held, into opening a picker for
 * the auto-spin count. It keeps the button and tagline labels in step with GameController's
 * AutoSpinCount. OnPress records the press time and measures the hold on release. A long hold
 * opens the picker tween, SelectSpinNo stores the chosen count and raises the long-spin event, and
 * a short press clears the count and raises the click event. Pausing the app during auto-spin
 * drops back to normal spin.
 */
using UnityEngine;
using System;

public class ButtonLongPressScript : MonoBehaviour
{
  [SerializeField]
  public TweenScale SpinCountTween;

  [SerializeField]
  public UILabel TaglineLabelText;

  [SerializeField]
  public UILabel ButtonLabelText;

  float _longClickDuration = 0.5f;
  /// <summary>
  /// Stays -1 until the first press. Time.realtimeSinceStartup is used, so the hold length ignores
  /// Time.timeScale.
  /// </summary>
  float _lastPress = -1.0f;

  void OnPress(bool pressed)
  {
    if (pressed)
    {
      _lastPress = Time.realtimeSinceStartup;
    }
    else
    {
      // A release counts only while a spin is running, or while no queued command is waiting or
      // running. Otherwise it is dropped.
      if ((GameController.ControllerInstance.spinStates == SpinStatesTypes.Spinning) || ((CommandQueue.queue.Count == 0) && !CommandQueue.isRunning))
      {
        float timeDifference = Time.realtimeSinceStartup - _lastPress;
        // A hold strictly longer than 0.5 s, for example 0.6 s, is a long press. A hold of 0.5 s
        // or less is a click.
        if (timeDifference > _longClickDuration)
        {
          DoLongPress();
        }
        else
        {
          ClickOneTime();
        }
      }
    }
  }

  void DoLongPress()
  {
    // The picker opens only in normal spin mode while the reels are idle. A long press at any
    // other time does nothing.
    if ((GameController.ControllerInstance.GameStates == GameStatesTypes.NormalSpin) && (GameController.ControllerInstance.spinStates == SpinStatesTypes.Idle))
    {
      SpinCountTween.PlayForward();
    }
  }

  void ClickOneTime()
  {
    GameController.ControllerInstance.AutoSpinCount = 0;
    ButtonLabelText.text = "SPIN";
    TaglineLabelText.text = "Hold For\nAuto Spin";
    SpinCountTween.PlayReverse();
    EventManager.SpinButtonClicked();
  }

  void BonusGameExited()
  {
    GameController.ControllerInstance.AutoSpinCount = 0;
    ButtonLabelText.text = "SPIN";
    TaglineLabelText.text = "Hold For\nAuto Spin";
  }

  public void SelectSpinNo(GameObject spinCountObj)
  {
    // Convert.ToInt32 throws if the object's name is not an integer. A number other than 10, 25,
    // 50, 100 or 200 leaves the count as it was, but the labels still switch to STOP.
    int selectedAutoSpinCount = System.Convert.ToInt32(spinCountObj.name);

    if (selectedAutoSpinCount == 10)
    {
      GameController.ControllerInstance.AutoSpinCount = 10;
    }
    else if (selectedAutoSpinCount == 25)
    {
      GameController.ControllerInstance.AutoSpinCount = 25;
    }
    else if (selectedAutoSpinCount == 50)
    {
      GameController.ControllerInstance.AutoSpinCount = 50;
    }
    else if (selectedAutoSpinCount == 100)
    {
      GameController.ControllerInstance.AutoSpinCount = 100;
    }
    else if (selectedAutoSpinCount == 200)
    {
      GameController.ControllerInstance.AutoSpinCount = 200;
    }

    SpinCountTween.PlayReverse();
    ButtonLabelText.text = "STOP";
    TaglineLabelText.text = "Autoplay\n" + GameController.ControllerInstance.AutoSpinCount;

    EventManager.SpinButtonLong();

    GoogleAnalytics.gaInstance.TrackEvent("AutoSpin" , "SpinCount " + selectedAutoSpinCount);
  }

  public void UpdateText()
  {
    ButtonLabelText.text = "STOP";
    TaglineLabelText.text = "Autoplay\n" + GameController.ControllerInstance.AutoSpinCount;
  }

  void OnApplicationPause(bool status)
  {
    if ((GameController.ControllerInstance != null) && GameController.ControllerInstance.GameStates == GameStatesTypes.AutoSpin)
    {
      GameController.ControllerInstance.GameStates = GameStatesTypes.NormalSpin;
      GameController.ControllerInstance.spinningManager.SetNormalSpin();
      GameController.ControllerInstance.AutoSpinCount = 0;
      ButtonLabelText.text = "SPIN";
      TaglineLabelText.text = "Hold For\nAuto Spin";
    }
  }
}
