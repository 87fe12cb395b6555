using com.adjust.sdk;

/// <summary>
/// The game's wrapper over Adjust: tutorial progress events and purchase revenue. Each event is sent with its
/// name as the event token.
/// </summary>
public static class AdjustManager
{
    public enum EVENT_TYPE
    {
        tutorial_step_0100,
        tutorial_step_0200,
        tutorial_step_0300,
        tutorial_step_0400,
        tutorial_step_0500,
        tutorial_step_0600,
        tutorial_step_0700,
        tutorial_step_0800,
        tutorial_step_0900,
        tutorial_step_1000,
        tutorial_step_9999,
        revenue,
    }

    public static void Track(EVENT_TYPE type)
    {
        Adjust.trackEvent(new AdjustEvent(type.ToString()));
    }

    public static void TrackRevenue(double price, string currency, string transactionId)
    {
        var adjustEvent = new AdjustEvent(EVENT_TYPE.revenue.ToString());
        adjustEvent.setRevenue(price, currency);
        adjustEvent.setTransactionId(transactionId);
        Adjust.trackEvent(adjustEvent);
    }
}
