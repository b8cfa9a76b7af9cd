/*
 * Describes one file by name, an MD5 string and two int sizes, one of them named for a
 * gzip-compressed form; ToString returns just the name.
 */
namespace TaldeLix.Infrastructure.Model
{
    public class FileMD5Info
    {
        private string name;
        private string mD5;
        /// <summary>
        /// Both sizes are int, so byte counts beyond int.MaxValue cannot be stored.
        /// </summary>
        private int size;
        private int gZipSize;

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public string MD5
        {
            get
            {
                return mD5;
            }

            set
            {
                mD5 = value;
            }
        }

        public int Size
        {
            get
            {
                return size;
            }

            set
            {
                size = value;
            }
        }

        public int GZipSize
        {
            get
            {
                return gZipSize;
            }

            set
            {
                gZipSize = value;
            }
        }

        /// <summary>
        /// Gives null when Name was never set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
