// Stand-in for Amazon Cognito identity credentials (AWSSDK.CognitoIdentity), which is not served
// here: it only holds the pool it was made for; no sign-in service is asked.
namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            IdentityPoolId = identityPoolId;
            Region = region;
        }

        public string IdentityPoolId { get; private set; }
        public RegionEndpoint Region { get; private set; }
    }
}
