/*
 * Each mouse press on this object's collider adds 1 through CurrencyManager.AddPerSec; release
 * does nothing.
 */
using Common.Managers;
using UnityEngine;

namespace Gameplay.TapEvents
{
    public class TapToGetPerSec : TapTo
    {
        public override void OnMouseDown()
        {
            Manager.Get<CurrencyManager>().AddPerSec(1);
        }

        public override void OnMouseUp()
        {
        }


    }
}
