/*
 * Class-only attribute carrying one string key, set by the constructor and read-only afterwards.
 */
namespace AnalyzerFx.Analyzer;

[AttributeUsage(AttributeTargets.Class)]
public class TaskQualifier : Attribute
{
    private string key;

    public string Key
    {
        get { return key; }
    }

    public TaskQualifier(string key)
    {
        this.key = key;
    }
}
