using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Timers;
using System.Web.Caching;

namespace Lesson1_CustomCache
{
    /// <summary>
    /// Stores each cached entry as a binary file named after its escaped key under cachePath; the
    /// file's write time is its expiry, which cacheExpireList keeps in memory for the timer.
    /// </summary>
    public class DiscCacheProvider : OutputCacheProvider
    {
        private string cachePath = @"C:\Cache\";
        private Timer watcher;
        private ConcurrentDictionary<string, DateTime> cacheExpireList;

        public DiscCacheProvider()
        {
            cacheExpireList = new ConcurrentDictionary<string, DateTime>();

            // Every 3000 ms the timer deletes files whose expiry has passed; Get deletes one that
            // it finds expired before the next tick.
            watcher = new Timer(3000);
            watcher.Elapsed += (o, e) =>
            {
                // Expiry times are stored as local time, so they are compared with DateTime.Now
                // rather than UtcNow.
                var expiredKeys = cacheExpireList.Where(cacheItem=>cacheItem.Value<DateTime.Now); //find all expired keys
                foreach(var cacheItem in expiredKeys){
                    Remove(cacheItem.Key); //remove key from cache storage
                    //remove key from expireList
                    DateTime value;
                    // Dropping the key after its file is deleted keeps later ticks from handling
                    // it again.
                    cacheExpireList.TryRemove(cacheItem.Key, out value);
                }
            };
            watcher.Start();
        }

        public override object Add(string key, object entry, DateTime utcExpiry)
        {
            // An entry that is still cached is returned, and kept.
            object cached = Get(key);
            if (cached != null)
                return cached;
            Set(key, entry, utcExpiry);
            return entry;
        }

        public override object Get(string key)
        {
            string path = FilePath(key);
            // An expired file is deleted; a missing file returns null, which the output cache
            // treats as a miss.
            if (File.Exists(path) && File.GetLastWriteTimeUtc(path) < DateTime.UtcNow)
                Remove(key);
            if (File.Exists(path))
            {
                using (FileStream fileStream = new FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    return binaryFormatter.Deserialize(fileStream);
                }
            }
            return null;

        }

        public override void Remove(string key)
        {
            string path = FilePath(key);
            if (File.Exists(path))
            {
                File.Delete(path);                
            }
        }

        public override void Set(string key, object entry, DateTime utcExpiry)
        {
            string path = FilePath(key);
            FileStream fileStream = new FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Serialize(fileStream, entry);
            fileStream.Close();
            File.SetLastWriteTimeUtc(path, utcExpiry);
            //Registering cache key expiration
            cacheExpireList[key] = utcExpiry.ToLocalTime();
        }

        // The escaped key becomes the file name: key "abc" is stored in C:\Cache\abc.binary.
        private string FilePath(string key)
        {
            return String.Format("{0}{1}.binary", cachePath, Uri.EscapeDataString(key));
        }
    }
}
