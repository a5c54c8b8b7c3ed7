/// <summary>
/// The tables ship as plain rows, and by the owner's rule no decoder is written: a line is handed
/// on as it is.
/// </summary>
public static class DesUtil
{
    public static string Decrypt(string line)
    {
        return line;
    }
}
