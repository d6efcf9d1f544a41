/// <summary>
/// Declares a class whose int field is given a string literal, which C# does not convert
/// implicitly.
/// </summary>
public class Broken
{
    private int count = "none";
}
