/*
 * Tests the session lesson on port 8004. WriteSession posts a session id to Default.aspx, and the
 * page then reports the stored items' lengths. StoredLength uses this browser's own session cookie
 * for the id, so the tests can compare the session's size before and after a button adds data.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class OldStyleSessionSite : Site
    {
        public OldStyleSessionSite() : base("004_OldStyleSession/src", 8004, "Default.aspx") { }
    }

    public class OldStyleSessionTests : SiteTests<OldStyleSessionSite>
    {
        public OldStyleSessionTests(OldStyleSessionSite site) : base(site) { }

        string WriteSession(string sessionId)
        {
            return site.PostBack("Default.aspx", "txtSessionId", sessionId, "btnWriteSession", "Write session");
        }

        // SessionItemShort's length plus SessionItemLong's, as "Write session" reports them for this browser's session
        long StoredLength()
        {
            // The cookie exists only after an earlier request has started a session; otherwise the
            // indexer gives null and Value throws.
            var id = site.Cookies.GetCookies(new Uri("http://127.0.0.1:8004/"))["ASP.NET_SessionId"].Value;
            var lengths = Regex.Match(WriteSession(id), "^SessionItemShort length = (\\d+), SessionItemLong length = (\\d+)");
            Assert.True(lengths.Success);
            return long.Parse(lengths.Groups[1].Value) + long.Parse(lengths.Groups[2].Value);
        }

        [Fact]
        public void WriteSessionReportsTheStoredLogo()
        {
            site.PostBack("Default.aspx", "btnAddToSession", "Add to session");

            Assert.True(StoredLength() > 0);
        }

        [Fact]
        public void AddDataTableWritesTheFilesAndGrowsTheSession()
        {
            site.PostBack("Default.aspx", "btnAddToSession", "Add to session");
            var before = StoredLength();
            // Path.Combine returns the second path unchanged when it is rooted: on Windows that is
            // c:\DataSet.bin, and elsewhere the name is joined under Site.Root.
            var plainFile = Path.Combine(Site.Root, @"c:\DataSet.bin");
            var zipFile = Path.Combine(Site.Root, @"c:\DataSetZip.bin");
            // Deleting first means the reads below see only what Add DataTable wrote; File.Delete
            // does nothing when the file is missing.
            File.Delete(plainFile);
            File.Delete(zipFile);

            site.PostBack("Default.aspx", "btnAddDataTable", "Add DataTable");

            var plain = File.ReadAllBytes(plainFile);
            Assert.Contains("<ProductPhotoID>70</ProductPhotoID>", File.ReadAllText(plainFile));
            var unpacked = new MemoryStream();
            using (var zip = new GZipStream(File.OpenRead(zipFile), CompressionMode.Decompress))
                zip.CopyTo(unpacked);
            // The zip file must GZip-decompress to exactly the bytes of the plain file.
            Assert.Equal(plain, unpacked.ToArray());
            Assert.True(StoredLength() > before);
        }

        [Fact]
        public void WriteSessionWithAnUnknownIdWritesNothing()
        {
            // With an unknown id, the response starts with the page itself and has no length
            // report before it.
            Assert.StartsWith("<!DOCTYPE html>", WriteSession("no-such-session"));
        }
    }
}
