// Stand-in for the Adjust SDK (com.adjust.sdk): records the events it is asked to track; nothing is sent.
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public string eventToken;
        public double? revenue;
        public string currency;
        public string transactionId;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }

        public void setTransactionId(string transactionId)
        {
            this.transactionId = transactionId;
        }
    }

    public static class Adjust
    {
        /// <summary>Every event tracked since the start, in order.</summary>
        public static readonly List<AdjustEvent> Tracked = new List<AdjustEvent>();

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Tracked.Add(adjustEvent);
            UnityEngine.Debug.Log("Adjust: " + adjustEvent.eventToken);
        }
    }
}
