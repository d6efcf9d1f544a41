/*
 * Declares a marker interface with no members and one class that implements it.
 */
namespace Hello
{
    public interface EmptyInterface { }

    public class HelloWorld : EmptyInterface { }
}
