// Stand-ins for the SDK bridges of the phone build, which are not rebuilt: PluginUmeng (analytics)
// prints its events; IAPPayment (billing) answers every purchase unpaid unless a test's own call sets
// another answer; IAPUserLogin (sign-in) answers as a device with no login.
using System;
using System.Collections.Generic;

public class PluginUmeng
{
    public static void Event(string eventId) { Console.WriteLine("[umeng] " + eventId); }

    public static void Event(string eventId, string value) { Console.WriteLine("[umeng] " + eventId + " " + value); }

    public static void EventWithAttributes(string eventId, params string[] attributes)
    {
        Console.WriteLine("[umeng] " + eventId + " " + string.Join(" ", attributes));
    }

    public static void Buy(string item, int number) { Console.WriteLine("[umeng] buy " + item + " x" + number); }

    public static void Pay(double amount, string item, int number) { Console.WriteLine("[umeng] pay " + amount + " " + item + " x" + number); }
}

public class IAPPayment
{
    public enum PayRes { Success, Fail, Cancel, TimeOut, SimIllegal, ChargeIllegal, UnknowOperator, NoSimcard, NoNotice }

    static readonly IAPPayment instance = new IAPPayment();
    PayRes answer = PayRes.Fail;

    public static IAPPayment getInstance() => instance;

    // For tests only: the answer the next purchases get.
    public void SetAnswerForTest(PayRes res) { answer = res; }

    public void Purchase(int payId, int count, Action<PayRes, Dictionary<string, string>> callback)
    {
        Console.WriteLine("[iap] purchase " + payId + " x" + count + ": " + answer);
        callback(answer, new Dictionary<string, string>());
    }

    public void MoreGame() { Console.WriteLine("[iap] more games: the store page would open"); }

    public void ShareScreen() { Console.WriteLine("[iap] share: a screenshot would be shared"); }
}

public class IAPUserLogin
{
    public static string getLoginInfo(string key) => string.Empty;
}
