/*
 * Subclasses the Xamarin.Forms SearchBar with an empty constructor, adding no members.
 */
using Xamarin.Forms;

namespace PelroTra
{
    public class CustomSearchBar : SearchBar
    {
        public CustomSearchBar()
        {
        }
    }
}
