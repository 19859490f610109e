/*
 * Drives Form1 in process rather than over HTTP. Each test gets a fresh temp folder holding a copy
 * of the PDF, which becomes the working directory before the form is built and shown. Buttons are
 * clicked and the history list is read through the form's private fields by reflection. Dispose
 * empties MemoryCache.Default and restores the working directory, so no test sees another's
 * entries.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;
using System.Threading;
using System.Windows.Forms;
using NewCacheConcept;
using Xunit;

namespace Tests
{
    /// <summary>Form1 as Program shows it, in a folder of its own holding a copy of the PDF.</summary>
    [Collection("working directory")]
    public class NewCacheConceptTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        readonly string pdf;
        readonly Form1 form;

        public NewCacheConceptTests()
        {
            Site.StartStandIn();
            Directory.CreateDirectory(folder);
            pdf = Path.Combine(folder, "ASP_NET_4_and_Visual_Studio_2010_Web_Development_Overview.pdf");
            File.Copy(Path.Combine(Site.Root, "001_NewCacheConcept/src", Path.GetFileName(pdf)), pdf);
            // The copy lets ChangingThePdfEvictsItsEntry change the file without touching the one
            // under Site.Root.
            Environment.CurrentDirectory = folder;
            form = new Form1();
            form.Show();
        }

        object Field(string name)
        {
            // Reads a private instance field by name; if the name is wrong, GetField returns null
            // and the GetValue call throws.
            return typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        void Click(string button)
        {
            ((Button)Field(button)).PerformClick();
        }

        string[] Lines
        {
            get { return ((ListBox)Field("lstHistories")).Items.Cast<string>().ToArray(); }
        }

        [Fact]
        public void GetCacheItemsListsTheAddedFilePersonAndProducts()
        {
            Click("btnAddToCache");
            Click("btnGetCacheItem");

            // The first three lines are skipped, and the file entry's reported size must equal the
            // length of the copied PDF.
            Assert.Equal(new[]
            {
                "Cache deki Aspnet40 key değerli nesnenin boyutu " + new FileInfo(pdf).Length,
                "Cache deki Person key değerli nesnenin Name değeri Deniz Arda",
                "Cache deki Products key değerli nesnenin toplam satır sayısı 5",
            }, Lines.Skip(3));
        }

        [Fact]
        public void GetCacheInfoListsTheDashboard()
        {
            Click("btnAddToCache");
            Click("btnGetCacheInfo");

            // The count of three matches the three entries that Add to cache stores in the test
            // above.
            Assert.Equal(3, Lines.Length);
            Assert.StartsWith("Cache için kullanılabilecek bellek oranı %", Lines[0]);
            Assert.Equal("Cache içerisindeki nesne sayısı 3", Lines[2]);
        }

        [Fact]
        public void ChangingThePdfEvictsItsEntry()
        {
            Click("btnAddToCache");
            File.AppendAllText(pdf, "%");
            // Polls up to 100 times at 100 ms, about ten seconds, for the changed file to evict
            // Aspnet40; if it never does, the assertions below fail.
            for (int tries = 0; tries < 100 && MemoryCache.Default.Contains("Aspnet40"); tries++)
                Thread.Sleep(100);
            Click("btnGetCacheItem");

            Assert.DoesNotContain(Lines, line => line.Contains("Aspnet40"));
            Assert.Contains("Cache deki Person key değerli nesnenin Name değeri Deniz Arda", Lines);
        }

        public void Dispose()
        {
            form.Dispose();
            // The entries are copied with ToList before removal; the default cache is shared by
            // the whole process.
            foreach (var entry in MemoryCache.Default.ToList())
                MemoryCache.Default.Remove(entry.Key);
            Environment.CurrentDirectory = Site.Root;
            Directory.Delete(folder, true);
        }
    }
}
