/*
 * Start parameter carrying a return callback and a flag for no-email support mode.
 */
using Common.Managers.States;

namespace States
{
    public class SupportStateStartParameter : StartParameter
    {
        public delegate void OnReturn();

        public OnReturn onReturn;
        public bool noEmailMode = false;
    }
}
