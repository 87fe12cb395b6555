// Stand-in for the Growthbeat SDK's IntentHandler: records which intent handlers were added.
using System.Collections.Generic;

public class IntentHandler
{
    static readonly IntentHandler instance = new IntentHandler();

    public readonly List<string> Handlers = new List<string>();

    public static IntentHandler GetInstance()
    {
        return instance;
    }

    public void AddNoopIntentHandler()
    {
        Handlers.Add("noop");
    }

    public void AddUrlIntentHandler()
    {
        Handlers.Add("url");
    }

    public void AddCustomIntentHandler(string gameObject, string methodName)
    {
        Handlers.Add("custom:" + gameObject + "." + methodName);
    }
}
