/*
 * Holds a request's message and recipient ids; only those two are set by the constructor, and the
 * rest keep their initial values.
 */
using System.Collections.Generic;

public class SocialNetworkAppRequest
{
	public string message;
	public string[] to;
	public List<object> filters;
	public string[] excludeIds;
	public int? maxRecipients;
	public string data = string.Empty;
	public string title = string.Empty;
	public string[] statsTaxonomy;
	
	public SocialNetworkAppRequest(string message, string[] to = null)
	{
		this.message = message;
		this.to = to;
	}

}
