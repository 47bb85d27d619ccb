/*
 * LINQ to SQL context for the ENumbers database. Table mapping comes from attributes on the entity
 * classes, read through one shared AttributeMappingSource.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Microsoft.Phone.Data.Linq;

namespace ENumbers.WP7.Model
{
    [Database(Name = "ENumbers")]
    public class ENumbersDataContext : DataContext
    {
        // Data context mapping source
        private static MappingSource mappingSource = new AttributeMappingSource();

        public ENumbersDataContext(string connection) : base(connection, mappingSource)
        {
        }

        /// <summary>
        /// Lets a caller supply a different mapping source instead of the shared one.
        /// </summary>
        public ENumbersDataContext(string connection, MappingSource mappingSource) : base(connection, mappingSource)
        {
        }

        public Table<ENumber> ENumbers
        {
            get
            {
                // Queries on this table are translated to SQL and run when enumerated.
                return GetTable<ENumber>();
            }
        }
    }
}
