/*
 * Holds a single date value, stored as a string rather than a DateTime.
 */
using SQLite;

namespace PelroTra
{
    public class AppUpdate
    {
        public string  ShowDate { get; set; }
    }
}
