/*
 * Subclasses Editor with no added behavior, giving it a distinct type.
 */
using Xamarin.Forms;

namespace PelroTra.Classes
{
    public class ExtendedEditorControl: Editor
    {
        public ExtendedEditorControl()
        {
        }
    }

}
