using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Caching;
using System.Data.SqlClient;

namespace NewCacheConcept
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Resolved against the working directory, not the executable's folder.
        /// </summary>
        string filePath = Path.Combine(Environment.CurrentDirectory, "ASP_NET_4_and_Visual_Studio_2010_Web_Development_Overview.pdf");
        MemoryCache mCache = MemoryCache.Default;
        public Form1()
        {
            InitializeComponent();
        }

        private void btnAddToCache_Click(object sender, EventArgs e)
        {
            CacheItemPolicy policy = new CacheItemPolicy();

            // The monitor evicts the file entry as soon as the file on disk changes.
            HostFileChangeMonitor monitor = new HostFileChangeMonitor(new List<string>() 
            { 
                filePath
            });
            policy.ChangeMonitors.Add(monitor);

            // Add never overwrites: on a second click while the key exists it returns false, and
            // the old entry and its expiration stay.
            mCache.Add("Aspnet40", File.ReadAllBytes(filePath), policy);

            Person p1 = new Person() 
            { 
                Name = "Deniz Arda",
                Surname = "Yılmazer",
                Salary = 1000.25,
                BirthDate =new DateTime(1976,12,4)
            };
            // Absolute expiry: the entry is dropped thirty seconds after adding, however often it
            // is read.
            mCache.Add("Person", p1, DateTimeOffset.Now.AddSeconds(30));

            DataTable tbl = new DataTable();
            using (SqlConnection conn = new SqlConnection("data source=.;database=AdventureWorks;integrated security=SSPI"))
            {
                SqlDataAdapter adap = new SqlDataAdapter("Select * From Production.Product", conn);
                // If the query fails, the file and person entries are already cached but Products
                // is not.
                adap.Fill(tbl);
            }

            mCache.Add("Products", tbl, DateTimeOffset.Now.AddMinutes(2));

        }

        private void btnGetCacheInfo_Click(object sender, EventArgs e)
        {
            GetDashboard();
        }

       
        private void GetDashboard()
        {
            // PhysicalMemoryLimit is a percentage; CacheMemoryLimit is a byte count.
            lstHistories.Items.Add(string.Format("Cache için kullanılabilecek bellek oranı %{0} ", mCache.PhysicalMemoryLimit));
            lstHistories.Items.Add(string.Format("Cache için kullanılabilecek bellek miktarı {0}", mCache.CacheMemoryLimit));
            lstHistories.Items.Add(string.Format("Cache içerisindeki nesne sayısı {0}", mCache.GetCount()));
        }

        private void btnGetCacheItem_Click(object sender, EventArgs e)
        {
            GetDashboard();
            // Returns null once an entry has expired or been evicted, hence each check.
            CacheItem item = mCache.GetCacheItem("Aspnet40");
            if (item != null)
            {
                byte[] fileContent = item.Value as byte[];
                lstHistories.Items.Add(string.Format("Cache deki {0} key değerli nesnenin boyutu {1}", item.Key, fileContent.Length));
            }

            CacheItem itemPerson = mCache.GetCacheItem("Person");
            if (itemPerson != null)
            {
                Person person = itemPerson.Value as Person;
                lstHistories.Items.Add(string.Format("Cache deki {0} key değerli nesnenin Name değeri {1}", itemPerson.Key, person.Name));
            }

            CacheItem itemTable = mCache.GetCacheItem("Products");
            if (itemTable != null)
            {
                DataTable table = itemTable.Value as DataTable;
                lstHistories.Items.Add(string.Format("Cache deki {0} key değerli nesnenin toplam satır sayısı {1}", itemTable.Key, table.Rows.Count));
            }

            IDictionary<string, object> values = mCache.GetValues(new string[] { "Person", "Products" });
        }
    }
}
