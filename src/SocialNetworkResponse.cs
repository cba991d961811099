/// <summary>
/// Pairs a network call's result object with an error flag that defaults to false.
/// </summary>
public class SocialNetworkResponse
{
	public object result;
	public bool error = false;

    public SocialNetworkResponse(object result)
    {
		this.result = result;
	}
}
