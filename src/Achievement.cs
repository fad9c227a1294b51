/// <summary>
/// Achievement data fields, plus a settable flag for completion this session.
/// </summary>
public class Achievement : JSORM
{
    public int id;
    public int max_progress;
    public int repeatable;
    public int score;
    public int progress;

    public bool completedThisSession { get; set; }
}
