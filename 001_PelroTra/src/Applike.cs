/*
 * Carries an integer like counter and a boolean never-show flag, both freely settable.
 */
using SQLite;

namespace PelroTra
{
    public class Applike
    {
        public int LikeCount
        {
            get;
            set;
        }

        public bool IsNeverShow
        {
            get;
            set;
        }
    }
}
