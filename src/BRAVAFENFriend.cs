/// <summary>
/// A friend who plays too, as User/GetFriendsInfoFacebook returns it.
/// </summary>
public class BRAVAFENFriend
{
	public string FacebookId;
	public string UserName;
	public string FacebookName;
	public long UserId;
	public int Model;
	public int Gear;
	public string PictureUrl;
}
