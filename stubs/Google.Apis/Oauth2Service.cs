// Stands in for Google.Apis.Oauth2.v2.Oauth2Service: userinfo.get.
using Google.Apis.Requests;
using Google.Apis.Services;

namespace Google.Apis.Oauth2.v2
{
    public class Oauth2Service : BaseClientService
    {
        public Oauth2Service(Initializer initializer) : base(initializer)
        {
        }

        /// <summary>
        /// Made without this service here, unlike the library, whose resource keeps the service for
        /// its requests.
        /// </summary>
        public UserinfoResource Userinfo { get; } = new UserinfoResource();

        public class UserinfoResource
        {
            public ClientServiceRequest<Data.Userinfoplus> Get()
            {
                return new ClientServiceRequest<Data.Userinfoplus>("oauth2");
            }
        }
    }
}

namespace Google.Apis.Oauth2.v2.Data
{
    public class Userinfoplus
    {
        public string Email { get; set; }
        public string Name { get; set; }
        public string Picture { get; set; }
    }
}
