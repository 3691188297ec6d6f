/*
 * A Unity component that gives its object a fixed name and initialises the Android payment bridge
 * when it starts. It passes WeChat, Alipay and other pay requests straight to TrPayAndroidBridge.
 * Results come back as one pipe-separated string in OnPayResult, which parses the string and
 * raises onPayResultCallback.
 */
using System;
using UnityEngine;

public class TrPayAgency : MonoBehaviour
{
    public delegate void OnPayResultCallBack(bool isPaySucceed, string outtradeno, int amount, string tradename);
    public OnPayResultCallBack onPayResultCallback;

    /// <summary>
    /// Start renames the hosting object to this constant, so its name no longer depends on how it
    /// was named in the scene.
    /// </summary>
    private const string kTrPayAgencyGoName = "TrPayAgencyGo";

    private string appKeyAndroid = "YOUR_ANDROID_APP_KEY";
    private string appKeyIOS = "YOUR_IOS_APP_KEY";
    private string channel = "XiaoMi"; // 渠道号

    void ModifyGameObjectName() {
        gameObject.name = kTrPayAgencyGoName;
    }

    void Start() {
        ModifyGameObjectName();
        TrPayAndroidBridge.InitTryPay(appKeyAndroid, channel);
    }

    public void OnPayResult(string msg) {
        // 订单号|支付结果<Pay-Succeed:成功,Fail:失败>|消费<单位：分>|商品名称
        var strs = msg.Split('|');
        // With fewer than four fields, the message is logged as an error and the callback is not
        // raised. Any fields after the fourth are ignored.
        if (strs.Length < 4) {
            Debug.LogError (string.Format ("OnPayResult 收到参数不对 : {0}", msg));
            return;
        }

        var outTraderno = strs [0]; // 订单号
        var resultStr = strs [1]; // 支付结果
        // int.Parse throws if this field is not an integer, and then the callback is never
        // reached.
        var amount = int.Parse (strs [2]); // 消费总额
        var productName = strs [3]; // 产品名称

        // Only the exact text Pay-Succeed counts as success. For example, "A|Pay-Succeed|100|B"
        // yields true, "A", 100, "B", while any other result text yields false.
        var isPaySucceed = resultStr == "Pay-Succeed";

        // With no subscriber, the parsed result is dropped.
        if (onPayResultCallback != null) {
            onPayResultCallback (isPaySucceed, outTraderno, amount, productName);
        }
    }

    public void WxPay(string tradename, string outtradeno, int amount, string backparams, string notifyurl, string userid) {
        TrPayAndroidBridge.WxPay (tradename, outtradeno, amount, backparams, notifyurl, userid);
    }

    public void AliPay(string tradename, string outtradeno, int amount, string backparams, string notifyurl, string userid) {
        TrPayAndroidBridge.AliPay (tradename, outtradeno, amount, backparams, notifyurl, userid);
    }

    public void CallPay(string tradename, string outtradeno, int amount, string backparams, string notifyurl, string userid) {
        TrPayAndroidBridge.CallPay (tradename, outtradeno, amount, backparams, notifyurl, userid);
    }


}
