using VallezaFramework;

/// <summary>
/// The practice menu that the normal-run screen's Return goes back to. Its content is not in this
/// project.
/// </summary>
public class PracticeMode : BaseWindow
{
    public override void Init()
    {
    }

    protected override void InitView()
    {
    }

    protected override void InitListener()
    {
    }
}
