/*
 * Registers under the InAppStore static type and implements the store-controller interface with
 * empty bodies. Confirmation, fetching and every InitiatePurchase overload return without doing
 * anything. products only exposes the private collection field.
 */
namespace CyreLor.Purchasing {

	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Purchasing;
	using UnityEngine.Purchasing.Extension;

	public class InAppStore: StaticBehaviour, IStoreController, IInAppStore {

        
        public ProductCollection products
        {
            get
            {
                return productsCollection;
            }
        }

        private ProductCollection productsCollection;

        public override StaticType StaticType
        {
            get
            {
                return CyreLor.StaticType.InAppStore;
            }
        }

        public void ConfirmPendingPurchase(Product product)
        {

        }

        /// <summary>
        /// Neither successCallback nor failCallback is ever invoked here, so a caller waiting on
        /// one gets no response.
        /// </summary>
        public void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback)
        {

        }

        public void InitiatePurchase(string productId)
        {

        }

        public void InitiatePurchase(Product product)
        {

        }

        public void InitiatePurchase(string productId, string payload)
        {

        }

        public void InitiatePurchase(Product product, string payload)
        {

        }
    }
}
