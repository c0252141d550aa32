/// <summary>
/// An animation that shows its object by playing and hides it by rewinding: Play(true) shows,
/// Play(false) hides.
/// </summary>
public abstract class AnimationPop : AnimationBase
{
    public override void Play(params object[] objs)
    {
        if (objs.Length == 0 || (bool)objs[0])
        {
            Play();
        }
        else
        {
            Rewind();
        }
    }
}
