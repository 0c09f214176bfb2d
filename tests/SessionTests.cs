namespace Box.FileSharing.Providers.V2.Tests
{
    using System;
    using System.IO;
    using Newtonsoft.Json.Linq;
    using Xunit;

    /// <summary>
    /// J2 sign in with an authorization code, J5 current user
    /// </summary>
    public class SessionTests
    {
        [Fact]
        public void SignInStoresTokenAndSendsEachCodeOnce()
        {
            using (var api = new SignedIn())
            {
                var first = api.Session.Token;
                Assert.True(File.Exists(Path.Combine(StoredTokenTests.DocumentFolder(api.UniqueFileId), ".metadata", "token")));
                Assert.Equal(first.AccessToken, api.Session.GetToken(api.UniqueFileId, "document").AccessToken);

                var again = api.Factory.GetServiceInstance("document", new JObject { { "auth_code", "code-1" } }, api.UniqueFileId);
                Assert.Equal(first.AccessToken, again.Token.AccessToken);

                var renewed = api.Factory.GetServiceInstance("document", new JObject { { "auth_code", "code-2" } }, api.UniqueFileId);
                Assert.Same(api.Session, renewed);
                Assert.NotEqual(first.AccessToken, renewed.Token.AccessToken);

                var otherFactory = new FileSessionFactory(new Box.Edit.Abstractions.BoxEditEnvironment(false), new SectionConfiguration("id", "secret", api.Server.BaseUrl), new ClientInfoFactory());
                Assert.Throws<BoxClientServiceException>(() => otherFactory.GetServiceInstance("document", new JObject { { "auth_code", "code-1" } }, Guid.NewGuid().ToString()));
            }
        }

        [Fact]
        public void CurrentUserIsFound()
        {
            using (var api = new SignedIn())
            {
                BoxUser user;
                Assert.Equal(GetCurrentUserResult.Success, api.Session.GetCurrentUser(out user));
                Assert.Equal("Sam Reader", user.Name);
                Assert.Equal("sam@example.com", user.Login);
            }
        }
    }
}
