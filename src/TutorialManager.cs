/// <summary>
/// Holds 18 tutorial steps, indices 0 to 17, and each step's index matches its array position, so
/// GetTutorial(i) returns step i. An index outside that range throws. GetAllTutorials returns the
/// internal array itself, so any change a caller makes to it also changes the manager's steps.
/// </summary>
public class TutorialManager
{
    protected BaseTutorial[] m_Tutorials;
    public TutorialManager()
    {
        m_Tutorials = new BaseTutorial[]
        {
            new BaseTutorial(0),
            new BaseTutorial(1),
            new BaseTutorial(2),
            new BaseTutorial(3),
            new BaseTutorial(4),
            new BaseTutorial(5),
            new BaseTutorial(6),
            new BaseTutorial(7),
            new BaseTutorial(8),
            new BaseTutorial(9),
            new BaseTutorial(10),
            new BaseTutorial(11),
            new BaseTutorial(12),
            new BaseTutorial(13),
            new BaseTutorial(14),
            new BaseTutorial(15),
            new BaseTutorial(16),
            new BaseTutorial(17),
        };
    }

    public BaseTutorial GetTutorial(int index)
    {
        return m_Tutorials[index];
    }

    public BaseTutorial[] GetAllTutorials()
    {
        return m_Tutorials;
    }
}
