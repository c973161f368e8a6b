namespace CyreLor.Purchasing {

	using System;
	using UnityEngine;
	using UnityEngine.Purchasing;
	using UnityEngine.Purchasing.Extension;
	
	/// <summary>
	/// Starts Unity IAP once the profile is loaded, fills purchase data with store details and
	/// grants bought products.
	/// </summary>
	public class InAppListener : StaticBehaviour, IInAppListener, IStoreListener
	{
		#region Extensions
		private IAppleExtensions            m_AppleExtensions;
		private IMoolahExtension            m_MoolahExtensions;
		private ISamsungAppsExtensions      m_SamsungExtensions;
		private IMicrosoftExtensions         m_MicrosoftExtensions;
		private IUnityChannelExtensions     m_UnityChannelExtensions;
		private ITransactionHistoryExtensions m_TransactionHistoryExtensions;
		#endregion

		DataPurchases dataPurchases;

		public override StaticType StaticType
		{
			get
			{
				return CyreLor.StaticType.InAppListener;
			}
		}

		public bool IsInited => IsInitialized();
        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);
			// Init needs profile data, so it waits for this message.
			if (message == Message.ProfileLoaded)
			{
				Init();
			}
		}

		void Start () => ExtensionsBase.AddSubscriber(CyreLor.StaticType.ProfileCommon, this);
			
		// Called when Unity IAP is ready to make purchases.
		static IStoreController storeController;          
		// Provides access to the payment-store-specific extensions.
		static IExtensionProvider storeExtensionProvider; 

		void Init()
		{
			
			dataPurchases = ExtensionsBase.GetDatas<DataPurchases>(ReferenceType.Purchases);
			Debug.LogWarning(name + " Init");
			// The controller is static, so it outlives this instance and later instances skip
			// initialising again.
			if (storeController == null)
				InitializePurchasing();
		}

		public IInAppItem GetProductById(string id)
		{
			if (storeController == null)
			{
				Debug.LogError("Purchacing is not initialized yet!");
				return null;
			}
			// WithID returns null for an id the store does not know.
			Product product = storeController.products.WithID(id);
			if (product == null)
			{
				Debug.LogErrorFormat("Product with id '{0}' is absent!", id);
				return null;
			}

			string title = product.metadata.localizedTitle;
			string priceWithCurrency = product.metadata.localizedPrice + " " + product.metadata.isoCurrencyCode;
			string isoCurrency = product.metadata.isoCurrencyCode;
			decimal price = product.metadata.localizedPrice;
			// The country code is always left empty.
			string countryCode = "";
			bool availableToPurchase = product.availableToPurchase;

			return new InAppItem(id, title, priceWithCurrency, isoCurrency, price, countryCode, availableToPurchase);
		}

		public void InitializePurchasing()
		{
			Debug.LogWarning("InitializePurchasing".FormatString("color:magenta"), this);
			if (IsInitialized())
			{   
				return;
			}
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			// Add a product to sell / restore by way of its identifier, associating the general identifier
			// with its store-specific identifiers.
			for (int i = 0; i < dataPurchases.Items.Count; i++)
			{
				// Every item must be a DataPurchase; items without a Reference are never
				// registered with the store.
				var purchase = dataPurchases.Items[i] as DataPurchase;
				if (purchase.Reference != null)
                {
					var reference = purchase.Reference;
					builder.AddProduct(reference.Id, reference.ProductType);
                }
			}
			

			// Answers arrive asynchronously in OnInitialized or OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);
		}

		private bool IsInitialized()
		{
			// OnInitialized sets both together.
			return storeController != null && storeExtensionProvider != null;
		}

		public void BuyPurchase(string id)
		{
			// Buy the non-consumable product using its general identifier. Expect a response either 
			// through ProcessPurchase or OnPurchaseFailed asynchronously.
			// Notice how we use the general product identifier in spite of this ID being mapped to
			// custom store-specific identifiers above.
			BuyProductID(id);
		}


		void BuyProductID(string productId)
		{
			// If Purchasing has been initialized ...
			if (IsInitialized())
			{
				// ... look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				Product product = storeController.products.WithID(productId);

				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
					// asynchronously.
					storeController.InitiatePurchase(product);
				}
				// Otherwise ...
				else
				{
					// ... report the product look-up failure situation  
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			// Otherwise ...
			else
			{
				// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
				// retrying initiailization.
				Debug.Log("BuyProductID FAIL. Not initialized.");
			}
		}
		
		public void RestorePurchases()
		{
			// If Purchasing has not yet been set up ...
			if (!IsInitialized())
			{
				// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
				Debug.Log("RestorePurchases FAIL. Not initialized.");
				return;
			}

			// If we are running on an Apple device ... 
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
			    Application.platform == RuntimePlatform.OSXPlayer)
			{
				// ... begin restoring purchases
				Debug.Log("RestorePurchases started ...");

				// Fetch the Apple store-specific subsystem.
				var apple = storeExtensionProvider.GetExtension<IAppleExtensions>();
				// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
				// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
				apple.RestoreTransactions((result) => {
					// The first phase of restoration. If no more responses are received on ProcessPurchase then 
					// no purchases are available to be restored.
					Debug.Log("RestorePurchases continuing: " + result +
					          ". If no further messages, no purchases available to restore.");
				});
			}
			// Otherwise ...
			else
			{
				// We are not running on an Apple device. No work is necessary to restore purchases.
				Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}

		//  
		// --- IStoreListener
		//

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			// Purchasing has succeeded initializing. Collect our Purchasing references.
			Debug.LogFormat("OnInitialized: PASS! Products: '{0}'", controller.products.all.Length);
			// Overall Purchasing system, configured with products for this application.
			storeExtensionProvider = extensions;
			// Must be set before the loop below, because GetProductById returns null until it is.
			storeController = controller;
			// Store specific subsystem, for accessing device-specific store features.
			m_AppleExtensions    = extensions.GetExtension<IAppleExtensions>();
			m_SamsungExtensions  = extensions.GetExtension<ISamsungAppsExtensions>();
			m_MoolahExtensions   = extensions.GetExtension<IMoolahExtension>();
			m_MicrosoftExtensions = extensions.GetExtension<IMicrosoftExtensions>();
			m_UnityChannelExtensions = extensions.GetExtension<IUnityChannelExtensions>();
			m_TransactionHistoryExtensions = extensions.GetExtension<ITransactionHistoryExtensions>();

			// Subscribers hear this before the purchase data below is filled in.
			Event(Message.InAppInitialized);
			
			// A data entry whose id the store lacks gets null from SetInfo's argument.
			foreach (DataPurchase data in dataPurchases.Items)
			{
				var item = GetProductById(data.ReferenceId);

				data.SetInfo(item);

				var p = storeController.products.WithID(data.ReferenceId);
			}

		}

		/// <summary>
		/// In the editor the result is replaced by whether the item is owned. Inactive: an owned
		/// item is returned. Active: it is granted if not owned, then each periodic reward above
		/// zero queues a congratulation page.
		/// </summary>
		void CheckSubscribtion(DataPurchase dataPurchase, bool result)
		{
			if (Application.isEditor)
				result = dataPurchase.Count > 0;


			if (!result)
			{
				if (dataPurchase.Count > 0)
					dataPurchase.Return(Payer);
			}
			else
			{
				if (dataPurchase.Count == 0) dataPurchase.Final(Payer);
				var rewards = dataPurchase.GetPeriodic(Payer);
				if (rewards != null)
					foreach (ReferenceRewardUniversal reward in rewards.Items)
						if (reward.Amount > 0) ExtensionsBase.Instance<IEventsQueue>(CyreLor.StaticType.EventsQueue).AddToQueue(CyreLor.StaticType.UI, Message.RequestPage, false, Page.CongratulationReward, Page.Main, reward);
			}
		}


		public void OnInitializeFailed(InitializationFailureReason error)
		{
			// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
			Debug.LogErrorFormat("OnInitializeFailed InitializationFailureReason: {0}!", error);
		}


		/// <summary>
		/// The id must be known to the store controller. The item is granted only when analytics
		/// validation passes, and the purchase is sent to analytics either way.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			string idProduct = args.purchasedProduct.definition.id;
			Debug.LogErrorFormat("'{0}' ProcessPurchase!", idProduct);
			var product = GetProductById(idProduct);
			product.TransactionID = args.purchasedProduct.transactionID;

			if (ExtensionsBase.Instance<IAnalitycs>(CyreLor.StaticType.Analitycs).Validate(product))
				ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, idProduct).Final(Payer, product.TransactionID);

			ExtensionsBase.Instance<IAnalitycs>(CyreLor.StaticType.Analitycs).SendPurchase(product);

			// Complete tells Unity IAP the purchase is finished, so it is not delivered again.
			return PurchaseProcessingResult.Complete;   

		}

		
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}
	}
}
