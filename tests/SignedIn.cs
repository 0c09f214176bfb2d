namespace Box.FileSharing.Providers.V2.Tests
{
    using System;
    using System.IO;
    using System.Threading;
    using Box.Edit.Abstractions;
    using Box.Utilities.IO;
    using ContentApi;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// A content API stand-in started in-process, and a session signed in to it as the host
    /// program signs in
    /// </summary>
    internal sealed class SignedIn : IDisposable
    {
        public SignedIn()
        {
            Server = new ContentApiServer(0, "id", "secret");
            Server.Start();
            Factory = new FileSessionFactory(new BoxEditEnvironment(false), new SectionConfiguration("id", "secret", Server.BaseUrl), new ClientInfoFactory());
            UniqueFileId = Guid.NewGuid().ToString();
            Session = Factory.GetServiceInstance("document", new JObject { { "auth_code", "code-1" } }, UniqueFileId);
        }

        public ContentApiServer Server { get; private set; }

        public FileSessionFactory Factory { get; private set; }

        public string UniqueFileId { get; private set; }

        public FileSession Session { get; private set; }

        /// <summary>
        /// Uploads a new file to folder "0" and gives the session of that file, resumed from the
        /// stored token
        /// </summary>
        public FileSession Upload(string name, string content, out BoxFile file)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            BoxPreflightCheck preflight;
            BoxV2.GetInstance().PreFlightNewFile(Session, name, "0", content.Length, out preflight);
            file = BoxV2.GetInstance().UploadFile(Session, path, name, new BoxFolder { Id = "0" }, CancellationToken.None, null, preflight, null).Result.ResponseObject;
            File.Delete(path);
            return Factory.GetServiceInstance(file.Id, UniqueFileId, new IOManagerFactory());
        }

        public void Dispose()
        {
            Server.Dispose();
            var folder = StoredTokenTests.DocumentFolder(UniqueFileId);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
