/// <summary>
/// IForm declares Area and Category, and Shape implements it while leaving both abstract for
/// subclasses.
/// </summary>
public interface IForm
{
    double Area();
    string Category { get; }
}

public abstract class Shape : IForm
{
    public abstract double Area();
    public abstract string Category { get; }
}
