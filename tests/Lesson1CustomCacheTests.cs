/*
 * Checks the custom cache two ways: over HTTP against the running site, where the times read from
 * the markup show what was cached, and directly against DiscCacheProvider, whose entries the tests
 * look for as files named after their keys. The site tests share one started site per class
 * through SiteTests.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Lesson1_CustomCache;
using Xunit;

namespace Tests
{
    public class Lesson1CustomCacheSite : Site
    {
        /// <summary>
        /// Serves the lesson's folder on port 8002, and the constructor waits until Default.aspx
        /// answers.
        /// </summary>
        public Lesson1CustomCacheSite() : base("002_Lesson1CustomCache/src", 8002, "Default.aspx") { }
    }

    /// <summary>Default.aspx is cached for 5 s in memory, its two user controls for 30 s by DiscCacheProvider.</summary>
    public class Lesson1CustomCacheTests : SiteTests<Lesson1CustomCacheSite>
    {
        public Lesson1CustomCacheTests(Lesson1CustomCacheSite site) : base(site) { }

        // the page's time, then each user control's
        string[] Times()
        {
            return Regex.Matches(site.Get("Default.aspx"), "Label1\">([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void AReloadShowsTheCachedTimes()
        {
            var first = Times();

            Assert.Equal(3, first.Length);
            Assert.Equal(first, Times());
        }

        [Fact]
        public void AfterThePageExpiresTheUserControlsComeFromDiscCacheProvidersFiles()
        {
            var before = Times();
            // Six seconds outlasts the page's five-second cache but not the controls' thirty, so
            // only the first time should change.
            Thread.Sleep(6000);
            var after = Times();

            Assert.NotEqual(before[0], after[0]);
            Assert.Equal(before.Skip(1), after.Skip(1));
            // Files in Site.Root whose names contain PartialCachingControl are read, and each user
            // control's current time must appear in one of them.
            var files = Directory.GetFiles(Site.Root).Where(file => file.Contains("PartialCachingControl")).Select(File.ReadAllText).ToList();
            for (int control = 1; control <= 2; control++)
                Assert.Contains(files, text => text.Contains("CurrentDateTime" + control + "_Label1\">" + after[control] + "<"));
        }
    }

    /// <summary>
    /// Belongs to the working directory collection, so xUnit never runs it in parallel with the
    /// other classes in that collection.
    /// </summary>
    [Collection("working directory")]
    public class DiscCacheProviderTests
    {
        readonly DiscCacheProvider provider = new DiscCacheProvider();
        /// <summary>
        /// xUnit builds a fresh instance for each test, so every test gets its own GUID key and its
        /// entries stay apart from other tests' entries.
        /// </summary>
        readonly string key = Guid.NewGuid().ToString();

        [Fact]
        public void SetThenGetReturnsTheEntryAndRemoveDeletesIt()
        {
            provider.Set(key, "entry", DateTime.UtcNow.AddMinutes(1));
            Assert.Equal("entry", provider.Get(key));

            provider.Remove(key);
            Assert.Null(provider.Get(key));
        }

        [Fact]
        public void TheTimerDeletesAnExpiredEntrysFile()
        {
            provider.Add(key, "entry", DateTime.UtcNow.AddSeconds(1));
            Assert.True(File.Exists(@"C:\Cache\" + key + ".binary"));

            // Five seconds after a one-second expiry gives the provider's timer time to delete the
            // file.
            Thread.Sleep(5000);
            Assert.False(File.Exists(@"C:\Cache\" + key + ".binary"));
            Assert.Null(provider.Get(key));
        }

        [Fact]
        public void AddReturnsAndKeepsAnEntryThatIsStillCached()
        {
            provider.Add(key, "first", DateTime.UtcNow.AddMinutes(1));
            Assert.Equal("first", provider.Add(key, "second", DateTime.UtcNow.AddMinutes(1)));
            Assert.Equal("first", provider.Get(key));
        }

        [Fact]
        public void AKeyWithSlashesIsStored()
        {
            provider.Set("a2/" + key, "entry", DateTime.UtcNow.AddMinutes(1));
            Assert.Equal("entry", provider.Get("a2/" + key));
        }

        [Fact]
        public void AfterARestartAnExpiredFileIsDeletedAndNotServed()
        {
            provider.Set(key, "entry", DateTime.UtcNow.AddMinutes(-1));
            // A second provider stands for a restart: its Get must not return the already expired
            // entry, and the file must be gone afterwards.
            Assert.Null(new DiscCacheProvider().Get(key));
            Assert.False(File.Exists(@"C:\Cache\" + key + ".binary"));
        }
    }
}
