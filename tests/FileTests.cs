namespace Box.FileSharing.Providers.V2.Tests
{
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using Xunit;

    /// <summary>
    /// File information, upload, new version, download, lock, shared links and event options
    /// </summary>
    public class FileTests
    {
        /// <summary>
        /// One shared provider instance serves every test, taken from GetInstance rather than
        /// created per test.
        /// </summary>
        private readonly BoxV2 box = BoxV2.GetInstance();

        [Fact]
        public void FileInformationIsFoundMissingTrashedOrUnauthorized()
        {
            using (var api = new SignedIn())
            {
                BoxFile uploaded, file;
                var session = api.Upload("a.txt", "hello", out uploaded);

                Assert.Equal(GetFileInformationResult.Success, session.GetFileInformation(out file));
                Assert.Equal("a.txt", file.Name);
                Assert.Equal(5, file.Size);
                // A session for an unknown file id, "999", reports NotFound rather than throwing.
                Assert.Equal(GetFileInformationResult.NotFound, api.Factory.GetServiceInstance("999", api.UniqueFileId, null).GetFileInformation(out file));
                api.Server.Trash(uploaded.Id);
                Assert.Equal(GetFileInformationResult.FileTrashed, session.GetFileInformation(out file));
                session.Token = new OAuthSession { AccessToken = "revoked", RefreshToken = "revoked" };
                Assert.Equal(GetFileInformationResult.Unauthorized, session.GetFileInformation(out file));
            }
        }

        [Fact]
        public void NewFileIsPreflightedAndUploadedOnceByName()
        {
            using (var api = new SignedIn())
            {
                var path = Path.GetTempFileName();
                File.WriteAllText(path, "0123456789");
                BoxPreflightCheck preflight;
                // The preflight checks name, parent folder "0" and size 10 before any bytes are
                // sent, and its out value is passed on to the upload.
                var check = box.PreFlightNewFile(api.Session, "b.txt", "0", 10, out preflight);
                var progress = new RecordingProgress();

                var file = box.UploadFile(api.Session, path, "b.txt", new BoxFolder { Id = "0" }, CancellationToken.None, progress, preflight, null).Result.ResponseObject;

                Assert.True(check.Success);
                Assert.Equal("b.txt", file.Name);
                Assert.Equal(10, file.Size);
                Assert.Equal("87acec17cd9dcd20a716cc2cf67417b71c8a7016", file.Sha1);
                // The last reported percentage must be 100, so progress has to finish even for a
                // ten-byte file.
                Assert.Equal(100, progress.Values.Last());
                var clash = Assert.Throws<BoxException>(() => box.PreFlightNewFile(api.Session, "B.TXT", "0", 10, out preflight));
                Assert.Equal(HttpStatusCode.Conflict, clash.StatusCode);
                File.Delete(path);
            }
        }

        [Fact]
        public void NewVersionIsUploadedAndFirstVersionDownloaded()
        {
            using (var api = new SignedIn())
            {
                BoxFile first;
                var session = api.Upload("c.txt", "first", out first);
                var path = Path.GetTempFileName();
                File.WriteAllText(path, "second version");
                BoxPreflightCheck preflight;
                // 14 is the length of "second version", the size the new version will have.
                Assert.True(box.PreFlightNewVersion(session, 14, out preflight).Success);

                var second = box.UploadNewVersion(session, path, "c.txt", CancellationToken.None, null, preflight, null).Result.ResponseObject;
                // Passing the first version's id downloads that old content over the same
                // temporary file.
                box.DownloadFile(session, path, CancellationToken.None, null, first.FileVersion.Id).Wait();

                Assert.Equal(first.Id, second.Id);
                Assert.NotEqual(first.FileVersion.Id, second.FileVersion.Id);
                Assert.Equal(14, second.Size);
                Assert.Equal("first", File.ReadAllText(path));
                // A null version id downloads the current version, the one uploaded last.
                box.DownloadFile(session, path, CancellationToken.None, null, null).Wait();
                Assert.Equal("second version", File.ReadAllText(path));
                File.Delete(path);
            }
        }

        [Fact]
        public void FileIsLockedAndUnlocked()
        {
            using (var api = new SignedIn())
            {
                BoxFile file;
                var session = api.Upload("d.txt", "text", out file);

                var locked = box.Lock(session).ResponseObject;
                Assert.Equal("lock", locked.Lock.Type);
                Assert.False(locked.Lock.IsDownloadPrevented);
                // Unlock answers the file with no lock, and a fresh lookup confirms it.
                Assert.Null(box.Unlock(session).ResponseObject.Lock);
                session.GetFileInformation(out file);
                Assert.Null(file.Lock);
            }
        }

        [Fact]
        public void FolderIsSharedAndFileLinkRemoved()
        {
            using (var api = new SignedIn())
            {
                BoxFile file;
                var session = api.Upload("e.txt", "text", out file);

                var folder = box.GetSharedLink(new BoxFolder { Id = "0" }, session).ResponseObject;
                var unshared = box.RemoveSharedLink(file, session).ResponseObject;

                Assert.StartsWith(api.Server.BaseUrl + "/s/", folder.SharedLink.Url);
                Assert.Equal(file.Id, unshared.Id);
                Assert.Null(unshared.SharedLink);
            }
        }

        [Fact]
        public void EventOptionsNameRealtimeServer()
        {
            using (var api = new SignedIn())
            {
                var server = box.EventOptions(api.Session).ResponseObject.Entries.Single();

                Assert.StartsWith(api.Server.BaseUrl, server.Url);
                Assert.Equal(10, server.Ttl);
                Assert.Equal(10, server.MaxRetries);
                Assert.Equal(610, server.RetryTimeout);
            }
        }
    }
}
