/*
 * Confirmation dialog for a soft reset: on start it compares the elite coins a reset would yield
 * now with what the player already has and picks one of four layouts, shows the floored yield and
 * wires the buttons. Ok and not-yet only close the dialog; activate plays the reset animation on
 * the main canvas, performs the reset and closes.
 */
using System;
using Common.Managers.States;
using Common.Managers;
using UnityEngine;

namespace States
{
    public class SoftResetConfirmationState : ClickerUIState<SoftResetConfirmationStateConnector>
    {
        private CurrencyManager _currencyManager;

        protected override bool hasBackground { get { return false; } }
        protected override bool hasBackgroundOverlay { get { return false; } }
        protected override bool autoShowAds { get { return false; } }

        //LIFE CYCLE

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            _currencyManager = Manager.Get<CurrencyManager>();
            double currentOutput = Manager.Get<CurrencyManager>().GetSoftResetOutput();

            // For players who earned elites before, the full layout needs a yield above twice the
            // held elites, e.g. 30 held needs more than 60; otherwise a yield of 1 or more counts
            // as too little.
            if( _currencyManager.lifeTimeEliteCoins > 0.0d )
            {
                if(_currencyManager.eliteCoins * 2.0d < currentOutput )
                {
                    connector.EnoughEliteFound();
                }
                else if( currentOutput >= 1.0d )
                {
                    connector.FoundTooLittleElites();
                }
                else
                {
                    connector.NotEnoughEliteFoundYet();
                }
            }
            else
            {
                // First reset: a yield from 1 to below 100 gets the under-100 layout, 100 or more
                // the full layout, and below 1 nothing can be activated.
                if( currentOutput >= 1.0d )
                {
                    if( currentOutput < 100.0d )
                    {
                        connector.FoundLessThan100Elites();
                    }
                    else
                    {
                        connector.EnoughEliteFound();
                    }
                }
                else
                {
                    connector.NotEnoughEliteFoundYet();
                }
            }

            // Floored so a yield of 99.7 shows as 99.
            connector.eliteAmountText.text = Math.Floor( currentOutput ).ToFormattedString("0");

            connector.onOkButtonClicked = OnReturn;
            connector.onNotYetButtonClicked = OnReturn;
            connector.onActivateButtonClicked = OnSoftReset;
        }

        private void OnReturn()
        {
            Manager.Get<StateMachineManager>().PopState();
        }

        private void OnSoftReset()
        {
            // The animation is parented to the main canvas rather than this dialog, keeping its
            // local layout (worldPositionStays false), and is created before the reset and the
            // pop.
            Instantiate(connector.softResetAnimation.gameObject, 
                Manager.Get<CanvasManager>().canvas.transform, false);
            Manager.Get<CurrencyManager>().SoftReset();
            Manager.Get<StateMachineManager>().PopState();
        }
    }
}
