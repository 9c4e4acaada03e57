/*
 * Wraps Unity IAP as a lazily created singleton. Init registers product IDs and callbacks and
 * starts initialization, and the store answers through the IStoreListener methods. Each processed
 * purchase is reported to the caller and its receipt posted to a payment server. Product IDs are
 * mapped to PayItemType values. A purchase counts as bought only while the flag raised by
 * StartPurchase(string) is up; any other purchase the store delivers goes to the restore callback.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System;
using LitJson;

public class ThirdPartPay : IStoreListener
{
    private IStoreController controller;
    private IExtensionProvider extensions;
    private bool m_bStartPurchase;
    private Action<PayItemType, Product, bool> m_OnBuyOver;
    private Action<PayItemType, Product> m_OnRestore;
    private Action<Dictionary<PayItemType, Product>> m_ProductListBack;
    private const string cfg_TestSendUrl = "http://test-sdk.pay.example:9090/pay.do";
    private const string cfg_SendUrl = "https://sdk.pay.example/pay.do";
    private static ThirdPartPay g_Pay = null;
    public static ThirdPartPay GetInstance()
    {
        if (g_Pay == null)
        {
            g_Pay = new ThirdPartPay();
        }
        return g_Pay;
    }

    /// <summary>
    /// Path without a store: no callbacks are kept, and the product callback receives null at once.
    /// </summary>
    public void Init(Action<Dictionary<PayItemType, Product>> onGetProduct = null, Action<PayItemType, Product, bool> onBuyResult = null, Action<PayItemType, Product> onRestore = null)
    {
        //退化方案
        if (onGetProduct != null)
        {
            onGetProduct(null);
        }
    }

    public void Init(Dictionary<string, UnityEngine.Purchasing.ProductType> ShopList, Action<Dictionary<PayItemType, Product>> onGetProduct = null, Action<PayItemType, Product, bool> onBuyResult = null, Action<PayItemType, Product> onRestore = null)
    {

        // A null or empty list stops here, so the store is never initialized and the callbacks
        // stay unset.
        if (ShopList == null || ShopList.Count <= 0)
        {
            Debugger.LogError("商店数据无效");
            return;
        }
        m_OnBuyOver = onBuyResult;
        m_OnRestore = onRestore;
        m_ProductListBack = onGetProduct;
        var configBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var item in ShopList)
        {
            configBuilder.AddProduct(item.Key, item.Value);
        }
        // Initialization is asynchronous and ends in OnInitialized or OnInitializeFailed. The
        // controller stays null until OnInitialized runs, so StartPurchase(string) and ProductInfo
        // must wait for it.
        UnityPurchasing.Initialize(this, configBuilder);
    }

    public void StartPurchase(string ProductID)
    {
        controller.InitiatePurchase(ProductID);
        // The flag goes up after the purchase starts. ProcessPurchase reads it to tell a bought
        // item from a restored one, and both the success and the failure path lower it again.
        m_bStartPurchase = true;
    }

    /// <summary>
    /// Does not contact the store. It only reports the product's item type to the buy callback as
    /// not bought.
    /// </summary>
    public void StartPurchase(Product product)
    {
        if (m_OnBuyOver != null)
        {
            m_OnBuyOver(IDToPayType(product.definition.id), product, false);
        }
    }


    public Product[] ProductInfo
    {
        get
        {
            return controller.products.all;
        }
    }
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
        Debugger.Log("Initialize success:");
        if (m_ProductListBack != null)
        {
            Dictionary<PayItemType, Product> ProductList = new Dictionary<PayItemType, Product>();
            // Lists only purchasable products. Every ID outside the mapping becomes Invail, so
            // several unknown products collapse into one entry and the last one wins.
            foreach (var product in controller.products.all)
            {
                if (!product.availableToPurchase)
                {
                    continue;
                }
                ProductList[IDToPayType(product.definition.id)] = product;
            }
            // An empty list means the product callback is never called.
            if (ProductList.Count > 0)
            {
                m_ProductListBack(ProductList);
            }
        }
    }


    private void OnRestore(bool obj)
    {
        Debugger.Log("OnRestore={0}", obj);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debugger.Log("Initialize fail:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (m_bStartPurchase)
        {
            SuccessBuy(e.purchasedProduct);
            m_bStartPurchase = false;
        }
        else
        {
            RestoreBuy(e.purchasedProduct);
        }
        BuildAndSendGoogleJson(e.purchasedProduct.receipt);
        // Complete is returned in every case, restores included, so Unity IAP treats each
        // transaction as finished.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        m_bStartPurchase = false;
        FailBuy(i);
    }


    private void SuccessBuy(Product e)
    {
        if (m_OnBuyOver != null)
            m_OnBuyOver(IDToPayType(e.definition.id), e, true);
    }

    private void FailBuy(Product e)
    {
        if (m_OnBuyOver != null)
            m_OnBuyOver(IDToPayType(e.definition.id), e, false);
    }

    private void RestoreBuy(Product e)
    {
        if (m_OnRestore != null)
            m_OnRestore(IDToPayType(e.definition.id), e);
    }

    private void BuildAndSendGoogleJson(string receipt)
    {
        // The receipt is Unity IAP's wrapper JSON. Its Payload string holds the store JSON, whose
        // json and signature fields go to the server with fixed sid, uid and code values and the
        // device identifier as role_name.
        var t = JsonUtility.FromJson<IAPReceipts>(receipt);
        var googlePayload = JsonUtility.FromJson<GooglePayload>(t.Payload);
        GoogleSendJson SendJson = new GoogleSendJson();
        SendJson.sid = "999";
        SendJson.uid = "2";
        SendJson.code = "102";
        SendJson.role_name = SystemInfo.deviceUniqueIdentifier;
        SendJson.purchase_data = googlePayload.json;
        SendJson.receipt = googlePayload.signature;
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        string sendText = JsonMapper.ToJson(SendJson);
        Debugger.Log("send Json:" + sendText + "----url=" + cfg_SendUrl);
        Tools.HttpTool.GetInstance().Post(cfg_SendUrl, System.Text.Encoding.Default.GetBytes(sendText), HttpSuccessBack, HttpFailBack, headers);
    }

    /// <summary>
    /// Apple form: sends the whole Payload as the receipt, with a different uid and code and a
    /// device ID taken from another source than the Google form.
    /// </summary>
    private void BuildAndSendAppleJson(string receipt)
    {
        var t = JsonUtility.FromJson<IAPReceipts>(receipt);
        AppleSendJson SendJson = new AppleSendJson();
        SendJson.sid = "999";
        SendJson.uid = "201";
        SendJson.code = "201";
        SendJson.role_name = TalkingDataGA.GetDeviceId();
        SendJson.receipt = t.Payload;
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        string sendText = JsonMapper.ToJson(SendJson);
        Debugger.Log("send Json:" + sendText);
        Tools.HttpTool.GetInstance().Post(cfg_SendUrl, System.Text.Encoding.Default.GetBytes(sendText), HttpSuccessBack, HttpFailBack, headers);
    }

    private void HttpCheckSuccessBack(string www)
    {
        Debugger.Log("HttpCheckSuccessBack:" + www);
        // Reads status from the server reply. Only status 0 goes on to read the product ID nested
        // under result, verifyResult and receipt.
        JsonData jd = JsonMapper.ToObject(www);
        int status = (int)jd["status"];
        Debugger.Log("status={0}", status);
        if (status == 0)
        {
            string productID = jd["result"]["verifyResult"]["receipt"]["product_id"].ToJson();
            Debugger.Log("productID={0}", productID);
        }

    }

    private void HttpSuccessBack(WWW www)
    {
        Debugger.Log("HttpBack:" + www.text);
    }

    private void HttpFailBack(string error)
    {
        Debugger.Log("HttpFail:" + error);
    }

    /// <summary>
    /// Inverse of IDToPayType. Item types without an ID give an empty string.
    /// </summary>
    private string PayTypeToID(PayItemType eType)
    {
        switch (eType)
        {
            case PayItemType.Coin30:
                return "com.quararix.drift.01";
            case PayItemType.Coin180:
                return "com.quararix.drift.02";
            case PayItemType.Coin420:
                return "com.quararix.drift.03";
            case PayItemType.Coin960:
                return "com.quararix.drift.04";
            case PayItemType.Coin2250:
                return "com.quararix.drift.05";
            case PayItemType.Coin5700:
                return "com.quararix.drift.06";
            case PayItemType.OffAds:
                return "com.quararix.drift.07";
            case PayItemType.Buff:
                return "com.quararix.drift.08";
            default:
                return string.Empty;
        }
    }

    private static Dictionary<string, int> jk;

    /// <summary>
    /// Any ID not listed, null included, maps to Invail.
    /// </summary>
    private PayItemType IDToPayType(string id)
    {
        switch (id)
        {
            case "com.quararix.drift.01":
                return PayItemType.Coin30;
            case "com.quararix.drift.02":
                return PayItemType.Coin180;
            case "com.quararix.drift.03":
                return PayItemType.Coin420;
            case "com.quararix.drift.04":
                return PayItemType.Coin960;
            case "com.quararix.drift.05":
                return PayItemType.Coin2250;
            case "com.quararix.drift.06":
                return PayItemType.Coin5700;
            case "com.quararix.drift.07":
                return PayItemType.OffAds;
            case "com.quararix.drift.08":
                return PayItemType.Buff;
            default:
                return PayItemType.Invail;
        }
    }


}
