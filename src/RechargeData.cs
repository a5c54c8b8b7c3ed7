/// <summary>
/// Opens the recharge frame; IsVIPLack is true when the player ran out of VIP-limited buys.
/// </summary>
class RechargeData : UIData
{
    public bool IsVIPLack { get; private set; }

    public RechargeData(bool isVIPLack)
        : base(FrameID.RECHARGE_FRAME)
    {
        IsVIPLack = isVIPLack;
    }

    public override UIData Clone()
    {
        return new RechargeData(IsVIPLack);
    }
}
