/*
 * Holds a video card name and a memory size as plain mutable fields behind internal properties,
 * with no validation or computed values; the constructor leaves the name null and the size zero.
 */
namespace App.Synchronization
{
    internal class VideoCardInfo
    {
        private string videoCardName;
        private int
        videoMemorySize; //内存大小

        public VideoCardInfo()
        {
        }

        internal string VideoCardName
        {
            get
            {
                return videoCardName;
            }

            set
            {
                videoCardName = value;
            }
        }

        internal int VideoMemorySize
        {
            get
            {
                return videoMemorySize;
            }

            set
            {
                videoMemorySize = value;
            }
        }
    }
}
