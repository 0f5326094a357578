/*
 * Wraps Unity IAP for the game's consumable shop items. InitializePurchasing builds the catalog
 * from the M_SHOP_MONEY_LIST master data and starts asynchronous store setup; the store then
 * answers through OnInitialized or OnInitializeFailed. A purchase runs from BuyConsumable to
 * BuyProductID to the store, which replies through ProcessPurchase or OnPurchaseFailed.
 * ProcessPurchase parses the receipt and returns Pending; a coroutine then sends the receipt to
 * the server, confirms the transaction and sets the static _state that callers poll through
 * IsSuccess, IsFailed and IsPending. Most error paths go through PaymentError, which logs the
 * error to the server and to analytics and shows a popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace CompleteProject
{
    /// <summary>
    /// This must sit on a GameObject so StartCoroutine works, and it is the IStoreListener passed
    /// to UnityPurchasing.Initialize, so every store callback arrives here.
    /// </summary>
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// The first Purchaser to run Start claims this, and only that same object clears it on
        /// destroy; later instances leave it unchanged.
        /// </summary>
        public static Purchaser Instance { get; private set; }

        /// <summary>
        /// The store references are static, so they outlive a destroyed component and are shared by
        /// every instance; once set, a later InitializePurchasing returns at its first check.
        /// </summary>
        private static IStoreController m_StoreController;
        private static IExtensionProvider m_StoreExtensionProvider;

        public IStoreController StoreController
        {
            get { return m_StoreController; }
        }

        /// <summary>
        /// Lifecycle of one purchase: Non after InitializePurchasing or SetupFlag, Request when
        /// BuyProductID starts, Pending while the receipt is sent to the server, Success after
        /// confirmation, and Failed from OnPurchaseFailed.
        /// </summary>
        public enum State
        {
            Non,
            Request,
            Pending,
            Success,
            Failed
        }

        /// <summary>
        /// Static, so every instance reads and writes the same purchase state.
        /// </summary>
        static State _state;
        public bool IsSuccess
        {
            get { return _state.Equals(State.Success); }
        }
        public bool IsFailed
        {
            get { return _state.Equals(State.Failed); }
        }
        public bool IsPending
        {
            get { return _state.Equals(State.Pending); }
        }

        bool _isUnityChannel = false;
        /// <summary>
        /// BuyConsumable records both values; ProcessPurchase overwrites the ID from the purchased
        /// product's id but sends the last recorded quantity to the server.
        /// </summary>
        int _purchaseItemID = 0;
        int _purchaseNum = 0;
        /// <summary>
        /// Taken from the unified receipt's Store field only when its Payload is non-empty;
        /// otherwise it keeps its earlier value, null at first, and that value goes to the server.
        /// </summary>
        string _storeKind;

        bool _isPurchaserEnable;
        /// <summary>
        /// Reads true only when the flag is set and both store references exist, so setting it to
        /// true before OnInitialized has run still reads false.
        /// </summary>
        public bool IsEnable
        {
            get { return _isPurchaserEnable && IsInitialized(); }
            set { _isPurchaserEnable = value; }
        }

        /// <summary>
        /// Only ConsumableProducts is filled, in InitializePurchasing; its ids are shop IDs written
        /// as decimal strings and are also used as the store product ids.
        /// </summary>
        private List<PurchaseProduct> ConsumableProducts = new List<PurchaseProduct>();
        private List<PurchaseProduct> NonConsumableProducts = new List<PurchaseProduct>();
        private List<PurchaseProduct> SubscriptionProducts = new List<PurchaseProduct>();

        /// <summary>
        /// Assigned just before _state becomes Success, so a caller that sees IsSuccess can read
        /// the finished server task of that purchase here.
        /// </summary>
        public SERVER_TASK_SHOP ServerTaskShop;

        /// <summary>
        /// Registers the singleton only; it does not start store initialization.
        /// </summary>
        void Start()
        {
            Debug.Log("Purchaser Start");

            if (Instance == null)
            {
                Instance = this;
            }
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// A stored controller means an earlier setup succeeded, so it returns at once. Otherwise
        /// it resets the flags, builds the configuration and calls UnityPurchasing.Initialize,
        /// which returns before the store answers.
        /// </summary>
        public void InitializePurchasing()
        {
            Debug.Log("InitializePurchasing");

            if (m_StoreController != null)
            {
                return;
            }
            IsEnable = false;
            _state = State.Non;

            if (IsInitialized())
            {
                return;
            }

            // Cleared so that a PurchasingUnavailable result from an earlier attempt does not
            // carry over into CheckPurchasingUnavailable for this one.
            IsPurchasingUnavailable = false;


            var module = StandardPurchasingModule.Instance();
            // The FakeStore supports: no-ui (always succeeding), basic ui (purchase pass/fail), and
            // developer ui (initialization, purchase, failure code setting). These correspond to
            // the FakeStoreUIMode Enum values passed into StandardPurchasingModule.useFakeStoreUIMode.
            module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

            var builder = ConfigurationBuilder.Instance(module);

            // The GooglePlayTangle bytes are Base64-encoded and handed to the Google Play
            // configuration as its public key.
            var secretKey = Convert.ToBase64String(GooglePlayTangle.Data());
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(secretKey);

            _isUnityChannel = (Application.platform == RuntimePlatform.Android) ? (module.appStore == AppStore.XiaomiMiPay) : false;

            // Each master row becomes one consumable whose id is m_ShopID as a string, so shop ID
            // 1001 becomes "1001"; BuyConsumable, ProcessPurchase and GetLocalizePriceString
            // depend on this numeric form.
            foreach (var md in M_SHOP_MONEY_LIST.Instance.GetList())
            {
                PurchaseProduct product = new PurchaseProduct();
                product.ProductId = md.m_ShopID.ToString();

                ConsumableProducts.Add(product);
            }

            // Products must be added to the builder before Initialize, or they are missing from
            // the store's catalog.
            AddProduct(builder, ProductType.Consumable, ConsumableProducts);

            // A purchase tried before OnInitialized runs fails in BuyProductID with the
            // not-initialized error code 50.
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Resets the enable flag and the shared state to Non without touching the store
        /// references.
        /// </summary>
        public void SetupFlag()
        {
            IsEnable = false;
            _state = State.Non;
        }


        public bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// These error IDs go to AppConfigError.MakeErrorCode with the prefix "S" and are appended
        /// to the popup text. Initialization failures add 100 to the failure reason's enum value
        /// instead of using a fixed code.
        /// </summary>
        const int _ErrorCode_NotPurchasingProduct = 21;
        const int _ErrorCode_NotFoundProductId = 20;
        const int _ErrorCode_NotInitialize = 50;
        const int _ErrorCode_NetworkError = 200;
        const int _InitializeErrorOffset = 100;

        public void AvailableToPurcher()
        {
        }

        /// <summary>
        /// Searches the list linearly for an id equal to id.ToString(), so 1001 matches "1001". A
        /// match starts the purchase; no match shows the not-found popup with code 20.
        /// </summary>
        public void BuyConsumable(int id, int num)
        {
            Debug.Log("BuyConsumable:" + id + ":" + num);

            _purchaseItemID = id;
            _purchaseNum = num;

            string indexString = id.ToString();
            for(int i = 0; i < ConsumableProducts.Count; i++)
            {
                var PurchaseProduct = ConsumableProducts[i];
                if (PurchaseProduct.ProductId == indexString)
                {
                    BuyProductID(PurchaseProduct.ProductId);
                    return;
                }
            }

            PaymentError("mesShop_Fail_buy", indexString, "BuyConsumable", "Not Found productId", _ErrorCode_NotFoundProductId, eRecoveryMode.RESET);
        }

        public void BuyNonConsumable()
        {
            // Buy the non-consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(NonConsumableProducts[0].ProductId);
        }

        public void BuySubscription()
        {
            // Buy the subscription product using its the general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            // Notice how we use the general product identifier in spite of this ID being mapped to
            // custom store-specific identifiers above.
            BuyProductID(SubscriptionProducts[0].ProductId);
        }

        /// <summary>
        /// Sets Request, then checks initialization, then reachability, then whether the store
        /// product exists and is available. Only if all pass does it call InitiatePurchase, with
        /// the user's ID as the payload string; the outcome arrives later in ProcessPurchase or
        /// OnPurchaseFailed.
        /// </summary>
        void BuyProductID(string productId)
        {
            try
            {
                _state = State.Request;

                if (!IsInitialized())
                {
                    Debug.Log("BuyProductID FAIL. Not initialized.");
                    // The ?? "" keeps a null id from reaching the error log and analytics
                    // parameters.
                    PaymentError("mesShop_Fail_Initialize", productId ?? "", "BuyProductID", "Not Initialize", _ErrorCode_NotInitialize, eRecoveryMode.RESET);
                    return;
                }

                // This checks only that some network route exists, not that the store itself
                // answers.
                if (!HasNetworkConnection())
                {
                    PaymentError("mesCom_Battle_NetworkError", productId ?? "", "BuyProductID", "Not FoundInitialize", _ErrorCode_NetworkError, eRecoveryMode.RESET);
                    return;
                }

                // Look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product, AppManager.UserData.m_UserID.ToString());
                }
                // Otherwise ...
                else
                {
                    PaymentError("mesShop_Fail_buy", productId ?? "", "BuyProductID", "Not purchasing product", _ErrorCode_NotPurchasingProduct, eRecoveryMode.RESET);

                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            catch (Exception e)
            {
                // An exception is logged to the server and to Crashlytics but shows no popup, and
                // _state stays Request.
                var serverTask = new SERVER_TASK_SHOP(productId ?? "", "BuyProductID", e.Message, Application.platform.ToString());
                serverTask.Request();
                StartCoroutine(PaymentErrorLog(serverTask));
                // この箇所でクラッシュレポート送信
                Firebase.Crashlytics.Crashlytics.LogException(e);

                Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            }
        }

        /// <summary>
        /// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
        /// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
        /// </summary>
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");

                // Code 50 marks a restore attempted before OnInitialized has stored the
                // references.
                PaymentError("mesShop_Fail_Initialize", "", "RestorePurchases", "Not Initialize", _ErrorCode_NotInitialize, eRecoveryMode.RESET);
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) =>
                {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            // Otherwise ...
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        /// <summary>
        /// Registers each id with the builder under the given type; a null or empty list adds
        /// nothing.
        /// </summary>
        void AddProduct(ConfigurationBuilder builder, ProductType type, List<PurchaseProduct> products)
        {
            // count Items
            if (products == null)
            {
                return;
            }
            int count = products.Count;
            if (count <= 0)
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                var product = products[i];
                Debug.Log(product.ProductId);
                builder.AddProduct(product.ProductId, type);
            }
        }

        /// <summary>
        /// Storing both references makes IsInitialized true, which gates BuyProductID,
        /// RestorePurchases and the store price lookup in GetLocalizePriceString.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

            for (int i = 0; i < m_StoreController.products.all.Length; i++)
            {
                Debug.Log(m_StoreController.products.all[i].metadata.localizedPriceString);
            }

            Debug.Log("OnInitialized: PASS");
        }

        /// <summary>
        /// OnInitializeFailed sets this instead of showing a popup, so the device-unsupported
        /// message can be shown later through CheckPurchasingUnavailable.
        /// </summary>
        bool IsPurchasingUnavailable = false;


        /// <summary>
        /// Each call made while the flag is set shows the popup again, with code 100 plus the
        /// PurchasingUnavailable value and recovery mode NONE, and returns true.
        /// </summary>
        public bool CheckPurchasingUnavailable()
        {
            if (IsPurchasingUnavailable)
            {
                PaymentError("mesShop_Fail_device", "", "CheckPurchasingUnavailable", "InitializationFailureReason.PurchasingUnavailable", _InitializeErrorOffset + (int)InitializationFailureReason.PurchasingUnavailable, eRecoveryMode.NONE);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only PurchasingUnavailable is deferred; any other reason shows the popup at once with
        /// RESET and code reason + 100.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            if (error == InitializationFailureReason.PurchasingUnavailable)
            {
                IsPurchasingUnavailable = true;
            }
            else
            {
                PaymentError("mesShop_Fail_Initialize", "", "OnInitializeFailed", error.ToString(), (int)error + _InitializeErrorOffset, eRecoveryMode.RESET);
            }

            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        /// <summary>
        /// The receipt is parsed in three layers: the unified receipt JSON, then its Payload
        /// string, then the inner json and signature fields. Returning Pending keeps the
        /// transaction open until ConfirmPendingPurchase; Unity IAP may deliver an unconfirmed
        /// purchase to this method again on a later initialization.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Debug.Log("args.purchasedProduct.definition.id:" + args.purchasedProduct.definition.id);
            Debug.Log("args.purchasedProduct.transactionID:" + args.purchasedProduct.transactionID);
            Debug.Log("args.purchasedProduct.receipt:" + args.purchasedProduct.receipt);

            var unifiedReceipt = JsonUtility.FromJson<UnifiedReceipt>(args.purchasedProduct.receipt);
            if (unifiedReceipt != null && !string.IsNullOrEmpty(unifiedReceipt.Payload))
            {
                _storeKind = unifiedReceipt.Store;
                Debug.Log("_storeKind:" + _storeKind);
            }
            Debug.Log("unifiedReceipt:" + unifiedReceipt.Payload);

            string signature = "";
            Receipt jsonObj = JsonUtility.FromJson<Receipt>(args.purchasedProduct.receipt);
            Payload jsonPayload = JsonUtility.FromJson<Payload>(jsonObj.Payload);
            Json client_json = JsonUtility.FromJson<Json>(jsonPayload.json);
            signature = jsonPayload.signature;

            Debug.Log("Payload:" + jsonObj.Payload);
            Debug.Log("signature:" + jsonPayload.signature);
            Debug.Log("json:" + jsonPayload.json);

            // int.Parse throws unless the product id is numeric, which holds for ids built from
            // shop IDs in InitializePurchasing.
            _purchaseItemID = int.Parse(args.purchasedProduct.definition.id);

            Debug.Log("_purchaseItemID:" + _purchaseItemID);

            // 決済待機フラグを立てる
            _state = State.Pending;
            //アイテム付与(サーバアクセス）
            var serverTask = new SERVER_TASK_SHOP(_purchaseItemID, _purchaseNum, _storeKind, signature, args.purchasedProduct.transactionID, jsonPayload.json, 3);
            // The server request is not sent here; the coroutine sends it once a user ID exists
            // and confirms the purchase after that.
            StartCoroutine(ConfirmPendingPurchaseAfterDelay(args.purchasedProduct, serverTask));      // 成功処理を予約

            return PurchaseProcessingResult.Pending;
        }

        /// <summary>
        /// Failed is set before the switch, so IsFailed reads true even after a user cancel, which
        /// shows no popup and writes no log.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            _state = State.Failed;

            switch (failureReason)
            {
                case PurchaseFailureReason.PurchasingUnavailable:
                    //mesShop_Fail_device 現在お使いの端末ではアプリ内購入が利用できません。
                    PaymentError("mesShop_Fail_device", product.definition.storeSpecificId, "OnPurchaseFailed", failureReason.ToString(), (int)failureReason, eRecoveryMode.RESET);
                    break;

                case PurchaseFailureReason.UserCancelled:
                    return;

                default:
                    //mesShop_Fail_buy ショップ 購入失敗
                    PaymentError("mesShop_Fail_buy", product.definition.storeSpecificId, "OnPurchaseFailed", failureReason.ToString(), (int)failureReason, eRecoveryMode.RESET);
                    break;
            }
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }

        /// <summary>
        /// Tells the store the pending transaction is finished so it is not delivered again; it
        /// always returns true.
        /// </summary>
        public bool ConfirmPendingPurchase(Product product)
        {
            m_StoreController.ConfirmPendingPurchase(product);

            return true;
        }

        /// <summary>
        /// Only NotReachable counts as offline; carrier data and local-area networks both pass.
        /// </summary>
        private static bool HasNetworkConnection()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        /// <summary>
        /// Polls once per frame until the user ID is positive, sends the server task, waits for
        /// IsExecEnd, then confirms and sets Success. Only IsExecEnd is checked before confirming.
        /// If the GameObject is destroyed first, the coroutine stops and the purchase stays
        /// pending.
        /// </summary>
        private IEnumerator ConfirmPendingPurchaseAfterDelay(Product p, SERVER_TASK_SHOP serverTask)
        {
            Debug.Log("ConfirmPendingPurchaseAfterDelay 1");

            while ((AppManager.UserData.m_UserID) <= 0)
            {
                yield return null;
            }
            Debug.Log($"ConfirmPendingPurchaseAfterDelay 1.5:{AppManager.UserData.m_UserID}");

            serverTask.Request();
            while (!serverTask.IsExecEnd())
            {
                yield return null;
            }

            Debug.Log("ConfirmPendingPurchaseAfterDelay 2");

            ConfirmPendingPurchase(p);

            UpdateProductUI(p);



            Debug.Log("ConfirmPendingPurchaseAfterDelay 3");

            // Stored before Success so that a poller never sees Success with an older task.
            ServerTaskShop = serverTask;

            Debug.Log("ConfirmPendingPurchaseAfterDelay 4");
            // 成功処理
            _state = State.Success;
        }

        private void UpdateProductPendingUI(Product p, int secondsRemaining)
        {
        }

        private void UpdateProductUI(Product p)
        {
        }

        /// <summary>
        /// Starts the server error log, logs a "payment_error" analytics event with the function,
        /// the error and the shop ID, and shows an OK popup with the given recovery mode. For
        /// "mesShop_Fail_buy" with ID 20, the popup shows that label's localized text followed by
        /// MakeErrorCode("S", 20).
        /// </summary>
        private void PaymentError(string messageLabel, string productId, string funcName, string errorMessage, int errorID, eRecoveryMode mode)
        {
            var serverTask = new SERVER_TASK_SHOP(funcName, errorMessage, productId, Application.platform.ToString());
            serverTask.Request();
            StartCoroutine(PaymentErrorLog(serverTask));

            // 課金エラーログ送信
            Firebase.Analytics.Parameter p1 = new Firebase.Analytics.Parameter("funcName", funcName);                                // ファンク名
            Firebase.Analytics.Parameter p2 = new Firebase.Analytics.Parameter("error", errorMessage);                   // エラー詳細（"Not Initialize"等）
            Firebase.Analytics.Parameter p3 = new Firebase.Analytics.Parameter("shopID", productId);                   // 商品ID

            // 過去のイベントと重複しないように固有名に
            Firebase.Analytics.FirebaseAnalytics.LogEvent("payment_error", p1, p2, p3);

            string message = M_MESSAGE_MULTI_DICT.GetText(messageLabel);
            message += AppConfigError.MakeErrorCode("S", errorID);

            SingletonMonoBehaviour<AppManager>.Instance.ErrorMessage(Menu_MessagePopup.eMode.OK_TAP, message, mode);
        }
        /// <summary>
        /// Only waits until the task ends; its result is never read.
        /// </summary>
        private IEnumerator PaymentErrorLog(SERVER_TASK_SHOP serverTask)
        {
            while (!serverTask.IsExecEnd())
            {
                yield return null;
            }
        }

        /// <summary>
        /// For items with m_ConsumeItem 1, it returns the store's localized price of the product
        /// whose storeSpecificId, parsed as an int, equals m_ShopID. If the store is not
        /// initialized or nothing matches, it falls back to a yen sign plus m_ConsumeNum with group
        /// separators, so 1200 becomes "￥1,200" under a culture that uses commas.
        /// </summary>
        public string GetLocalizePriceString(M_SHOP shop)
        {
            // 端末に登録された価格を返す(こちらはユーザーに表示するのみ)
            if (shop.m_ConsumeItem == 1)
            {
                if (IsInitialized())
                {
                    int count = StoreController.products.all.Length;
                    for (int i = 0; i < count; i++)
                    {
                        // int.Parse throws if any store product's storeSpecificId is not numeric.
                        if (int.Parse(StoreController.products.all[i].definition.storeSpecificId) == shop.m_ShopID)
                        {
                            Debug.Log("Price:" + StoreController.products.all[i].metadata.localizedPriceString);
                            return StoreController.products.all[i].metadata.localizedPriceString;
                        }
                    }
                }
                return "￥" + shop.m_ConsumeNum.ToString("N0");
            }
            else
            {
                // Any other value of m_ConsumeItem gets the plain number with no currency sign,
                // such as "1,200".
                return shop.m_ConsumeNum.ToString("N0");
            }
        }
    }
}
