/*
 * Checks the ruby shop: which rows it lists, how one promo product replaces its normal product and
 * is listed last, how purchases succeed or fail, how the promo timer rolls over to a new promo,
 * and what survives a restart. Rows reads the shop screen as "rubies price" strings, and Hidden
 * returns the normal products switched off in the shop. StandInStore.ApproveNextPurchase must be
 * called before a buy click for that purchase to complete; without it the purchase fails.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Managers;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class ShopTests : GameTest
    {
        static IAPStoreManager Store => IAPStoreManager.Instance;

        // Each shop row as "rubies price".
        static List<string> Rows()
        {
            var rows = new List<string>();
            // Rows appear in child order under ShopScreen/products, so the list order is the
            // on-screen order.
            foreach (Transform row in Find("ShopScreen/products").transform)
            {
                rows.Add(row.Find("rubies").GetComponent<TMP_Text>().text + " " + row.Find("buyButton/price").GetComponent<TMP_Text>().text);
            }
            return rows;
        }

        /// <summary>
        /// For example "promo.pack1" maps to "normal.pack1", the normal product that the promo
        /// hides.
        /// </summary>
        static string NormalOf(string promo) => promo.Replace("promo.", "normal.");

        /// <summary>
        /// Keys of normal products with productEnabledInShop false; a single entry means one normal
        /// product is hidden by the active promo.
        /// </summary>
        static string[] Hidden() => Store.normalProducts.Where(p => !p.Value.productEnabledInShop).Select(p => p.Key).ToArray();

        [Fact]
        public void TheShopListsTheShownProductsAndThePromoLast()
        {
            Start();
            string promo = Store.activePromoProductConfig.productId;

            Click("addMoreCoinsButton");

            // Two normal rows come first and the promo row is last; which rows appear depends on
            // which promo was picked.
            var expected = promo == "promo.pack1" ? new[] { "550 $4.99", "1200 $9.99", "200 $0.49" } : new[] { "100 $0.99", "1200 $9.99", "1100 $2.49" };
            Assert.Equal(expected, Rows());
            Click("ShopScreen/returnButton");
            Assert.Null(Game.Find("ShopScreen"));
            // The special offer button opens the same list.
            Click("specialOfferButton");
            Assert.Equal(expected, Rows());
        }

        [Fact]
        public void AnUnpaidPurchaseFailsAndTheRowSaysSo()
        {
            Start();
            Click("addMoreCoinsButton");

            // With no approval queued the first row's purchase is declined.
            Click("ShopScreen/buyButton");

            Assert.Equal("Purchase failed: PaymentDeclined", Text("ShopScreen/message"));
            Assert.Equal(0, Currency.hardCoins);
        }

        [Fact]
        public void ACompletedPurchaseGrantsRubiesAndThePromoEndsItsOffer()
        {
            Start();
            var promo = Store.activePromoProductConfig;
            Click("addMoreCoinsButton");

            StandInStore.ApproveNextPurchase();
            Click("ShopScreen/buyButton");
            // The first row grants exactly the rubies it shows.
            Assert.Equal(int.Parse(Text("ShopScreen/rubies")), Currency.hardCoins);
            double before = Currency.hardCoins;
            StandInStore.ApproveNextPurchase();
            // #3 is the third row, the promo, since the promo is listed last.
            Click("ShopScreen/buyButton#3");

            Assert.Equal(before + promo.value, Currency.hardCoins);
            Assert.True(promo.productBought);
            // Once the promo is bought no normal product stays hidden and the special offer button
            // is gone.
            Assert.Empty(Hidden());
            Click("ShopScreen/returnButton");
            Assert.Null(Game.Find("specialOfferButton"));
            Click("addMoreCoinsButton");
            Assert.Equal(new[] { "100 $0.99", "550 $4.99", "1200 $9.99" }, Rows());
        }

        [Fact]
        public void TheOfferShowsItsTimeLeftAndANewPromoFollowsWhenItRunsOut()
        {
            Start();
            // The timer shows hours and minutes left on the promo.
            Assert.Equal("1 h 59 m", Text("specialOfferButton/specialOfferTimer"));
            var picked = new HashSet<string>();

            // A new pick can repeat the old promo, so up to 20 expiries are tried until two
            // different ids are seen.
            for (int i = 0; i < 20 && picked.Count < 2; i++)
            {
                Manager.Get<TimeManager>().SetEndTime(TimeManager.TimerType.IAP_PROMO, 0f);
                // Two frames let the store notice the expiry and pick a promo.
                Game.Run(2 * Game.FrameTime);
                string promo = Store.activePromoProductConfig.productId;
                picked.Add(promo);
                // After each pick exactly the matching normal product is hidden.
                Assert.Equal(new[] { NormalOf(promo) }, Hidden());
            }

            Assert.Equal(2, picked.Count);
            Assert.Equal("1 h 59 m", Text("specialOfferTimer"));
        }

        [Fact]
        public void TheSavedPromoAndItsStateComeBackAfterARestart()
        {
            Start();
            string promo = Store.activePromoProductConfig.productId;

            // The active promo id and the hidden product are both restored from saved state.
            Restart();
            Assert.Equal(promo, Store.activePromoProductConfig.productId);
            Assert.Equal(new[] { NormalOf(promo) }, Hidden());
            Click("addMoreCoinsButton");
            StandInStore.ApproveNextPurchase();
            Click("ShopScreen/buyButton#3");

            Restart();
            Assert.Equal(promo, Store.activePromoProductConfig.productId);
            Assert.True(Store.activePromoProductConfig.productBought);
            Assert.Empty(Hidden());
            Assert.Null(Game.Find("specialOfferButton"));

            // Expiring the timer before restarting gives a fresh unbought promo, one hidden
            // product and the offer button again.
            Manager.Get<TimeManager>().SetEndTime(TimeManager.TimerType.IAP_PROMO, 0f);
            Restart();
            Assert.False(Store.activePromoProductConfig.productBought);
            Assert.Single(Hidden());
            Assert.NotNull(Game.Find("specialOfferButton"));
        }
    }
}
