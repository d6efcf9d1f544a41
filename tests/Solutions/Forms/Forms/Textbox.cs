/*
 * Declares an empty Controls.Textbox, which Editbox uses as its base class.
 */
namespace Controls
{
    public class Textbox { }
}
