/*
 * Plain data holders: a download's size, path, duration and parallel count, and a Start/End pair
 * of longs.
 */
using System;

namespace RendaNia.Model
{
    public class DownloadResult
    {
        public long Size { get; set; }
        public string FilePath { get; set; }
        public TimeSpan TimeTaken { get; set; }
        public int ParallelDownloads { get; set; }
    }

    public class Range
    {
        public long Start { get; set; }
        public long End { get; set; }
    }
}
