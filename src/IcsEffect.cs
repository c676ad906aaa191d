// 更新特效
public abstract class IcsEffect
{
    /// <summary>
    /// Sprite the effect acts on, set only by the constructor.
    /// </summary>
    protected ClientSprite m_cs;

    // 更新 如果结束了返回true
    public abstract bool Update(float _dtime);

    public abstract void Finish();

    public IcsEffect(ClientSprite _cs)
    {
        m_cs = _cs;
    }
}
