/// <summary>
/// Texts of one pop-up: the message shown as its title and the label of its OK button. Pop-ups pick
/// their panel by comparing the instance with the ones in PopUpConstants.
/// </summary>
public class PopUpStrings
{
	public string title;
	public string ok;

	public PopUpStrings(string title, string ok)
	{
		this.title = title;
		this.ok = ok;
	}
}
