using System.Data.Linq.Mapping;

namespace ENumbers.WP7.Model
{
    /// <summary>
    /// One food additive. Number is stored without the "E" that MainViewModel adds; Mark is the
    /// rating that ColorConverter shows.
    /// </summary>
    [Table]
    public class ENumber
    {
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public string Number { get; set; }

        [Column]
        public string Name { get; set; }

        [Column]
        public int Mark { get; set; }

        [Column]
        public string BannedIn { get; set; }
    }
}
