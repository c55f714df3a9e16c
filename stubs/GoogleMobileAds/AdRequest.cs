// Stand-in for the mobile ads SDK's ad request, built through AdRequest.Builder.
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// An ad request; it carries nothing here.
    /// </summary>
    public class AdRequest
    {
        AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
