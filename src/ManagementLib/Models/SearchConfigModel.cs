using System.Data;
using System.Text;

namespace ManagementLib.Models
{
    /// <summary>
    /// One user's search configuration, read from a row whose first column holds it as UTF-8 bytes.
    /// </summary>
    public class SearchConfigModel
    {
        public string UserID { get; }
        public string Data { get; }

        public SearchConfigModel(IDataReader reader, string userID)
        {
            UserID = userID;
            Data = Encoding.UTF8.GetString((byte[])reader.GetValue(0));
        }
    }
}
