// Stand-in for the Growthbeat SDK's GrowthPush (push notifications): records the setup, the device token
// request and the tags it was asked to send; nothing is sent.
using System.Collections.Generic;

public class GrowthPush
{
    public enum Environment
    {
        Unknown,
        Development,
        Production
    }

    static readonly GrowthPush instance = new GrowthPush();

    public string ApplicationId { get; private set; }
    public string CredentialId { get; private set; }
    public Environment InitializedEnvironment { get; private set; }
    public string SenderId { get; private set; }
    public readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

    public static GrowthPush GetInstance()
    {
        return instance;
    }

    public void Initialize(string applicationId, string credentialId, Environment environment)
    {
        ApplicationId = applicationId;
        CredentialId = credentialId;
        InitializedEnvironment = environment;
    }

    public void RequestDeviceToken(string senderId)
    {
        SenderId = senderId;
    }

    public void SetTag(string name, string value)
    {
        Tags[name] = value;
    }
}
