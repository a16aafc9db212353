/*
 * Connects the game to Unity Purchasing so that players can buy four consumable honey dew packages
 * and have them credited. Awake makes the first instance the shared one and starts store setup,
 * which runs asynchronously. The store later calls OnInitialized, which keeps the controller and
 * copies store metadata onto the packages configured in the inspector. Purchase requests are
 * refused until setup has finished and while another purchase is pending. The store answers
 * through ProcessPurchase or OnPurchaseFailed, and each of these can clear the pending flag. A
 * completed purchase adds the package amount to the persisted balance, reports the change, shows a
 * success dialog and sends an analytics event.
 */
using UnityEngine;
using UnityEngine.Purchasing;

using System;

using System.Collections.Generic;

using I2.Loc;

using DorneBex.BaF.Persistence;
using DorneBex.BaF.UI;
using DorneBex.BaF.Audio;
using DorneBex.Utils;

// Deriving this class from IStoreListener enables it to receive messages from Unity Purchasing.
namespace DorneBex.BaF.Premium {
    public class UnityIAPIntegration : MonoBehaviour, IStoreListener {
        /// <summary>
        /// Set only by the first Awake; later instances leave it as it is and skip store setup.
        /// </summary>
        private static UnityIAPIntegration g_Instance;
        
        /// <summary>
        /// Store product IDs per platform; the iOS, Google Play and Windows sets hold the same
        /// strings here, and each is paired with its store name in InitializePurchasing.
        /// </summary>
        private static readonly string PRODUCT_ID_IOS_HONEY_DEW_PACKAGE_S = "de.dornebexgames.beefense.honeydew.small";
        private static readonly string PRODUCT_ID_IOS_HONEY_DEW_PACKAGE_M = "de.dornebexgames.beefense.honeydew.medium";
        private static readonly string PRODUCT_ID_IOS_HONEY_DEW_PACKAGE_L = "de.dornebexgames.beefense.honeydew.large";
        private static readonly string PRODUCT_ID_IOS_HONEY_DEW_PACKAGE_XXL = "de.dornebexgames.beefense.honeydew.extralarge";

        private static readonly string PRODUCT_ID_GOOGLEPLAY_HONEY_DEW_PACKAGE_S = "de.dornebexgames.beefense.honeydew.small";
        private static readonly string PRODUCT_ID_GOOGLEPLAY_HONEY_DEW_PACKAGE_M = "de.dornebexgames.beefense.honeydew.medium";
        private static readonly string PRODUCT_ID_GOOGLEPLAY_HONEY_DEW_PACKAGE_L = "de.dornebexgames.beefense.honeydew.large";
        private static readonly string PRODUCT_ID_GOOGLEPLAY_HONEY_DEW_PACKAGE_XXL = "de.dornebexgames.beefense.honeydew.extralarge";

        private static readonly string PRODUCT_ID_WINDOWS_STORE_HONEY_DEW_PACKAGE_S = "de.dornebexgames.beefense.honeydew.small";
        private static readonly string PRODUCT_ID_WINDOWS_STORE_HONEY_DEW_PACKAGE_M = "de.dornebexgames.beefense.honeydew.medium";
        private static readonly string PRODUCT_ID_WINDOWS_STORE_HONEY_DEW_PACKAGE_L = "de.dornebexgames.beefense.honeydew.large";
        private static readonly string PRODUCT_ID_WINDOWS_STORE_HONEY_DEW_PACKAGE_XXL = "de.dornebexgames.beefense.honeydew.extralarge";

        /// <summary>
        /// Text of the most recent initialization or purchase failure reason, exposed through
        /// lastError; null until a failure occurs.
        /// </summary>
        private string m_LastError;
        /// <summary>
        /// Balance last passed to PropagateHoneyDewChange; the difference between it and the new
        /// balance is reported as the change amount.
        /// </summary>
        private int m_PreviousHoneyDewAmount;
        private IStoreController m_StoreController; // The Unity Purchasing system.
        private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
        /// <summary>
        /// True from the start of a purchase until the store reports a result, so that a second
        /// purchase cannot start in the meantime.
        /// </summary>
        private bool m_PurchaseActive;
        /// <summary>
        /// Maps each product type to its Windows Store product ID.
        /// </summary>
        private Dictionary<PremiumProductType, string> m_WSAProductMapping = new Dictionary<PremiumProductType, string>() {
            { PremiumProductType.HoneyDewPackageSmall, PRODUCT_ID_WINDOWS_STORE_HONEY_DEW_PACKAGE_S },
            { PremiumProductType.HoneyDewPackageMedium, PRODUCT_ID_WINDOWS_STORE_HONEY_DEW_PACKAGE_M },
            { PremiumProductType.HoneyDewPackageLarge, PRODUCT_ID_WINDOWS_STORE_HONEY_DEW_PACKAGE_L },
            { PremiumProductType.HoneyDewPackageExtraLarge, PRODUCT_ID_WINDOWS_STORE_HONEY_DEW_PACKAGE_XXL }
        };

        /// <summary>
        /// Packages set in the inspector; they are matched to store products by the enum name of
        /// their id and receive store metadata in OnInitialized.
        /// </summary>
        [SerializeField]
        private List<PremiumCurrencyPackage> m_Products;

        private void Awake() {
            if ( g_Instance == null ) {
                g_Instance = this;
                Debug.Log( "Initialising In-App Purchases..." );
                // Initialization only starts here, so the store is not yet usable when the balance
                // is read below.
                InitializePurchasing();
                m_PreviousHoneyDewAmount = PersistenceManager.GetHoneyDewAmount();
            }
        }

        public void InitializePurchasing() {
            // Both references are set only in OnInitialized, so a call after a successful setup
            // returns at once.
            if ( IsInitialized() ) {
                return; // Don't initialize twice
            }

            ConfigurationBuilder builder = ConfigurationBuilder.Instance( StandardPurchasingModule.Instance() );

            // The generic ID is the enum name, and PurchaseProduct, GetPremiumCurrencyPackage and
            // OnInitialized look products up by that name; the IDs table maps it to each store's
            // own product ID.
            builder.AddProduct( PremiumProductType.HoneyDewPackageSmall.ToString(), ProductType.Consumable, new IDs() {
                { PRODUCT_ID_GOOGLEPLAY_HONEY_DEW_PACKAGE_S, GooglePlay.Name },
                { PRODUCT_ID_IOS_HONEY_DEW_PACKAGE_S, AppleAppStore.Name },
                { PRODUCT_ID_WINDOWS_STORE_HONEY_DEW_PACKAGE_S, WindowsStore.Name }
            } );
            builder.AddProduct( PremiumProductType.HoneyDewPackageMedium.ToString(), ProductType.Consumable, new IDs() {
                { PRODUCT_ID_GOOGLEPLAY_HONEY_DEW_PACKAGE_M, GooglePlay.Name },
                { PRODUCT_ID_IOS_HONEY_DEW_PACKAGE_M, AppleAppStore.Name },
                { PRODUCT_ID_WINDOWS_STORE_HONEY_DEW_PACKAGE_M, WindowsStore.Name }
            } );
            builder.AddProduct( PremiumProductType.HoneyDewPackageLarge.ToString(), ProductType.Consumable, new IDs() {
                { PRODUCT_ID_GOOGLEPLAY_HONEY_DEW_PACKAGE_L, GooglePlay.Name },
                { PRODUCT_ID_IOS_HONEY_DEW_PACKAGE_L, AppleAppStore.Name },
                { PRODUCT_ID_WINDOWS_STORE_HONEY_DEW_PACKAGE_L, WindowsStore.Name }
            } );
            builder.AddProduct( PremiumProductType.HoneyDewPackageExtraLarge.ToString(), ProductType.Consumable, new IDs() {
                { PRODUCT_ID_GOOGLEPLAY_HONEY_DEW_PACKAGE_XXL, GooglePlay.Name },
                { PRODUCT_ID_IOS_HONEY_DEW_PACKAGE_XXL, AppleAppStore.Name },
                { PRODUCT_ID_WINDOWS_STORE_HONEY_DEW_PACKAGE_XXL, WindowsStore.Name },
            } );

            // The result comes later through OnInitialized or OnInitializeFailed on this listener.
            UnityPurchasing.Initialize( this, builder );

            Debug.Log( "InitializePurchasing: Starting initialization.." );
        }

        public bool IsInitialized() {
            // Both references are assigned together in OnInitialized.
            return ((m_StoreController != null) && (m_StoreExtensionProvider != null));
        }

        public void PurchaseProduct( PremiumProductType in_Product ) {
            // The enum name is the generic product ID registered in InitializePurchasing.
            PurchaseProduct( in_Product.ToString() );
        }

        private void PurchaseProduct( string productId ) {
            try {
                // If Purchasing has been initialized
                if ( IsInitialized() && !m_PurchaseActive ) {
                    // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
                    Product product = m_StoreController.products.WithID( productId );

                    // If the look up found a product for this device's store and that product is ready to be sold ... 
                    if ( product != null && product.availableToPurchase ) {
                        Debug.Log( string.Format( "Purchasing product asychronously: '{0}'", product.definition.id ) );
                        // Set before InitiatePurchase, so that if the store reports a result
                        // during the call and clears the flag, this assignment does not overwrite
                        // that.
                        m_PurchaseActive = true;
                        // ... buy the product
                        m_StoreController.InitiatePurchase( product );
                    }
                        // ... report the product look-up failure situation  
                    else {
                        Debug.Log( "PurchaseProduct: FAIL. Not purchasing product, either is not found or is not available for purchase" );
                    }
                }
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initiailization.
                else {
                    // Also reached while a purchase is pending, even though the message mentions
                    // only initialization.
                    Debug.Log( "PurchaseProduct: FAIL. Not initialized." );
                }
            }
            catch ( Exception e ) {
                // Exceptions from the lookup or from InitiatePurchase are logged and not rethrown,
                // so the caller gets no failure signal.
                Debug.Log( "PurchaseProduct: FAIL. Exception during purchase. " + e );
            }
        }

        // Restore purchases previously made by this customer.
        // Some platforms automatically restore purchases. Apple currently requires explicit purchase restoration for IAP.
        public void RestorePurchases() {
            // If purchasing has not yet been set up
            if (!IsInitialized()) {
                // Restoring needs the extension provider, which exists only after OnInitialized.
                Debug.Log( "RestorePurchases FAIL. Not initialized." );
                return;
            }

            // If we are running on an Apple device...
            if ((Application.platform == RuntimePlatform.IPhonePlayer) ||
                (Application.platform == RuntimePlatform.OSXPlayer)) {
                // ... start restoring purchases
                Debug.Log( "RestorePurchases started ..." );

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                    // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                    // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                    apple.RestoreTransactions( ( result ) => {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log( "RestorePurchases continuing: " + result + ". " +
                "If no further messages, no purchases available to restore." );
                });
            }
            else {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log( "RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform );
            }
        }

        /// <summary>
        /// Linear search by enum value: returns the first match, or logs an error and returns null
        /// when no package is configured for it.
        /// </summary>
        public PremiumCurrencyPackage GetPremiumCurrencyPackage( PremiumProductType in_ProductId ) {
            for ( int i = 0; i < m_Products.Count; i++ ) {
                if ( m_Products[i].id == in_ProductId ) {
                    return m_Products[i];
                }
            }

            Debug.LogError( "PremiumCurrencyPackage not found: " + in_ProductId.ToString() );
            return null;
        }

        /// <summary>
        /// Compares each package id's enum name with the string, because store callbacks supply
        /// product IDs in that form.
        /// </summary>
        public PremiumCurrencyPackage GetPremiumCurrencyPackage( string in_ProductId ) {
            for ( int i = 0; i < m_Products.Count; i++ ) {
                if ( string.Equals( m_Products[i].id.ToString(), in_ProductId.ToString() ) ) {
                    return m_Products[i];
                }
            }

            Debug.LogError( "PremiumCurrencyPackage not found: " + in_ProductId );
            return null;
        }

        private void ProcessPurchase( string in_ProductId ) {
            // A null package means the store product has no inspector entry, and in that case
            // nothing is credited.
            PremiumCurrencyPackage package = GetPremiumCurrencyPackage( in_ProductId );
            if ( package != null ) {

                try {
                    PersistenceManager.AddHoneyDew( package.amount );
                    Debug.Log( "new balance: " + PersistenceManager.GetHoneyDewAmount() );

                    // Example: the previous balance is 100 and the package gives 50, with nothing
                    // else changed, so the new balance is 150 and the change is 50. The change
                    // covers everything since the last recorded balance, not only this package.
                    int newHoneyDewAmount = PersistenceManager.GetHoneyDewAmount();
                    PersistenceManager.PropagateHoneyDewChange( newHoneyDewAmount, (newHoneyDewAmount - m_PreviousHoneyDewAmount) );
                    m_PreviousHoneyDewAmount = newHoneyDewAmount;

                    // notify the player of a successful purchase
                    ModalDialog successDlg = ModalDialogManager.Create( ModalDialogType.Generic, null, ButtonConfigType.Ok, ScriptLocalization.ModalDlg_PurchaseSuccessful.Messsage );
                    // The purchase sound plays when the dialog opens, not at this point.
                    successDlg.OnModalDialogOpened += HandleSuccessMessageOpened;
                    // Analytics: Money is spent on Honey Dew packages
                    UnityServices.UnityAnalyticsIntegration.CustomEvent( UnityServices.UnityAnalyticsIntegration.EVENT_HONEY_DEW_PURCHASED, new Dictionary<string, object>() {
                    { UnityServices.UnityAnalyticsIntegration.PARAMETER_HONEY_DEW_PACKAGE_ID, package.id }
                } );

                    // Lets the next PurchaseProduct call go through.
                    m_PurchaseActive = false;
                }
                catch ( Exception e ) {
                    ExceptionHandler.HandleException( e );
                }
            }
        }

        public void OnInitializeFailed( InitializationFailureReason error ) {
            // Stored for lastError; IsInitialized stays false, so purchase requests keep being
            // refused.
            m_LastError = error.ToString();
            Debug.LogError( "OnInitializeFailed InitializationFailureReason:" + error );
        }

        public PurchaseProcessingResult ProcessPurchase( PurchaseEventArgs args ) {
            ProcessPurchase( args.purchasedProduct.definition.id );
            // Returning Complete tells Unity Purchasing that the transaction is finished, so it is
            // not delivered again as pending.
            return PurchaseProcessingResult.Complete;
        }

        private void HandleSuccessMessageOpened(ModalDialog in_Dialog) {
            AudioManager.PlaySound(SoundType.UI_HoneyDewPurchased, false, 1f);
        }

        /// <summary>
        /// Clears the pending flag so the player can try again, and keeps the reason for lastError.
        /// </summary>
        public void OnPurchaseFailed( Product i, PurchaseFailureReason p ) {
            try {
                m_PurchaseActive = false;
                m_LastError = p.ToString();
            }
            catch ( Exception e ) {
                ExceptionHandler.HandleException( e );
            }
        }

        public void OnInitialized( IStoreController controller, IExtensionProvider extensions ) {
            Debug.Log( "OnInitialized: PASS" );
            // Purchasing has succeeded initializing. Collect our Purchasing references.

            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

            // Copies store metadata, such as the localized price text, onto each configured
            // package; a package with no matching store product keeps its earlier metadata.
            for(int i = 0; i < m_Products.Count; i++) {
                PremiumCurrencyPackage uiproduct = m_Products[i];
                Product product = m_StoreController.products.WithID( uiproduct.id.ToString() );
                if ( product != null ) {
                    uiproduct.metaData = product.metadata;
                }
            }
        }

        public string lastError {
            get { return m_LastError; }
        }

        /// <summary>
        /// Null until an instance has run Awake.
        /// </summary>
        public static UnityIAPIntegration Instance {
            get { return g_Instance; }
        }
    }
}
