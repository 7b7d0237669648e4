/*
 * Gives each instance a BaseDataAccess built from one fixed SQL Server connection string.
 */
using WpfApp1.Model;

namespace RendaNia.Repository
{
    public class BaseRepository
    {
        public BaseDataAccess db = null;
        public BaseRepository()
        {
            this.db = new BaseDataAccess("Server=dbhost.example\\SQLEXPRESS;Database=KoboDictionary;User Id=sa;Password=<password>;");

        }
    }
}
