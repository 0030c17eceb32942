namespace ManagementLib.Models
{
    /// <summary>
    /// An archive database listed in the configuration database. Type is "MySQL" or "MSSQL".
    /// </summary>
    public class Database
    {
        public string Name { get; set; }
        public string Type { get; set; }
    }
}
