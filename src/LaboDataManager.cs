/// <summary>
/// A Singleton&lt;T&gt; subclass that declares no members.
/// </summary>
public class LaboDataManager : Singleton<LaboDataManager>
{
}
