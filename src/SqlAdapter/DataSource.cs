namespace SqlAdapter
{
    /// <summary>
    /// The client's version and its data source (items and server time).
    /// </summary>
    public static class DataSource
    {
        /// <summary>
        /// This client's version, the newest in the version notes; sent with CommandEnum.Version.
        /// </summary>
        public static string ServerVersion
        {
            get { return AboutVersionUI.AboutVersionInfo[AboutVersionUI.AboutVersionInfo.Count - 1].Version; }
        }

        public static IDataSource Source;
    }
}
