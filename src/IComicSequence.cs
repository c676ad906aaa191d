/// <summary>
/// Contract with four parameterless void actions plus GetAnimLength returning a float.
/// </summary>
public interface IComicSequence
{
    void Initialization();
    void PlayAnim();
    void JumpEnd();
    void Hide();
	float GetAnimLength();
}
