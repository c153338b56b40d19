/// <summary>
/// Small request payloads: a line index with amm, fuel and steel, or only idx or lno.
/// </summary>
public class WGMakeInput
{
    public int idx;
    public int amm;
    public int fuel;
    public int steel;
}

public class WGMakeLimitedInput
{
    public int idx;
}

public class WGMakeComp
{
    public int lno;
}

public class WGMakeRapid
{
    public int lno;
}
