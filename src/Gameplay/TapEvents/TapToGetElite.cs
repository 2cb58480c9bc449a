/*
 * Each mouse press on this object's collider adds one Elite through CurrencyManager.AddElite;
 * release does nothing.
 */
using Common.Managers;
using UnityEngine;

namespace Gameplay.TapEvents
{
    public class TapToGetElite : TapTo
    {
        public override void OnMouseDown()
        {
            Manager.Get<CurrencyManager>().AddElite(1);
        }

        public override void OnMouseUp()
        {
        }
    }
}
