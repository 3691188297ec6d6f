/*
 * A static wrapper that sends payment and setup calls to one Android Java object. Each public
 * method calls the Java method of the same name with its own arguments.
 */
using UnityEngine;

public class TrPayAndroidBridge
{
    /// <summary>
    /// All static methods share this one object. Init creates it on first use, and later calls
    /// reuse it.
    /// </summary>
    private static AndroidJavaObject _trPayAndroidObj;

    public static void WxPay(string tradename, string outtradeno, int amount, string backparams, string notifyurl, string userid) {
        Init ();
        _trPayAndroidObj.Call ("WxPay", tradename, outtradeno, amount, backparams, notifyurl, userid);
    }

    public static void AliPay(string tradename, string outtradeno, int amount, string backparams, string notifyurl, string userid) {
        Init ();
        _trPayAndroidObj.Call ("AliPay", tradename, outtradeno, amount, backparams, notifyurl, userid);
    }

    public static void CallPay(string tradename, string outtradeno, int amount, string backparams, string notifyurl, string userid) {
        Init ();
        _trPayAndroidObj.Call ("CallPay", tradename, outtradeno, amount, backparams, notifyurl, userid);
    }

    public static void InitTryPay(string appKey, string channel) {
        Init ();
        _trPayAndroidObj.Call ("InitTryPay", appKey, channel);
    }

    /// <summary>
    /// Every public method calls Init first, so the object exists whichever method is called first.
    /// Because it is created only when the field is null, repeated calls do not create more
    /// instances.
    /// </summary>
    static void Init() {
        if (_trPayAndroidObj == null) {
            _trPayAndroidObj = new AndroidJavaObject ("com.lzz.trysdk.TrPayUnity");
        }
    }
}
