/// <summary>
/// Concrete Shape that returns fixed values for both Area and Category.
/// </summary>
public class Circle : Shape
{
    public override double Area() => 3.14;
    public override string Category => "Round";
}
