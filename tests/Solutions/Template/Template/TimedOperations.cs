/// <summary>
/// Run fixes the order Start then Stop, and Stopwatch supplies both as empty overrides.
/// </summary>
public abstract class TimedOperations
{
    public void Run()
    {
        Start();
        Stop();
    }

    protected abstract void Start();
    protected abstract void Stop();
}

public class Stopwatch : TimedOperations
{
    protected override void Start() { }
    protected override void Stop() { }
}
