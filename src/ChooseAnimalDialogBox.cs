/*
 * Keeps a static handle to the one dialog, so the static Activate can show it with free-spin and
 * multiplier values. ChooseAnimal passes the tapped object's number to GameController and hides
 * the dialog.
 */
using UnityEngine;
using System;

public class ChooseAnimalDialogBox : MonoBehaviour
{
  [SerializeField]
  public UILabel FreeSpinCountLabel;
  [SerializeField]
  public UILabel MultiplierCount;

  private static ChooseAnimalDialogBox instance = null;

  void Start()
  {
    instance = this;
    instance.gameObject.SetActive(false);
  }

  public static void Activate(int freeSpinCount, int multiplier, Action a = null)
  {
    instance.gameObject.SetActive(true);
    // Passing -1 for either value keeps that label's current text.
    if (freeSpinCount != -1)
    {
      instance.FreeSpinCountLabel.text = freeSpinCount.ToString();
    }
    if (multiplier != -1)
    {
      instance.MultiplierCount.text = multiplier.ToString();
    }
    if (a != null)
    {
      a();
    }
  }

  public void ChooseAnimal(GameObject animal)
  {
    int choice;

    // A name that is not an integer is sent on as choice -1.
    if (!int.TryParse(animal.name, out choice))
    {
      choice = -1;
    }
    GameController.ControllerInstance.ChooseFreeSpinMode(choice);
    gameObject.SetActive(false);
  }

  void OnDestroy()
  {
    instance = null;
  }
}
