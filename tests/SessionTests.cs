/*
 * Exercises sign-in through FileSessionFactory against the in-process content API server that
 * SignedIn starts, with a fresh server, factory and document id per test, all disposed afterwards.
 * The tests check that an authorization code is exchanged once and its token stored under the
 * document's folder, that later calls reuse and update the cached session, that an expired access
 * token is refreshed and the call retried, and that the current user is read.
 */
namespace Box.FileSharing.Providers.V2.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Newtonsoft.Json.Linq;
    using Xunit;

    /// <summary>
    /// Sign in with an authorization code, and the current user
    /// </summary>
    public class SessionTests
    {
        [Fact]
        public void SignInStoresTokenAndSendsEachCodeOnce()
        {
            using (var api = new SignedIn())
            {
                var first = api.Session.Token;
                // Sign-in has already written the token under the document's .metadata folder, and
                // GetToken reads back the same access token.
                Assert.True(File.Exists(Path.Combine(StoredTokenTests.DocumentFolder(api.UniqueFileId), ".metadata", "token")));
                Assert.Equal(first.AccessToken, api.Session.GetToken(api.UniqueFileId, "document").AccessToken);

                // Repeating code-1 for the same document yields the token already held, so the
                // code is not exchanged a second time.
                var again = api.Factory.GetServiceInstance("document", new JObject { { "auth_code", "code-1" } }, api.UniqueFileId);
                Assert.Equal(first.AccessToken, again.Token.AccessToken);

                var movedId = Guid.NewGuid().ToString();
                try
                {
                    // A new code under a different document id returns the same cached session
                    // object, now holding a new token that is also stored under that id.
                    var renewed = api.Factory.GetServiceInstance("document", new JObject { { "auth_code", "code-2" } }, movedId);
                    Assert.Same(api.Session, renewed);
                    Assert.NotEqual(first.AccessToken, renewed.Token.AccessToken);
                    Assert.Equal(renewed.Token.AccessToken, renewed.GetToken(movedId, "document").AccessToken);
                }
                finally
                {
                    // SignedIn.Dispose deletes only the UniqueFileId folder, so the folder written
                    // for movedId is removed here.
                    Directory.Delete(StoredTokenTests.DocumentFolder(movedId), true);
                }

                var otherFactory = new FileSessionFactory(new Box.Edit.Abstractions.BoxEditEnvironment(false), new SectionConfiguration("id", "secret", api.Server.BaseUrl), new ClientInfoFactory());
                // A separate factory has no cached session, so it sends the used code-1 to the
                // server again, and the refusal surfaces as BoxClientServiceException.
                Assert.Throws<BoxClientServiceException>(() => otherFactory.GetServiceInstance("document", new JObject { { "auth_code", "code-1" } }, Guid.NewGuid().ToString()));
            }
        }

        [Fact]
        public void CachedSessionTakesTheNewSharedLinkAndAccessCode()
        {
            using (var api = new SignedIn())
            {
                var shared = api.Factory.GetServiceInstance("shared", new JObject { { "auth_code", "code-2" }, { "shared_link", "L1" }, { "shared_access_code", "C1" } }, api.UniqueFileId);
                api.Factory.GetServiceInstance("shared", new JObject { { "auth_code", "code-2" }, { "shared_link", "L2" } }, api.UniqueFileId);

                // The second call replaced the link and gave no access code, so C1 is gone and the
                // header carries only shared_link=L2.
                var header = RequestBuilder.BuildGetFileInformation(shared).Parameters.Single(p => p.Name == "BoxApi");
                Assert.Equal("shared_link=L2", header.Value);
            }
        }

        [Fact]
        public void ExpiredTokenIsRefreshedOnceAndRetried()
        {
            using (var api = new SignedIn())
            using (var heard = new ManualResetEventSlim())
            {
                var expired = api.Session.Token;
                OAuthSession announced = null;
                EventHandler<TokenRefreshedEventArgs> listener = (sender, e) =>
                {
                    announced = e.Token;
                    heard.Set();
                };
                BoxV2.GetInstance().TokenRefreshed += listener;
                try
                {
                    BoxUser user;
                    api.Server.ExpireAccessTokens();
                    Assert.Equal(GetCurrentUserResult.Success, api.Session.GetCurrentUser(out user));
                    var refreshed = api.Session.Token.AccessToken;
                    Assert.NotEqual(expired.AccessToken, refreshed);
                    // The event may be raised on another thread, so the test waits up to five
                    // seconds before reading announced.
                    Assert.True(heard.Wait(5000));
                    Assert.Equal(refreshed, announced.AccessToken);
                    Assert.Equal(refreshed, api.Session.GetToken(api.UniqueFileId, "document").AccessToken);

                    api.Server.ExpireAccessTokens();
                    BoxPreflightCheck preflight;
                    // Preflight also recovers from an expired access token.
                    Assert.True(BoxV2.GetInstance().PreFlightNewFile(api.Session, "f.txt", "0", 1, out preflight).Success);

                    api.Session.Token = expired;
                    // Putting back the pre-refresh token ends in Unauthorized rather than another
                    // successful refresh.
                    Assert.Equal(GetCurrentUserResult.Unauthorized, api.Session.GetCurrentUser(out user));
                }
                finally
                {
                    // The handler is removed so it does not stay attached to the shared BoxV2
                    // instance after this test.
                    BoxV2.GetInstance().TokenRefreshed -= listener;
                }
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
