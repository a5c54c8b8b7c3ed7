/// <summary>
/// Animation callback for a bullet with no path. An event tag starting with attack or cast applies
/// the bullet's skill hurt to its target. Clip completion runs OnBomb and then destroys the bullet.
/// </summary>
internal class tk2dNoPathBulletNormalEvent : ITk2dAniCallback
{
    private NoPathBullet m_AniBullet;

    public tk2dNoPathBulletNormalEvent(NoPathBullet aniBullet)
    {
        m_AniBullet = aniBullet;
    }

    public void AnimationCompleted(string clipName)
    {
        m_AniBullet.OnBomb();
        m_AniBullet.Destroy();
    }

    public void AnimationEventTriggered(string clipName, string info)
    {
        switch (MathUtil.StartWith(info))
        {
            case "attack":
            case "cast":
                m_AniBullet.aImpUnitSkill.OnHurt(m_AniBullet.aUnitTarget);
                break;
        }
    }

    public void DeInit()
    {
    }
}
