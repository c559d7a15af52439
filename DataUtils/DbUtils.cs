/*
 * Single access point for database-specific helpers. Instance is always the SqlDBUtils created
 * when the class is first used.
 */
namespace WelriNo.DataUtils
{
    public abstract class DbUtils
    {
        #region Singleton Definition

        static private DbUtils _instance = new SqlDBUtils();

        static public DbUtils Instance
        {
            get { return _instance; }
        }

        protected DbUtils()
        {
        }

        #endregion

        public abstract string TimestampColumName { get; }

        /// <summary>
        /// The returned Guid becomes the last constructor argument of each object ObjectFactory
        /// builds.
        /// </summary>
        public abstract System.Guid CreateGuidTimestamp(object timestampValue);
    }
}
