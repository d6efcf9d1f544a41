/// <summary>
/// An IForm outside the Shape hierarchy, since it derives from Controls.Textbox instead.
/// </summary>
public class Editbox : Controls.Textbox, IForm
{
    public double Area() => 0;
    public string Category => "Box";
}
