/*
 * Plain pair of a name and a numeric value, with no change notification.
 */
namespace SolroNo.Models
{
    public class Score
    {
        public string Name { get; set; }
        public double Value { get; set; }
    }
}
