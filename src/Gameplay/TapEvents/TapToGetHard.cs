/*
 * Each mouse press on this object's collider adds one Hard through CurrencyManager.AddHard;
 * release does nothing.
 */
using Common.Managers;
using UnityEngine;

namespace Gameplay.TapEvents
{
    public class TapToGetHard : TapTo
    {
        public override void OnMouseDown()
        {
            Manager.Get<CurrencyManager>().AddHard(1);
        }

        public override void OnMouseUp()
        {
        }
    }
}
