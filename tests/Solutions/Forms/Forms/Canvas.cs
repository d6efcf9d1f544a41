/// <summary>
/// Sums Area over its IForm array, which starts empty, so TotalArea then returns 0.
/// </summary>
public class Canvas
{
    private IForm[] forms = new IForm[0];

    public double TotalArea()
    {
        double total = 0;
        for (int i = 0; i < forms.Length; i++)
            total += forms[i].Area();
        return total;
    }
}
