/// <summary>
/// Account part of the auth answer.
/// </summary>
public class AccountWrap
{
    public long uid;
    public string name;
    public string attachName;
}
