// Stand-in for the Growthbeat SDK's GrowthLink (deep links): records its setup; no link ever arrives.
public class GrowthLink
{
    static readonly GrowthLink instance = new GrowthLink();

    public string ApplicationId { get; private set; }
    public string CredentialId { get; private set; }

    public static GrowthLink GetInstance()
    {
        return instance;
    }

    public void Initialize(string applicationId, string credentialId)
    {
        ApplicationId = applicationId;
        CredentialId = credentialId;
    }
}
