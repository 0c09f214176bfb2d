/*
 * Checks how a FileSession takes its token from the document's .metadata/token file: a token
 * written by one session is read back by another session for the same document id, the stored form
 * does not hold the access token as plain text, an older four-line plain format is still read, and
 * malformed files or document ids that leave the documents folder are refused.
 */
namespace Box.FileSharing.Providers.V2.Tests
{
    using System;
    using System.IO;
    using Box.Edit.Abstractions;
    using Box.Utilities.IO;
    using Xunit;

    /// <summary>
    /// A session resumed from the token stored under the document's folder
    /// </summary>
    public class StoredTokenTests
    {
        /// <summary>
        /// No server is started here, so these tests depend only on the token file and never sign
        /// in.
        /// </summary>
        private readonly FileSessionFactory factory = new FileSessionFactory(new BoxEditEnvironment(false), new SectionConfiguration("id", "secret", "http://localhost:1"), new ClientInfoFactory());

        /// <summary>
        /// Gets the folder of a document, as FileSession names it
        /// </summary>
        internal static string DocumentFolder(string uniqueFileId)
        {
            // The backslash separators fix this path to the Windows layout.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Box\\Box Edit\\Documents", uniqueFileId);
        }

        [Fact]
        public void StoredTokenIsReadBackEncrypted()
        {
            var uniqueFileId = Guid.NewGuid().ToString();
            var writer = factory.GetServiceInstance("writer-" + uniqueFileId, uniqueFileId, null);
            writer.Token = new OAuthSession { AccessToken = "access", ExpiresIn = 3600, RefreshToken = "refresh", TokenType = "bearer" };
            writer.SetToken();
            var local = Path.GetTempFileName();
            File.WriteAllText(local, "12345");
            try
            {
                // A second session with a different service id but the same document id loads the
                // token that the writer stored.
                var session = factory.GetServiceInstance("file-" + uniqueFileId, uniqueFileId, new IOManagerFactory());

                Assert.Equal("access", session.Token.AccessToken);
                Assert.Equal(3600, session.Token.ExpiresIn);
                Assert.Equal("refresh", session.Token.RefreshToken);
                Assert.Equal("bearer", session.Token.TokenType);
                // The access token's plain text is absent from the file, showing the stored token
                // is encrypted.
                Assert.DoesNotContain("access", File.ReadAllText(Path.Combine(DocumentFolder(uniqueFileId), ".metadata", "token")));
                // With an IOManagerFactory given, GetFileLength reports the five characters
                // written to the local file.
                Assert.Equal(5, session.GetFileLength(local));
            }
            finally
            {
                File.Delete(local);
                Directory.Delete(DocumentFolder(uniqueFileId), true);
            }
        }

        [Fact]
        public void LegacyFourLineTokenIsReadAndAnUnreadableOneRefused()
        {
            var uniqueFileId = Guid.NewGuid().ToString();
            var tokenPath = Path.Combine(DocumentFolder(uniqueFileId), ".metadata", "token");
            Directory.CreateDirectory(Path.GetDirectoryName(tokenPath));
            try
            {
                // The legacy format holds the access token, the expiry in seconds, the refresh
                // token and the token type, one per line.
                File.WriteAllLines(tokenPath, new[] { "access", "3600", "refresh", "bearer" });
                var session = factory.GetServiceInstance("legacy-" + uniqueFileId, uniqueFileId, null);

                Assert.Equal("access", session.Token.AccessToken);
                Assert.Equal(3600, session.Token.ExpiresIn);
                Assert.Equal("refresh", session.Token.RefreshToken);
                Assert.Equal("bearer", session.Token.TokenType);

                File.WriteAllLines(tokenPath, new[] { "access", "soon" });
                // GetToken re-reads the file, and two lines with a non-numeric expiry are refused
                // with FileSessionInvalidStateException.
                Assert.Throws<FileSessionInvalidStateException>(() => session.GetToken(uniqueFileId, "legacy"));
            }
            finally
            {
                Directory.Delete(DocumentFolder(uniqueFileId), true);
            }
        }

        [Fact]
        public void NoFolderGivesNoTokenAndAnOutsideIdIsRefused()
        {
            var session = factory.GetServiceInstance("new-" + Guid.NewGuid(), Guid.NewGuid().ToString(), null);

            // A document id with no folder yet gives a session without a token.
            Assert.Null(session.Token);
            Assert.Equal(0, session.GetFileLength("any"));
            // A document id that climbs out of the documents folder is rejected when the session
            // is created.
            Assert.Throws<FileSessionInvalidStateException>(() => factory.GetServiceInstance("outside", Path.Combine("..", "outside"), null));
        }
    }
}
