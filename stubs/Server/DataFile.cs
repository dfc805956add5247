// Stand-in for the site's web API: its data file, read again whenever it changes on disk.
using System;
using System.IO;
using Newtonsoft.Json;

namespace PelriFen.Server
{
    public class DataFile
    {
        private const string NewsForumId = "234";
        private readonly string _path;
        private DateTime _loadedWriteTime;
        private SiteData _data;

        public DataFile(string path)
        {
            _path = path;
        }

        /// <summary>
        /// The data as the file now holds it. A file that cannot be read while it is being
        /// written leaves the last good data in place. Changes made through the API to items of
        /// the file are lost when the file is read again.
        /// </summary>
        public SiteData Data
        {
            get
            {
                var writeTime = File.GetLastWriteTimeUtc(_path);
                if (_data != null && writeTime == _loadedWriteTime) return _data;
                try
                {
                    var data = JsonConvert.DeserializeObject<SiteData>(File.ReadAllText(_path));
                    // News items are the posts of the site's news forum.
                    foreach (var item in data.News)
                        item.ForumId = item.ForumId ?? NewsForumId;
                    _data = data;
                    _loadedWriteTime = writeTime;
                }
                catch (Exception e) when (_data != null && (e is IOException || e is JsonException))
                {
                }
                return _data;
            }
        }
    }
}
