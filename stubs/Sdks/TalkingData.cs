// Stands in for the TalkingData game-analytics SDK: every call is recorded in TalkingDataGA.Calls as "Class.Method(args)".
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static class TalkingDataGA
{
    public static readonly List<string> Calls = new List<string>();

    internal static void Record(string call, params object[] args)
    {
        Calls.Add(call + "(" + string.Join(", ", args.Select(a => System.Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
    }

    public static void OnStart(string appID, string channelId) { Record("TalkingDataGA.OnStart", appID, channelId); }
    public static void OnEnd() { Record("TalkingDataGA.OnEnd"); }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        Record("TalkingDataGA.OnEvent", actionId, string.Join(";", parameters.Select(kv => kv.Key + "=" + kv.Value)));
    }
}

public class TDGAAccount
{
    readonly string m_Id;
    TDGAAccount(string id) { m_Id = id; }

    public static TDGAAccount SetAccount(string accountId)
    {
        TalkingDataGA.Record("TDGAAccount.SetAccount", accountId);
        return new TDGAAccount(accountId);
    }

    public void SetAccountName(string accountName) { TalkingDataGA.Record("TDGAAccount.SetAccountName", m_Id, accountName); }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) { TalkingDataGA.Record("TDGAMission.OnBegin", missionId); }
    public static void OnCompleted(string missionId) { TalkingDataGA.Record("TDGAMission.OnCompleted", missionId); }
    public static void OnFailed(string missionId, string cause) { TalkingDataGA.Record("TDGAMission.OnFailed", missionId, cause); }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency) { TalkingDataGA.Record("TDGAItem.OnPurchase", item, itemNumber, priceInVirtualCurrency); }
    public static void OnUse(string item, int itemNumber) { TalkingDataGA.Record("TDGAItem.OnUse", item, itemNumber); }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        TalkingDataGA.Record("TDGAVirtualCurrency.OnChargeRequest", orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
    }

    public static void OnChargeSuccess(string orderId) { TalkingDataGA.Record("TDGAVirtualCurrency.OnChargeSuccess", orderId); }
}
