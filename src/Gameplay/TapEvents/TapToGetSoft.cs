/*
 * Each mouse press on this object's collider adds one Soft through CurrencyManager.AddSoft;
 * release does nothing.
 */
using Common.Managers;
using UnityEngine;

namespace Gameplay.TapEvents
{
    public class TapToGetSoft : TapTo
    {
        public override void OnMouseDown()
        {
            Manager.Get<CurrencyManager>().AddSoft(1);
        }

        public override void OnMouseUp()
        {
        }
    }
}
