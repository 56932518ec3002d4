/*
 * Draws a product text field and a button that starts a canvas payment for the typed product, with
 * the result going to HandleResult.
 */
using UnityEngine;

namespace Facebook.Unity.Example
{
    class Pay : MenuBase
    {
        /// <summary>
        /// Starts empty and is rewritten in place by the text field through ref on each GUI pass.
        /// </summary>
        private string payProduct = string.Empty;
        
        protected override void GetGui()
        {
            LabelAndTextField("Product: ", ref this.payProduct);

            if (Button("Call Pay"))
            {
                this.CallFBPay();
            }

            UnityEngine.GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            // Sends the product with the "purchaseitem" action and 1 as the quantity, passing null
            // for the five optional values.
            FB.Canvas.Pay(
                this.payProduct,
                "purchaseitem",
                1,
                null,
                null,
                null,
                null,
                null,
                HandleResult);
        }
    }
}
