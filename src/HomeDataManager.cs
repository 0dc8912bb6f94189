/// <summary>
/// Singleton that only holds a reference to a HomeField.
/// </summary>
public class HomeDataManager : Singleton<HomeDataManager>
{
    public HomeField homeField;
}
