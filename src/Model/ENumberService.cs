/*
 * Reads ENumber records from the local database through ENumbersDataContext, opened on the
 * isolated storage copy made by DatabaseHelper.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Microsoft.Phone;

namespace ENumbers.WP7.Model
{
    public class ENumberService : IENumberService
    {
        private readonly ENumbersDataContext _context;

        public ENumberService()
        {
            _context = new ENumbersDataContext(string.Format("Data Source=isostore:/{0}",@"ENumbers.sdf"));
        }

        public IEnumerable<ENumber> GetAll()
        {
            // Returns the table itself, so the query runs only when the caller enumerates it.
            return _context.ENumbers;
        }

        public ENumber GetById(int id)
        {
            return _context.ENumbers.FirstOrDefault(e => e.Id == id);
        }
    }
}
