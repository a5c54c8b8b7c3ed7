/// <summary>
/// Recharge result codes as an enum; zero is the success value.
/// </summary>
class RechargeDef
{
    public enum ResCode
    {
        SUCCESS = 0,
        NOT_ENOUGH_MONEY = 1,
        ONCE_ONLY = 2,
        ACCOUNT_ERROR = 3
    }
}
