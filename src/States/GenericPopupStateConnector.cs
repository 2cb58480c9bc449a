/*
 * Holds the references to a two-button popup's buttons and translated texts, and adds no
 * behaviour.
 */
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
  public class GenericPopupStateConnector : UIConnector
  {
    public Button rightButton;
    public Button leftButton;
    public TranslateText rightButtonText;
    public TranslateText leftButtonText;
    public TranslateText message;
    public TranslateText title;

  }
}
