using Common.Managers.States.UI;

namespace States
{
    /// <summary>
    /// Base connector of the title screen; only named by TitleStateCommonConnector.
    /// </summary>
    public class TitleStateConnector : UIConnector
    {
    }
}
