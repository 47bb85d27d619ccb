/*
 * Contract for reading additives: the whole list, or one by Id.
 */
using System.Collections.Generic;

namespace ENumbers.WP7.Model
{
    public interface IENumberService
    {
        IEnumerable<ENumber> GetAll();

        ENumber GetById(int id);
    }
}
