/// <summary>
/// A Facebook friend who does not play yet.
/// </summary>
public class InvitableFriend
{
	public string Id { get; set; }
	public string Name { get; set; }
	public string PictureUrl { get; set; }
}
