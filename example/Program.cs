/*
 * Runs a sample session against the content API end to end, printing each result to the console.
 * It hashes the local file, signs in, then uploads the file to root folder "0". It then opens a
 * second session on the uploaded file's id and locks, unlocks, uploads a new version, downloads
 * and shares through it. Order matters: the second session needs the uploaded id, and the download
 * needs the first version's id captured before the new version replaces it.
 */
namespace Box.FileSharing.Providers.V2.Example
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Threading;
    using Box.Edit.Abstractions;
    using Box.Utilities.Configuration;
    using Box.Utilities.IO;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Joins the library's classes as the host program does: signs in with an authorization code,
    /// then uploads, inspects, locks, versions, downloads and shares a local file
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs every step against the API configured in App.config
        /// </summary>
        /// <param name="args">The authorization code and the local file</param>
        /// <returns>0 when every step ran</returns>
        public static int Main(string[] args)
        {
            // A wrong argument count returns 2 before any file or network work, so that case is
            // told apart from success (0); failures in later steps surface as exceptions, not exit
            // codes.
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: Example.exe AUTHORIZATION_CODE LOCAL_FILE");
                return 2;
            }

            var path = Path.GetFullPath(args[1]);
            var name = Path.GetFileName(path);
            var size = new IOManagerFactory().CreateFileInfo(path).Length;
            string sha1;
            using (var hash = SHA1.Create())
            {
                // Gives the lowercase hex SHA1 with dashes removed: bytes 0xAB, 0x01 format as
                // "AB-01", then "AB01", then "ab01".
                sha1 = BitConverter.ToString(hash.ComputeHash(File.ReadAllBytes(path))).Replace("-", string.Empty).ToLowerInvariant();
            }

            var factory = new FileSessionFactory(new BoxEditEnvironment(false), new ConfigurationManagerWrapper(), new ClientInfoFactory());
            var box = BoxV2.GetInstance();
            var uniqueFileId = Guid.NewGuid().ToString();

            var signIn = factory.GetServiceInstance("new", new JObject { { "auth_code", args[0] } }, uniqueFileId);
            Console.WriteLine("Signed in, token stored for document {0}", uniqueFileId);

            BoxUser user;
            // C# evaluates arguments left to right, so GetCurrentUser fills user before user.Name
            // and user.Login are read.
            Console.WriteLine("Current user: {0} {1} {2}", signIn.GetCurrentUser(out user), user.Name, user.Login);

            BoxPreflightCheck preflight;
            var check = box.PreFlightNewFile(signIn, name, "0", size, out preflight);
            Console.WriteLine("Preflight of {0}: {1} {2}", name, (int)check.StatusCode, preflight.UploadUrl);

            var root = new BoxFolder { Id = "0" };
            var uploaded = box.UploadFile(signIn, path, name, root, CancellationToken.None, new ConsoleProgress(), preflight, sha1).Result.ResponseObject;
            var firstVersion = uploaded.FileVersion.Id;
            Console.WriteLine("Uploaded file {0}, {1} bytes, version {2}", uploaded.Id, uploaded.Size, firstVersion);

            var session = factory.GetServiceInstance(uploaded.Id, uniqueFileId, new IOManagerFactory());
            BoxFile file;
            Console.WriteLine("File information: {0} {1} sha1 {2}, local length {3}", session.GetFileInformation(out file), file.Name, file.Sha1, session.GetFileLength(path));

            Console.WriteLine("Locked: {0}", box.Lock(session).ResponseObject.Lock != null);
            Console.WriteLine("Unlocked: {0}", box.Unlock(session).ResponseObject.Lock == null);

            check = box.PreFlightNewVersion(session, size, out preflight);
            Console.WriteLine("Preflight of a new version: {0} {1}", (int)check.StatusCode, preflight.UploadUrl);
            var version = box.UploadNewVersion(session, path, name, CancellationToken.None, new ConsoleProgress(), preflight, sha1).Result.ResponseObject;
            Console.WriteLine("Uploaded version {0} of file {1}", version.FileVersion.Id, version.Id);

            var downloaded = Path.GetTempFileName();
            box.DownloadFile(session, downloaded, CancellationToken.None, new ConsoleProgress(), firstVersion).Wait();
            // Both versions were uploaded from the same local file, so the byte comparison holds
            // whenever the download returns the first version intact.
            Console.WriteLine("Downloaded version {0}: {1} bytes, same as the local file: {2}", firstVersion, new FileInfo(downloaded).Length, File.ReadAllBytes(downloaded).SequenceEqual(File.ReadAllBytes(path)));
            // GetTempFileName created this file, so it is deleted after the comparison.
            File.Delete(downloaded);

            Console.WriteLine("Shared folder 0: {0}", box.GetSharedLink(root, session).ResponseObject.SharedLink.Url);
            Console.WriteLine("Shared link of the file removed: {0}", box.RemoveSharedLink(file, session).ResponseObject.SharedLink == null);

            // First throws if the answer lists no realtime server.
            var realtime = box.EventOptions(session).ResponseObject.Entries.First();
            Console.WriteLine("Event options: {0} ttl {1} max_retries {2} retry_timeout {3}", realtime.Url, realtime.Ttl, realtime.MaxRetries, realtime.RetryTimeout);
            return 0;
        }
    }
}
