// Stand-in for com.adjust.sdk.AdjustEvent (Adjust analytics SDK, not available here): an event
// token with optional revenue and callback parameters.
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        internal string m_eventToken;
        internal double? m_revenue;
        internal string m_currency;
        internal List<KeyValuePair<string, string>> m_callbackParameters = new List<KeyValuePair<string, string>>();

        public AdjustEvent(string eventToken)
        {
            m_eventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            m_revenue = amount;
            m_currency = currency;
        }

        public void addCallbackParameter(string key, string value)
        {
            m_callbackParameters.Add(new KeyValuePair<string, string>(key, value));
        }
    }
}
