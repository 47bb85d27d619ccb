/*
 * Supplies one fixed ENumber record through IENumberService. ViewModelLocator registers it only in
 * design mode, and every call builds a new object, whatever the id.
 */
using System.Collections.Generic;
using ENumbers.WP7.Model;

namespace ENumbers.WP7.Design
{
    public class DesignENumbersService : IENumberService
    {
        public IEnumerable<ENumber> GetAll()
        {
            return new List<ENumber> { new ENumber { Mark = 1, BannedIn = "USA", Number = "459", Name = "Headhoc"} };
        }

        public ENumber GetById(int id)
        {
            return new ENumber { Mark = 1, BannedIn = "USA", Number = "459", Name = "Headhoc" };
        }
    }
}
