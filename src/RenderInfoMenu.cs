/// <summary>
/// Page with no members of its own beyond what MenuPage gives.
/// </summary>
public class RenderInfoMenu : MenuPage
{
}
