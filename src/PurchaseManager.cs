/*
 * Sells two non-consumable items, an upgrade and a tip, through two channels: Unity IAP, and the
 * TrPayAgency component on the "TrPayAgencyGo" object, whose result callback is wired in Start. A
 * purchase click opens a window where the user picks a payment way. Confirming it either starts a
 * store purchase, with a wait window held in the shared alertWindow field, or calls CallPay on the
 * agency. Results arrive through ProcessPurchase or processPurchaseInAndroid: these set
 * SettingParas.isSeniorAccount for the upgrade or thank the user for a tip, and failures show a
 * message whose retry button reruns the matching click handler. controller is null until Unity IAP
 * calls OnInitialized, so store purchases depend on that call having happened.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using InterfaceClass;

public class PurchaseManager : MonoBehaviour, IStoreListener {
    //============m.customized variables

    private IStoreController controller;
    /// <summary>
    /// Holds the window shown while a payment is pending, or null. The wait and choice windows' own
    /// buttons close it and clear the field, and purchase results close it if it is still set.
    /// </summary>
    private AlertWindow alertWindow;

    /// <summary>
    /// Used as the Unity IAP product ID in Start, as the trade name passed to CallPay and as the
    /// name compared in processPurchaseInAndroid, so a change here affects all three uses.
    /// </summary>
    string productID = "高级功能购买";
    string rewardID = "再次打赏";
    /// <summary>
    /// judgeAndroidPayWay overwrites this before the switch reads it, so the initial value is never
    /// used to choose a payment way.
    /// </summary>
    int androidPayWay = 1; //android支付方式 0:Google 1:支付宝 2:微信
    /// <summary>
    /// For example, 2500 here means 25.00 in whole currency units.
    /// </summary>
    int productPrice = 2500;   //商品价格,单位分
    int rewardPrice = 1200;    //打赏价格,单位分



    void Start(){
        StandardPurchasingModule module=StandardPurchasingModule.Instance();

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
        //下述商品ID由于Google的问题，请填写实际存在的ID
        builder.AddProduct (productID, ProductType.NonConsumable);
        builder.AddProduct (rewardID, ProductType.NonConsumable);

        // Initialization is asynchronous. Unity IAP later calls OnInitialized or
        // OnInitializeFailed on this listener.
        UnityPurchasing.Initialize (this, builder);

    
        // GameObject.Find returns null if no active object has this name, and this line then
        // throws, so the scene must contain the object when Start runs.
        GameObject.Find("TrPayAgencyGo").GetComponent<TrPayAgency>().onPayResultCallback = this.processPurchaseInAndroid;
    }


    
    /// <summary>
    /// Keeps the controller for later InitiatePurchase calls. Until this runs, controller stays
    /// null.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing has failed to initialize. Check InitializationFailureReason for more information.
    }

    /// <summary>
    /// Returning Complete tells Unity IAP the purchase is finished, so the store does not deliver
    /// it again. A product ID other than the two known IDs is still completed, with no other
    /// effect.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if(alertWindow != null){
            alertWindow.destroy();
        }
        if (string.Equals(e.purchasedProduct.definition.id, productID, StringComparison.Ordinal))
        {
            SettingParas.isSeniorAccount = true;
        }
        else if(string.Equals(e.purchasedProduct.definition.id, rewardID, StringComparison.Ordinal)){
            AlertWindow aw = new AlertWindow(true);
            aw.setElement("<size=50>谢谢您的再次打赏</size>\n我们将继续用更优质的应用为您创造价值");
        }
      return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Shows the store's failure reason and wires the window's first button to retry the same
    /// product. Any other product gets a window with no retry handler.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason r)
    {//支付失败
        // A product purchase attempt did not succeed. Check PurchaseFailureReason for more information.
        if(alertWindow != null){
            alertWindow.destroy2();
        }
        string message = getFailureStr(r);
        AlertWindow aw2=new AlertWindow(true);
        aw2.setElement("无法完成购买\n"+message,"再次尝试");
        aw2.setLabelBigSize();
        //重复购买
        if(string.Equals(product.definition.id, productID, StringComparison.Ordinal)){
            aw2.addListener1(() => OnPurchaseClicked());
        }
        else if(string.Equals(product.definition.id, rewardID, StringComparison.Ordinal)){
            aw2.addListener1(() => OnRewardBtnClicked());
        }
        

    }


    /// <summary>
    /// Only opens the payment-way window. The purchase starts when that window is confirmed.
    /// </summary>
    public void OnPurchaseClicked()
    {//支付成功在ProcessPurchase方法里完成
        
        Umeng.Analytics.Event("purchase");
        //start purchasing
        createAndroidPayWindow(); 
    }
    /// <summary>
    /// Starts a store purchase of the upgrade ID, which needs controller to have been set by
    /// OnInitialized.
    /// </summary>
    public void OnRestoreClicked(){
        Umeng.Analytics.Event("restore");
        createIAPWaitWindow();
        controller.InitiatePurchase(productID);
    }
    public void OnRewardBtnClicked(){
        Umeng.Analytics.Event("reward");
        // Each call uses a fresh GUID as the order number, and the result returns through
        // processPurchaseInAndroid.
        GameObject.Find("TrPayAgencyGo").GetComponent<TrPayAgency>().CallPay(rewardID, System.Guid.NewGuid().ToString(),
                            rewardPrice, "NoBack", SettingParas.officialUrl, "UserID");
    }

    /// <summary>
    /// Both buttons close this window and clear alertWindow, so a later ProcessPurchase or
    /// OnPurchaseFailed finds nothing to close.
    /// </summary>
    private void createIAPWaitWindow(){
        alertWindow = new AlertWindow("正在向Google Play发起支付请求\n请停留在App中耐心等待片刻");
        alertWindow.removeListeners();
        alertWindow.addListener1(delegate{
            alertWindow.destroy();
            alertWindow = null;
        });
        alertWindow.addListener2(delegate{
            alertWindow.destroy();
            alertWindow = null;
        });
    }

    private void createAndroidPayWindow(){
        alertWindow = new AlertWindow(true);
        alertWindow.setElementAndAddToggles("注意：如果您使用支付宝或微信支付，\n卸载本App后将无法恢复已购买的内容。\n请选择您的付款方式——\n\n");
        alertWindow.removeListeners();

        // These lookups must come after setElementAndAddToggles. Transform.Find returns null when
        // the child path is absent, and GetComponent would then throw.
        Toggle t1 = alertWindow.gameObject.transform.Find("AlertWindowToggles(Clone)/Toggle1").GetComponent<Toggle>();
        Toggle t2 = alertWindow.gameObject.transform.Find("AlertWindowToggles(Clone)/Toggle2").GetComponent<Toggle>();
        Toggle t3 = alertWindow.gameObject.transform.Find("AlertWindowToggles(Clone)/Toggle3").GetComponent<Toggle>();

        alertWindow.addListener1(delegate{
            alertWindow.destroy();
            alertWindow = null;
        });
        // The toggles are read when this confirm button is pressed, not when the window is built,
        // so the user's last choice counts.
        alertWindow.addListener2(delegate{//确定支付
            // The window is closed and cleared first, so that case 0 can put its own wait window
            // in alertWindow.
            alertWindow.destroy();
            alertWindow = null;
            judgeAndroidPayWay(t1, t2, t3);
            Debug.Log("确定购买:"+androidPayWay);
            switch(androidPayWay){
                case 0:// google pay
                    
                    createIAPWaitWindow();
                    controller.InitiatePurchase(productID);
                break;
                case 1:// zhifubao
                    GameObject.Find("TrPayAgencyGo").GetComponent<TrPayAgency>().CallPay(productID, System.Guid.NewGuid().ToString(),
                            productPrice, "NoBack", SettingParas.officialUrl, "UserID");
                break;
                case 2:// weixin
                    GameObject.Find("TrPayAgencyGo").GetComponent<TrPayAgency>().CallPay(productID, System.Guid.NewGuid().ToString(),
                            productPrice, "NoBack", SettingParas.officialUrl, "UserID");
                break;

                default:
                break;
            }
            
        });
    }

    /// <summary>
    /// Toggle1 gives 0 and Toggle3 gives 2, and Toggle1 wins if both are on. Every other state,
    /// including none on, gives 1.
    /// </summary>
    private void judgeAndroidPayWay(Toggle t1, Toggle t2, Toggle t3){
        if(t1.isOn){
            androidPayWay = 0;
        }
        else if(t3.isOn){
            androidPayWay = 2;
        }
        else{
            androidPayWay = 1;
        }
    }

    /// <summary>
    /// Result callback from TrPayAgency, set in Start. tradename is compared with the two IDs to
    /// decide what was paid for, and a success with any other name shows nothing.
    /// </summary>
    public void processPurchaseInAndroid(bool isPaySucceed, string outtradeno, int amount, string tradename){
        if(isPaySucceed){
            if(tradename==productID){
                SettingParas.isSeniorAccount = true;
                AlertWindow aw = new AlertWindow(true);
                aw.setElement("<size=50>谢谢您的购买</size>\n再次提醒：卸载本App后\n将无法恢复已购买的内容。");
            }
            else if(tradename == rewardID){
                AlertWindow aw = new AlertWindow(true);
                aw.setElement("<size=50>谢谢您的再次打赏</size>\n我们将继续用更优质的应用为您创造价值");
            }
        }
        else{//支付失败
            
            // The retry button reruns the click handler for the product named by tradename.
            AlertWindow aw2=new AlertWindow(true);
            aw2.setElement("无法完成购买","再次尝试");
            aw2.setLabelBigSize();
            //重复购买
            if(string.Equals(tradename, productID, StringComparison.Ordinal)){
                aw2.addListener1(() => OnPurchaseClicked());
            }
            else if(string.Equals(tradename, rewardID, StringComparison.Ordinal)){
                aw2.addListener1(() => OnRewardBtnClicked());
            }
            
        }
    }


    /// <summary>
    /// Maps a store failure reason to a user message. Any value not listed falls to the default
    /// message.
    /// </summary>
    static string getFailureStr(PurchaseFailureReason reason){
        switch (reason){
            case PurchaseFailureReason.DuplicateTransaction:
            return "请勿重复购买";
            case PurchaseFailureReason.ExistingPurchasePending:
            return "其他购买命令正在挂起";
            case PurchaseFailureReason.PaymentDeclined:
            return "支付被拒绝";
            case PurchaseFailureReason.ProductUnavailable:
            return "该数字商品不存在";
            case PurchaseFailureReason.PurchasingUnavailable:
            return "请在设置中打开程序内购买";
            case PurchaseFailureReason.SignatureInvalid:
            return "签名无效";
            case PurchaseFailureReason.Unknown:
            return "未知原因";
            case PurchaseFailureReason.UserCancelled:
            return "被用户自己取消";
            default:
            return "未知原因";

        }
    }
    
}
